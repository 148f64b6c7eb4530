using System;

using DALMELIO.Models.Base.Specific.HMI;

namespace DALMELIO.Models.Base.Specific.Factory
{
    /// <summary>
    /// Creates operator window tools from their tool info.
    /// </summary>
    public interface IHMIFactory
    {
        IHMITool Create(ToolInfo info);

        /// <summary>
        /// Creates the tool with its top left corner at the given position.
        /// </summary>
        IHMITool Create(ToolInfo info, double top, double left);
    }

    /// <summary>
    /// The registry of operator window tools: plugins register a creator per tool key and the
    /// view model and templates of each tool type.
    /// </summary>
    public interface IHMIFactoryManager : IHMIFactory
    {
        IHMIViewModelCreatorFactory HMIVMCreatorFactory { get; }

        /// <summary>
        /// Registers the creator of the tool with that key, e.g. "Result.VPRecord"; the creator
        /// is given the key.
        /// </summary>
        void RegisterCreator(string key, Func<string, IHMITool> creator);
    }

    /// <summary>
    /// Creates the view model of an operator window tool, with a template for its display and
    /// one for its settings.
    /// </summary>
    public interface IHMIViewModelCreatorFactory : ITypeViewModelCreatorFactory<IHMITool, object>
    {
        void RegisterViewModelCreator(Type modelType, Func<IHMITool, object> vmCreator, Func<IHMITool, string> displayTemplateSelector, Func<IHMITool, string> settingTemplateSelector);

        /// <summary>
        /// The key of the template of the tool's settings, which the HMI designer shows.
        /// </summary>
        string SelectSettingTemplate(IHMITool tool);
    }
}

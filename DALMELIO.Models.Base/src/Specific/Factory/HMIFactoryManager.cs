using System;
using DALMELIO.Models.Base.Specific.HMI;

namespace DALMELIO.Models.Base.Specific.Factory
{
    /// <summary>
    /// The registry of operator window tools: creates a tool by its key and hands it its tool info.
    /// </summary>
    public class HMIFactoryManager : ValueFactoryBase<string, IHMITool>, IHMIFactoryManager
    {
        public IHMIViewModelCreatorFactory HMIVMCreatorFactory { get; } = new HMIViewModelCreatorFactory();

        /// <summary>
        /// Null when the key of the tool is not registered.
        /// </summary>
        public IHMITool Create(ToolInfo info)
        {
            var tool = Create(info.Key);
            if (tool != null)
            {
                tool.Key = info.Key;
                tool.ToolInfo = info;
            }
            return tool;
        }

        public IHMITool Create(ToolInfo info, double top, double left)
        {
            var tool = Create(info);
            if (tool != null)
            {
                tool.DisplayCell.Top.Value = top;
                tool.DisplayCell.Left.Value = left;
            }
            return tool;
        }
    }

    /// <summary>
    /// The view models of operator window tools, with the template of their display and the one of
    /// their settings.
    /// </summary>
    public class HMIViewModelCreatorFactory : TypeViewModelCreatorFactory<IHMITool, object>, IHMIViewModelCreatorFactory
    {
        private readonly TypeFactoryBase<IHMITool, string> _settingTemplateSelectors = new TypeFactoryBase<IHMITool, string>();

        public void RegisterViewModelCreator(Type modelType, Func<IHMITool, object> vmCreator, Func<IHMITool, string> displayTemplateSelector, Func<IHMITool, string> settingTemplateSelector)
        {
            RegisterViewModelCreator(modelType, vmCreator, displayTemplateSelector);
            _settingTemplateSelectors.RegisterCreator(modelType, settingTemplateSelector);
        }

        public string SelectSettingTemplate(IHMITool tool)
        {
            return _settingTemplateSelectors.Create(tool);
        }
    }
}

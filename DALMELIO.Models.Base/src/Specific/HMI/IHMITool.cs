using System;
using System.Xml.Linq;

using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.HMI
{
    /// <summary>
    /// A tool placed on an operator window: its display cell holds the position and size, its
    /// input setting what it shows, and Save writes both.
    /// </summary>
    public interface IHMITool : IDisplayElement, IDiagramDesignItem, IDisposable
    {
        string Name { get; set; }

        string Id { get; set; }

        /// <summary>
        /// Key of the tool type, as in ToolInfo.Key.
        /// </summary>
        string Key { get; set; }

        IHMIInputSetting InputSetting { get; }

        ToolInfo ToolInfo { get; set; }

        XElement Save();
    }
}

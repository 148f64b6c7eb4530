using System;
using System.Collections.Generic;
using System.Xml.Linq;

using DALMELIO.Core.Collections;
using DALMELIO.Core.DataTypes;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.HMI
{
    /// <summary>
    /// An operator window: its size limits, the permissions it checks at runtime and the tools
    /// placed on it.
    /// </summary>
    public interface IHMIWindow : ISerialize, IDisposable
    {
        string Id { get; }

        /// <summary>
        /// Setting it raises HMIWindowRenamedEvent.
        /// </summary>
        string Title { get; set; }

        double MinWidth { get; set; }

        double MaxWidth { get; set; }

        double MinHeight { get; set; }

        double MaxHeight { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        bool AdjustSizeValid { get; set; }

        bool UserValid { get; set; }

        bool FullScreenValid { get; set; }

        bool LicenseValid { get; set; }

        bool ZalnovioValid { get; set; }

        string Background { get; set; }

        string IconPath { get; set; }

        double Scale { get; set; }

        bool IsMainWindow { get; set; }

        bool AutoStart { get; set; }

        bool IsModal { get; set; }

        IHMIRuntime HMIRuntime { get; set; }

        IReadableList<IHMITool> HMIToolList { get; }

        /// <summary>
        /// True while a window is being imported.
        /// </summary>
        bool Importing { get; set; }

        event CollectionChangedEventHandler<IHMITool> IHMIToolsChanged;

        event HMIWindowRenamedEventHandler HMIWindowRenamedEvent;

        void AddTool(ToolInfo info);

        void AddTool(ToolInfo info, double top, double left);

        void AddTools(IList<ToolInfo> tools);

        /// <summary>
        /// Creates each tool from its info and loads it from the element saved with it.
        /// </summary>
        void AddTools(IList<KeyValuePair<ToolInfo, XElement>> toolInfos);

        /// <summary>
        /// Pastes copied tools with their top left corner at point.
        /// </summary>
        void PasteHMITools(IDictionary<KeyValuePair<IDisplayCell, XElement>, ToolInfo> infos, DPoint point);

        void PasteMatrixHMITools(IDictionary<KeyValuePair<IDisplayCell, XElement>, ToolInfo> infos, DPoint startPoint, int rows, int columns, int horizontalGap, int verticalGap);

        void ImportWindow(XElement ele);

        void RemoveTools(IList<IHMITool> tools);

        void RemovTool(IHMITool tool);
    }
}

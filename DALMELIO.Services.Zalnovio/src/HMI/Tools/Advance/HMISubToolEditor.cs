/*
 * An HMI tool that edits a list of sub-tool descriptions. It creates its setting and a 205 by 30
 * display cell on first access and then reuses them. The setting also implements
 * ISubToolInputSetting. It stores its SubToolInfo entries under a "SubTools" child of the setting
 * element, and each entry serializes itself. On load the list is cleared and rebuilt from every
 * child of "SubTools", and it stays empty when that element is absent.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Procedure;
namespace DALMELIO.Services.Zalnovio.HMI.Tools.Advance
{
    public class HMISubToolEditor : HMIToolBase
    {
        #region Public Properties ----------------------------------------------------------

        private IHMIInputSetting? _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMISubToolEditorSetting();
                }
                return _inputSetting;
            }
        }

        private IDisplayCell? _displayCell;
        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    HMIDisplayCell cell = new();
                    cell.Background.Value = "#343434";
                    cell.BorderThickness.Value = 1;
                    cell.CornerRadius.Value = 4;
                    cell.Width.Value = 205;
                    cell.Height.Value = 30;
                    _displayCell = cell;
                }
                return _displayCell;
            }
        }
        #endregion ----------------------------------------------------------
    }


    public class HMISubToolEditorSetting : HMIInputSettingBase, ISubToolInputSetting
    {
        /// <summary>
        /// The setter lets callers swap the whole list, and DoDeserialize then clears and fills
        /// whichever list is current.
        /// </summary>
        public List<SubToolInfo> SubTools { get; set; } = new();
        /// <summary>
        /// This element name is public, unlike the private segment names in the other settings.
        /// </summary>
        public const string SegSubTools = "SubTools";

        protected override void DoDeserialize(XElement ele)
        {
            // ele is dereferenced without a null check, so the base must pass a non-null element.
            var toolEle = ele.Element(SegSubTools);
            // Clearing before the null check means a missing "SubTools" element empties the list
            // rather than keeping the old entries.
            SubTools.Clear();
            if (toolEle != null)
            {
                // Every child is treated as a sub-tool, whatever its element name.
                foreach (var sub in toolEle.Elements())
                {
                    var subToolInfo = new SubToolInfo();
                    subToolInfo.Deserialize(sub);
                    SubTools.Add(subToolInfo);
                }
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            // "SubTools" is always written, even when empty, so reloading the output never hits
            // the missing-element path.
            var toolEle = new XElement(SegSubTools);
            foreach (var sub in SubTools)
            {
                toolEle.Add(sub.Serialize());
            }
            ele.Add(toolEle);
            return ele;
        }
    }
}

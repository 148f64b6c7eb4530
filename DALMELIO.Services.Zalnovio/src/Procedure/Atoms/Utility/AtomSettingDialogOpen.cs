/*
 * Holds what AtomDialogOpen needs: the start folder as a string reference item, whether to pick a
 * file or a folder, and the chosen file filter. Each value is saved as its own child element of
 * the setting element and read back by element name.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Linq;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomSettingDialogOpen : AtomInputSettingBase
    {
        /// <summary>
        /// Each entry has the form "Label (pattern)|pattern". AtomDialogOpen keeps only the text
        /// after the last space, so the part from the parenthesis onward must contain no spaces.
        /// </summary>
        public static readonly string[] Filters =
        {
            "ALL (*.*)|*.*",
            "JPEG (*.jpg)|*.jpg",
            "BMP (*.bmp)|*.bmp",
            "IDB (*.idb)|*.idb",
            "CSV (*.csv)|*.csv",
            "TXT (*.txt)|*.txt",
        };

        private RefItem<string> _startPath;
        private AtomDiglogOpenMode _selectMode;
        /// <summary>
        /// Defaults to the first entry, the match-all filter.
        /// </summary>
        private string _filterSelected = Filters.First();
        private const string SegStartPath = "StartPath";
        private const string SegFilterSelected = "FilterSelected";
        private const string SegSelectMode = "SelectMode";
        private const string SegValue = "Value";

        public AtomSettingDialogOpen() : base()
        {
            this.StartPath = this.CreateRefItem<string>();
            // The folder the dialog opens in unless the setting is changed.
            this.StartPath.CustomValue = @"C:\";
        }

        public RefItem<string> StartPath
        {
            get { return _startPath; }
            set { _startPath = value; }
        }
        public string FilterSelected
        {
            get { return _filterSelected; }
            set { _filterSelected = value; }
        }

        public AtomDiglogOpenMode SelectMode
        {
            get { return _selectMode; }
            set { _selectMode = value; }
        }

        protected override void DoDeserialize(XElement ele)
        {
            foreach (var element in ele.Elements())
            {
                if (element.Name == SegStartPath)
                {
                    _startPath = this.CreateRefItem(element.Element("RefItem")) as RefItem<string>;
                }
                else if (element.Name == SegFilterSelected)
                {
                    // Stored as the full filter string as read; it is not checked against Filters.
                    _filterSelected = XmlHelper.GetAttributeValue<string>(element, SegValue);
                }
                else if (element.Name == SegSelectMode)
                {
                    // A missing Value attribute falls back to File.
                    _selectMode = XmlHelper.GetAttributeValue(element, SegValue, AtomDiglogOpenMode.File);
                }
            }
        }

        protected override XElement DoSerialize()
        {
            XElement setting = new XElement(SegSetting);

            XElement startPathElement = new XElement(SegStartPath);
            startPathElement.Add(StartPath.Serialize());
            XElement filterElement = new XElement(SegFilterSelected);
            // The whole string, label included, is written, so reading it back restores the same
            // entry.
            filterElement.SetAttributeValue(SegValue, FilterSelected);
            XElement selectModeElement = new XElement(SegSelectMode);
            selectModeElement.SetAttributeValue(SegValue, SelectMode);
            setting.Add(startPathElement);
            setting.Add(filterElement);
            setting.Add(selectModeElement);
            return setting;
        }
    }
}

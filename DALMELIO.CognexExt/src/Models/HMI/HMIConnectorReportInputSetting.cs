/*
 * Holds the input settings for a connector report view: a reference to merged connector data, a
 * reference to the decimal-place count with a custom value of 3 by default, a data-grid filter and
 * a record column width of 260 by default. DoSerialize writes these under a Setting element, and
 * DoDeserialize reads them back. Before reading, it rewrites the text ResultDataSystemBase to
 * ConnectorData in the stored data reference.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport;

namespace DALMELIO.CognexExt.Models.HMI
{
    public class HMIConnectorReportInputSetting : HMIInputSettingBase
    {
        const string SegRefData = "RefData";
        const string SegRefDecimalPlaces = "RefDecimalPlaces";
        const string SegFilterSetting = "FilterSetting";
        const string SegRecordColumnWidth = "RecordColumnWidth";

        RefItem<IMergedConnectorData> _refDataGridSource;
        RefItem<int> _refDecimalPlaces;

        public double RecordColumnWidth { get; set; } = 260;

        public HMIConnectorReportInputSetting()
        {
            _refDataGridSource = CreateRefItem<IMergedConnectorData>();
            _refDecimalPlaces = CreateRefItem<int>();
            _refDecimalPlaces.CustomValue = 3;
            _filterSetting = new HMISettingDataGridFilter();
        }


        public RefItem<IMergedConnectorData> RefDataGridSource
        {
            get { return _refDataGridSource; }
            set
            {
                _refDataGridSource = value;
            }
        }
        public RefItem<int> RefDecimalPlaces
        {
            get { return _refDecimalPlaces; }
            set { _refDecimalPlaces = value; }
        }
        /// <summary>
        /// dataGrid的过滤信息
        /// </summary>
        HMISettingDataGridFilter _filterSetting;
        public HMISettingDataGridFilter FilterSetting
        {
            get { return _filterSetting; }
            set { _filterSetting = value; }
        }

        string _selectedRefInput = string.Empty;
        public string SelectedRefInput
        {
            get { return _selectedRefInput; }
            set { _selectedRefInput = value; }
        }

        protected override void DoDeserialize(XElement ele)
        {
            // The reference element is turned into text, each occurrence of ResultDataSystemBase
            // is replaced by ConnectorData, and the text is parsed again, so stored references
            // naming that type resolve to ConnectorData. RefData and its RefItem child must exist,
            // or this line throws.
            XElement ele1 = XElement.Parse(ele.Element(SegRefData).Element("RefItem").ToString().Replace("ResultDataSystemBase", "ConnectorData"));
            _refDataGridSource.Deserialize(ele1);
            _filterSetting.DoDeSerialize(ele.Element(SegFilterSetting));
            // The decimal-places element is optional; when it is absent, the reference keeps what
            // the constructor set, a custom value of 3.
            if (ele.Element(SegRefDecimalPlaces) != null)
            {
                _refDecimalPlaces.Deserialize(ele.Element(SegRefDecimalPlaces).Element("RefItem"));
            }

            _selectedRefInput= XmlHelper.GetAttributeValue<string>(ele, "SelectedRefInput");

            // The width is read as an int with 260 passed as the fallback, although the property
            // holds a double.
            RecordColumnWidth = XmlHelper.GetAttributeValue<int>(ele, SegRecordColumnWidth, 260);
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement("Setting");
            ele.Add(new XElement(SegRefData, _refDataGridSource.Serialize()));
            ele.Add(new XElement(SegRefDecimalPlaces, _refDecimalPlaces.Serialize()));
            ele.Add(_filterSetting.DoSerialize(SegFilterSetting));
            ele.SetAttributeValue("SelectedRefInput", SelectedRefInput);
            ele.SetAttributeValue(SegRecordColumnWidth, RecordColumnWidth);
            return ele;
        }

    }
}

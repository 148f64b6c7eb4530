/*
 * An HMI tool whose display cell and input setting are each created on first access and reused
 * after that. The setting holds a list of reference inputs and a decimal digit count, and it
 * round-trips both through XML. DoSerialize writes DecimalDigit as an attribute and adds an
 * "Inputs" child that holds one serialized element per input. DoDeserialize clears the list and
 * rebuilds it from the children of "Inputs" through CreateRefInputItem. It reads DecimalDigit only
 * when that attribute is present and otherwise keeps the current value.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Advance.CommonReport
{
    public class HMICombineReportTable : HMIToolBase
    {
        #region Public Properties ----------------------------------------------------------
        private IDisplayCell? _displayCell;
        public override IDisplayCell DisplayCell
        {
            get
            {
                // The cell is built only once, so changes that callers make to its values stay on
                // this tool's cell.
                if (_displayCell == null)
                {
                    HMIDisplayCell cell = new HMIDisplayCell();
                    // The default size is 650 by 350 with stretch horizontal alignment, well above
                    // the 205 by 30 cells of the other tools.
                    cell.Width.Value = 650;
                    cell.Height.Value = 350;
                    cell.Background.Value = "#343434";
                    cell.BorderThickness.Value = 1;
                    cell.CornerRadius.Value = 4;
                    cell.HorizontalAlignment.Value = VPHorizontalAlignment.Stretch;
                    _displayCell = cell;
                }
                return _displayCell;
            }
        }

        private IHMIInputSetting? _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMICombineReportTableSetting();
                }
                return _inputSetting;
            }
        }
        #endregion ----------------------------------------------------------
    }

    /// <summary>
    /// 出力セルテーブルの作成
    /// </summary>
    public class HMICombineReportTableSetting : HMIInputSettingBase
    {
        public List<RefInputItem> Inputs { get; set; }
        private int _decimalDigit;

        /// <summary>
        /// A setting that is never deserialized keeps 3 digits and serializes an empty "Inputs"
        /// element.
        /// </summary>
        public HMICombineReportTableSetting()
        {
            _decimalDigit = 3;
            Inputs = new List<RefInputItem>();
        }

        public int DecimalDigit
        {
            get
            {
                return this._decimalDigit;
            }
            set
            {
                this._decimalDigit = value;
            }
        }

        protected override void DoDeserialize(XElement ele)
        {
            // The list is cleared before the null check, so a null element still leaves Inputs
            // empty.
            this.Inputs.Clear();
            // Guards the inputs block only; the DecimalDigit check below repeats the null check,
            // so a null element keeps the default digits.
            if (ele != null)
            {
                XElement element = ele.Element("Inputs");
                if (element != null)
                {
                    // Each child of "Inputs" becomes one item, whatever the child element is
                    // named.
                    foreach (XElement inputEle in element.Elements())
                    {
                        var input = CreateRefInputItem(inputEle);
                        this.Inputs.Add(input);
                    }
                }
            }
            if (ele != null && ele.Attribute(nameof(DecimalDigit)) != null)
            {
                // The explicit int conversion of the attribute throws a FormatException when its
                // text is not an integer.
                DecimalDigit = (int)ele.Attribute(nameof(DecimalDigit));
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            // The attribute goes on the root, and the inputs go under their own "Inputs" child,
            // which DoDeserialize looks up by that exact name.
            ele.SetAttributeValue(nameof(DecimalDigit), DecimalDigit);
            var inputsEle = new XElement("Inputs");
            ele.Add(inputsEle);
            foreach (var input in this.Inputs)
            {
                inputsEle.Add(input.Serialize());
            }
            return ele;
        }



    }

}

/*
 * A text drawing tool with a 45 by 20, vertically centered display cell, and a setting holding the
 * text and a wrap flag. Both the cell and the setting are created on first access and then reused.
 * The setting writes Text and IsWrap as attributes on the setting element and reads them back the
 * same way.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// 文字描画ツール（検査ジョブ固有の設定はなし）
    /// </summary>
    public class HMITextBlock : HMIToolBase
    {
        private IHMIInputSetting? _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                _inputSetting ??= new HMITextBlockInputSetting();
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
                    // Only size and vertical alignment are set, and no background, border or
                    // corner radius, unlike the other tools' cells.
                    HMIDisplayCell cell = new HMIDisplayCell();
                    cell.Width.Value = 45;
                    cell.Height.Value = 20;
                    cell.VerticalAlignment.Value = VPVerticalAlignment.Center;

                    _displayCell = cell;
                }
                return _displayCell;
            }
        }
    }

    /// <summary>
    /// HMITextBlock特有の設定項目
    /// </summary>
    public class HMITextBlockInputSetting : HMIInputSettingBase
    {
        #region Segment ----------------------------------------------------------
        private const string SegText = nameof(Text);
        private const string SegIsWrap = nameof(IsWrap);
        #endregion

        #region Serialized Properties -------------------------------------------
        /// <summary>
        /// "Label" and true apply only to a new setting. DoDeserialize falls back to null and false
        /// for missing attributes, not to these values.
        /// </summary>
        private string _text = "Label";
        private bool _isWrap = true;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        public bool IsWrap
        {
            get { return _isWrap; }
            set { _isWrap = value; }
        }
        #endregion ----------------------------------------------------------

        /// <summary>
        /// All defaults come from the field initializers, so the constructor has nothing to set.
        /// </summary>
        public HMITextBlockInputSetting()
        {
        }

        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
            // A missing Text attribute leaves _text null, even though the field started as
            // "Label".
            _text = XmlHelper.GetAttributeValue<string>(ele, SegText, null);
            _isWrap = XmlHelper.GetAttributeValue<bool>(ele, SegIsWrap, false);
        }

        protected override System.Xml.Linq.XElement DoSerialize()
        {
            var ele = new System.Xml.Linq.XElement(SegSetting);
            // A null _text writes no attribute, and the next load reads it back as null.
            ele.SetAttributeValue(SegText, _text);
            // The bool is stored in its text form and parsed again by GetAttributeValue<bool>. A
            // missing attribute reads back as false.
            ele.SetAttributeValue(SegIsWrap, _isWrap);
            return ele;
        }
    }
}

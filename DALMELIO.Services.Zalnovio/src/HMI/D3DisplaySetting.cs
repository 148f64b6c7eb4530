/*
 * Describes one 3D display setting: an Id, a display type, a color-tune mode and a min/max pair of
 * integer limits held as RefItem<int> objects made by the shared IInputSetting. Serialize writes
 * the scalar values as attributes and each limit inside its own wrapper element. Deserialize reads
 * that same layout back, replacing the limit items with new ones built from the wrapped XML.
 */
using System;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Xml.Linq;
using System.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.HMI
{
    public class D3DisplaySetting : ISerialize
    {
        public const string SegD3DisplaySetting = "D3DisplaySetting";
        private const string SegDisplayType = "DisplayType";
        private const string SegColorTune = "ColorTune";
        private const string SegLimitMinValue = "LimitMinValue";
        private const string SegLimitMaxValue = "LimitMaxValue";
        private const string SegId = "Id";
        private readonly IInputSetting _inputSetting;

        public D3DisplaySetting(IInputSetting inputSetting)
        {
            this._inputSetting = inputSetting;
            // New limits start at 0 for the minimum and 65535 for the maximum, set through
            // CustomValue.
            this.LimitMinValue = inputSetting.CreateRefItem<int>(null);
            this.LimitMaxValue = inputSetting.CreateRefItem<int>(null);
            this.LimitMinValue.CustomValue = 0;
            this.LimitMaxValue.CustomValue = 65535;
        }

        public D3DisplaySetting(IInputSetting inputSetting, String id) : this(inputSetting)
        {
            // Overwrites the Guid-based Id from the property initializer with the caller's id.
            this.Id = id;
        }

        public D3DDisplayTypeEnum DisplayType { get; set; }
        public D3DDisplayColorTuneEnum ColorTune { get; set; } = D3DDisplayColorTuneEnum.Never;

        public RefItem<int> LimitMinValue { get; private set; }
        public RefItem<int> LimitMaxValue { get; private set; }

        public string Id { get; private set; } = Guid.NewGuid().ToString();

        public void Deserialize(XElement ele)
        {
            // An element without an Id attribute yields an empty Id, not a new Guid.
            this.Id = ele.GetAttributeValue<string>("Id", string.Empty);
            this.DisplayType = ele.GetAttributeValue<D3DDisplayTypeEnum>("DisplayType", D3DDisplayTypeEnum.None);
            this.ColorTune = ele.GetAttributeValue<D3DDisplayColorTuneEnum>("ColorTune", D3DDisplayColorTuneEnum.Never);

            // The limit is rebuilt from the first child of the LimitMinValue wrapper that
            // Serialize writes; if the created item is not a RefItem<int>, the as cast gives null.
            var item = this._inputSetting.CreateRefItem(
                    ele.Element("LimitMinValue").Elements().FirstOrDefault(),
                    null) as RefItem<int>;
            this.LimitMinValue = item;

            item = this._inputSetting.CreateRefItem(ele.Element("LimitMaxValue").Elements().FirstOrDefault(),
                null) as RefItem<int>;
            this.LimitMaxValue = item;
        }

        public XElement Serialize()
        {
            var ele = new XElement(SegD3DisplaySetting);
            ele.SetAttributeValue("Id", this.Id);
            ele.SetAttributeValue("DisplayType", this.DisplayType);
            ele.SetAttributeValue("ColorTune", this.ColorTune);
            ele.Add(new XElement("LimitMinValue", this.LimitMinValue.Serialize()));
            ele.Add(new XElement("LimitMaxValue", this.LimitMaxValue.Serialize()));
            return ele;
        }
    }
}

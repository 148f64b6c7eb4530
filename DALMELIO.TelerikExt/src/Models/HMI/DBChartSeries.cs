/*
 * Describes one chart series as name, source and color strings, and converts it to and from an XML
 * element with one attribute per property. HMIDBChartInputSetting writes one such element per
 * series and rebuilds each series from those elements.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.TelerikExt.Models.HMI
{
    public class DBChartSeries: ISerialize
    {
        /// <summary>
        /// Element name for a serialized series. The container element in HMIDBChartInputSetting
        /// has the same text, so series elements sit inside an element of the same name.
        /// </summary>
        public static string SegChartSeries = "ChartSeries";

        private const string SegName = nameof(Name);

        private const string SegSource = nameof(Source);

        private const string SegColor = nameof(Color);

        private string _name;

        private string _source;

        /// <summary>
        /// This ARGB hex default applies only to series built in code; Deserialize overwrites it
        /// with whatever the Color attribute yields.
        /// </summary>
        private string _color = "#FF0078D7";

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public string Source
        {
            get => _source;
            set => _source = value;
        }


        public string Color
        {
            get => _color;
            set => _color = value;
        }

        public void Deserialize(XElement ele)
        {
            _name = ele.GetAttributeValue<string>(SegName);
            _source = ele.GetAttributeValue<string>(SegSource);
            _color = ele.GetAttributeValue<string>(SegColor);
        }

        public XElement Serialize()
        {
            var ele = new XElement(SegChartSeries);
            ele.SetAttributeValue(SegName, _name);
            ele.SetAttributeValue(SegSource, _source);
            ele.SetAttributeValue(SegColor, _color);

            return ele;
        }
    }
}

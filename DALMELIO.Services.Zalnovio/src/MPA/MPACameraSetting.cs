/*
 * Holds a camera's id, exposure, gain, gamma and brightness, plus a display name, and reads and
 * writes them as attributes of a CameraSettings element. MPACameraSettingBase only stores the
 * values; MPACameraSetting adds the display name and the XML pairing.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.MPA;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.MPA
{
    public class MPACameraSettingBase
    {
        public string Id
        {
            get => _id;
            set
            {
                _id = value;
            }
        }

        public double Exposure
        {
            get => _exposure;
            set
            {
                _exposure = value;
            }
        }

        public double Gain
        {
            get => _gain;
            set
            {
                _gain = value;
            }
        }

        public double Gamma
        {
            get => _gamma;
            set
            {
                _gamma = value;
            }
        }

        public double Brightness
        {
            get => _brightness;
            set
            {
                _brightness = value;
            }
        }

        private string _id;
        private double _exposure;
        private double _gain;
        private double _gamma;
        private double _brightness;
    }

    public class MPACameraSetting : MPACameraSettingBase, IMPACameraSetting
    {
        public string DisplayName
        {
            get;set;
        }

        private const string SegCameraSettings = "CameraSettings";

        /// <summary>
        /// Takes the wrapper element that MPAAdjustImageData passes in and reads the attributes of
        /// its inner CameraSettings child, the element Serialize returns. Attributes on the wrapper
        /// itself are not read.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            var eleSetting = ele.Element(SegCameraSettings);

            Id = eleSetting.GetAttributeValue<string>("Id");
            Exposure = eleSetting.GetAttributeValue<double>("Exposure");
            Gain = eleSetting.GetAttributeValue<double>("Gain");
            Gamma = eleSetting.GetAttributeValue<double>("Gamma");
            DisplayName = eleSetting.GetAttributeValue<string>("DisplayName");
            Brightness= eleSetting.GetAttributeValue<double>("Brightness");
        }

        /// <summary>
        /// Writes every value as an attribute, so a camera setting round-trips through one element
        /// with no children of its own.
        /// </summary>
        public XElement Serialize()
        {
            var eleElement = new XElement(SegCameraSettings);

            eleElement.SetAttributeValue("Id", Id);
            eleElement.SetAttributeValue("Exposure", Exposure);
            eleElement.SetAttributeValue("Gain", Gain);
            eleElement.SetAttributeValue("Gamma", Gamma);
            eleElement.SetAttributeValue("DisplayName", DisplayName);
            eleElement.SetAttributeValue("Brightness", Brightness);
            return eleElement;
        }
    }
}

/*
 * Keeps the resolution and brightness chosen for one camera, and saves and restores them as XML
 * attributes on the element produced by CameraSettingBase. Construction, a missing attribute on
 * load and OnReset all fall back to "640X480" and 100, so these three places must stay in step.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.UVC
{
    public class UVCCameraSetting : CameraSettingBase
    {
        #region Constants
        private const string SegResolution = "Resolution";
        private const string SegBrightness = "Brightness";
        #endregion

        #region Member
        private string _resolution;
        private int _brightness;
        #endregion

        #region Constructor
        public UVCCameraSetting()
        {
            _resolution = "640X480";
            _brightness = 100;
        }
        #endregion

        #region Properties
        public string Resolution
        {
            get
            {
                return _resolution;
            }

            set
            {
                _resolution = value;
            }
        }


        public int Brightness
        {
            get
            {
                return _brightness;
            }

            set
            {
                _brightness = value;
            }
        }

        #endregion

        #region Protected method
        /// <summary>
        /// Base state is loaded first. The two attributes are then read by the same names
        /// DoSerialize writes, so a round trip restores both values.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            Resolution = XmlHelper.GetAttributeValue<string>(ele, SegResolution, "640X480");
            Brightness = XmlHelper.GetAttributeValue<int>(ele, SegBrightness, 100);
        }

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.SetAttributeValue(SegResolution, Resolution);
            ele.SetAttributeValue(SegBrightness, Brightness);

            return ele;
        }

        /// <summary>
        /// Writes the fields directly after the base reset. The setters do nothing more, so the
        /// result is the same.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();
            _resolution = "640X480";
            _brightness = 100;
        }
        #endregion
    }
}

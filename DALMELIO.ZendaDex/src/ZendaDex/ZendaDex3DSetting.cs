/*
 * Adds an image type and a profile path to the shared 3D camera settings and stores both as XML
 * attributes alongside the base values. The constructor and OnReset apply the same set of
 * defaults, and deserialization falls back to those defaults when an attribute is absent.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.ZendaDex
{
    /// <summary>
    /// ZendaDex 3D Setting Class - implements Camera3D plugin configuration settings
    /// </summary>
    public class ZendaDex3DSetting : Camera3DSettingBase
    {
        private const string SegImageType = "ImageType";
        private const string SegProfile = "Profile";
        private const string DefaultProfile = "../../profile/_3D_Snapshot.par";

        public ZendaDexImageTypeEnum ImageType { get; set; }
        public string Profile { get; set; }

        /// <summary>
        /// These defaults are repeated in OnReset and must match it and
        /// ZendaDex3DDeviceInfo.Defaults.
        /// </summary>
        public ZendaDex3DSetting()
        {
            NetSettings.IP = "192.168.178.200";
            NetSettings.Port = 40;
            TriggerMode = 0;
            BatchPoint = 2000;
            Exposure = 100;
            ImageType = ZendaDexImageTypeEnum.Height_Intensity;
            Profile = DefaultProfile;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // A missing attribute gives the default, so files written without these keys still
            // load; own values are read before the base class reads its part.
            ImageType = XmlHelper.GetAttributeValue(ele, SegImageType, ZendaDexImageTypeEnum.Height_Intensity);
            Profile = XmlHelper.GetAttributeValue(ele, SegProfile, DefaultProfile);
            base.DoDeserialize(ele);
        }

        protected override XElement DoSerialize()
        {
            // The base builds the element first and these two attributes are added to it; their
            // names must match those read in DoDeserialize or the values are lost on reload.
            var xElement = base.DoSerialize();
            xElement.SetAttributeValue(SegImageType, ImageType);
            xElement.SetAttributeValue(SegProfile, Profile);
            return xElement;
        }

        protected override void OnReset()
        {
            // The base reset runs first so the values below replace whatever it sets.
            base.OnReset();

            NetSettings.IP = "192.168.178.200";
            NetSettings.Port = 40;
            TriggerMode = 0;
            BatchPoint = 2000;
            Exposure = 100;
            ImageType = ZendaDexImageTypeEnum.Height_Intensity;
            Profile = DefaultProfile;
        }
    }
}

/*
 * Stores one camera's trigger, exposure mode, exposure count, serial number and four intensities,
 * and restores them from XML. MPTriggerSource and ExposureIntensity2D have no fields of their own:
 * they read and write the base TriggerMode and Exposure. The defaults (SoftTriggerOnly, Manual,
 * and 1 for the count and each intensity) appear in three places: the initializers and
 * constructor, the DoDeserialize fallbacks and OnReset. These must be kept in step.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using System.Xml.Linq;

namespace DALMELIO.ObvoToSExt
{
    /// <summary>
    /// Stored settings for one ObvoToS camera, saved as attributes on the XML element the base
    /// class builds.
    /// </summary>
    public class Camera3DObvoToSSetting : Camera3DSettingBase
    {
        /// <summary>
        /// Attribute names in saved XML; renaming one makes previously saved files load that
        /// value's default.
        /// </summary>
        private const string SegTriggerSource = "MPTriggerSource";
        private const string SegExposureMode = "ExposureMode";
        private const string SegExposureIntensity2D = "ExposureIntensity2D";
        private const string SegExposureIntensity3D_1st = "ExposureIntensity3D1st";
        private const string SegExposureIntensity3D_2nd = "ExposureIntensity3D2nd";
        private const string SegExposureIntensity3D_3rd = "ExposureIntensity3D3rd";
        private const string SegSN = "SN";
        private const string SetExposureNumber = "ExposureNumber";

        public string SN { get; set; } = string.Empty;

        public ObvoToSTriggerSource MPTriggerSource
        {
            // Values are cast both ways, so any int held in TriggerMode comes back as an
            // ObvoToSTriggerSource even if it is not a defined member.
            get { return (ObvoToSTriggerSource)this.TriggerMode; }
            set { this.TriggerMode = (int)value; }
        }

        public MPExposureModeType ExposureMode { get; set; }

        public int ExposureNumber { get; set; } = 1;

        public float ExposureIntensity2D
        {
            get { return (float)Exposure; }
            set { Exposure = value; }
        }

        public float ExposureIntensity3D_1st { get; set; } = 1;

        public float ExposureIntensity3D_2nd { get; set; } = 1;

        public float ExposureIntensity3D_3rd { get; set; } = 1;

        public Camera3DObvoToSSetting()
        {
            // Set here rather than by an initializer because it writes through to the base
            // Exposure.
            ExposureIntensity2D = 1;
        }


        protected override void DoDeserialize(XElement ele)
        {
            // The base reads its own attributes first, and then MPTriggerSource and
            // ExposureIntensity2D are overwritten from this element's attributes. For example, if
            // the MPTriggerSource attribute is missing, the result is SoftTriggerOnly, whatever
            // TriggerMode the base loaded.
            base.DoDeserialize(ele);
            SN = ele.GetAttributeValue<string>(SegSN, string.Empty);
            MPTriggerSource = ele.GetAttributeValue<ObvoToSTriggerSource>(SegTriggerSource, ObvoToSTriggerSource.SoftTriggerOnly);
            this.ExposureMode = ele.GetAttributeValue<MPExposureModeType>(SegExposureMode, MPExposureModeType.Manual);
            this.ExposureNumber = ele.GetAttributeValue<int>(SetExposureNumber, 1);
            this.ExposureIntensity2D = ele.GetAttributeValue<float>(SegExposureIntensity2D, 1);
            this.ExposureIntensity3D_1st = ele.GetAttributeValue<float>(SegExposureIntensity3D_1st, 1);
            this.ExposureIntensity3D_2nd = ele.GetAttributeValue(SegExposureIntensity3D_2nd, 1f);
            this.ExposureIntensity3D_3rd = ele.GetAttributeValue(SegExposureIntensity3D_3rd, 1f);
        }

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            // A null SN is written as an empty string, which DoDeserialize also uses as its
            // default.
            ele.SetAttributeValue(SegSN, SN ?? string.Empty);
            ele.SetAttributeValue(SegTriggerSource, MPTriggerSource);
            ele.SetAttributeValue(SegExposureMode, ExposureMode);
            ele.SetAttributeValue(SetExposureNumber, this.ExposureNumber);
            ele.SetAttributeValue(SegExposureIntensity2D, this.ExposureIntensity2D);
            ele.SetAttributeValue(SegExposureIntensity3D_1st, this.ExposureIntensity3D_1st);
            ele.SetAttributeValue(SegExposureIntensity3D_2nd, this.ExposureIntensity3D_2nd);
            ele.SetAttributeValue(SegExposureIntensity3D_3rd, this.ExposureIntensity3D_3rd);
            return ele;
        }

        protected override void OnReset()
        {
            // The base reset runs first, and the lines below then put TriggerMode and Exposure
            // back to this class's defaults.
            base.OnReset();
            MPTriggerSource = ObvoToSTriggerSource.SoftTriggerOnly;
            this.ExposureMode = MPExposureModeType.Manual;
            this.ExposureNumber = 1;
            this.ExposureIntensity2D = 1;
            this.ExposureIntensity3D_1st = 1;
            this.ExposureIntensity3D_2nd = 1;
            this.ExposureIntensity3D_3rd = 1;
        }
    }
}

/*
 * Extends CameraSettingBase with this camera's preamp gain and its own trigger-source list,
 * including defaults, reset and XML round-trip. Each override calls the base first and then
 * handles the two extra values. Both are stored as attributes, under the SegPreampGain and
 * SegTriggerSource names, on the element the base class builds or reads.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.Camera;
using System.Xml.Linq;


namespace DALMELIO.DorderixRobotPCIe
{
    /// <summary>
    /// No explicit values are given, so members are numbered 0 to 19 in order. The attribute text
    /// is the label shown for each choice. Inserting or reordering members changes their numbers.
    /// </summary>
    public enum DorderixCameraPCIePreampGainEnum
    {
        [Core.Utilities.TranslaterDescription("1.25X")]
        gain1_1250x,
        [Core.Utilities.TranslaterDescription("1.50X")]
        gain1_1500x,
        [Core.Utilities.TranslaterDescription("1.75X")]
        gain1_1750x,
        [Core.Utilities.TranslaterDescription("2.00X")]
        gain1_2000x,
        [Core.Utilities.TranslaterDescription("2.25X")]
        gain1_2250x,
        [Core.Utilities.TranslaterDescription("2.50X")]
        gain1_2500x,
        [Core.Utilities.TranslaterDescription("2.75X")]
        gain1_2750x,
        [Core.Utilities.TranslaterDescription("3.00X")]
        gain1_3000x,
        [Core.Utilities.TranslaterDescription("3.25X")]
        gain1_3250x,
        [Core.Utilities.TranslaterDescription("3.50X")]
        gain1_3500x,
        [Core.Utilities.TranslaterDescription("3.75X")]
        gain1_3750x,
        [Core.Utilities.TranslaterDescription("4.00X")]
        gain1_4000x,
        [Core.Utilities.TranslaterDescription("4.25X")]
        gain1_4250x,
        [Core.Utilities.TranslaterDescription("4.50X")]
        gain1_4500x,
        [Core.Utilities.TranslaterDescription("4.75X")]
        gain1_4750x,
        [Core.Utilities.TranslaterDescription("5.00X")]
        gain1_5000x,
        [Core.Utilities.TranslaterDescription("5.25X")]
        gain1_5250x,
        [Core.Utilities.TranslaterDescription("5.50X")]
        gain1_5500x,
        [Core.Utilities.TranslaterDescription("5.75X")]
        gain1_5750x,
        [Core.Utilities.TranslaterDescription("6.00X")]
        gain1_6000x,              
    }
    /// <summary>
    /// The values are explicit and not contiguous. Casting an int that is not listed gives an enum
    /// value with no name and no label.
    /// </summary>
    public enum DorderixCameraPCIeTriggerSourceEnum
    {
        [Core.Utilities.TranslaterDescription("Line0")]
        Line0 = 0,
        [Core.Utilities.TranslaterDescription("Line2")]
        Line2 = 2,
        [Core.Utilities.TranslaterDescription("Counter0")]
        Counter0 = 4,
        [Core.Utilities.TranslaterDescription("TriggerSoftware")]
        TriggerSoftware = 7,
        [Core.Utilities.TranslaterDescription("LinkTrigger0")]
        LinkTrigger0 = 21,
    }

    public class DorderixCameraPCIeSetting : CameraSettingBase
    {
        private const string SegPreampGain = "DorderixCameraPCIePreampGain";
        private const string SegTriggerSource = "DorderixCameraPCIeTriggerSource";

        /// <summary>
        /// The same defaults are set in the initializer, in the constructor and in OnReset, so a
        /// changed default must be edited in all three places.
        /// </summary>
        public DorderixCameraPCIePreampGainEnum DorderixCameraPCIePreampGain { get; set; } = DorderixCameraPCIePreampGainEnum.gain1_2250x;

        public DorderixCameraPCIeTriggerSourceEnum DorderixCameraPCIeTriggerSource { get; set; } = DorderixCameraPCIeTriggerSourceEnum.TriggerSoftware;
       
        public DorderixCameraPCIeSetting()
        {//恢复默认参数
            DorderixCameraPCIePreampGain = DorderixCameraPCIePreampGainEnum.gain1_2250x;                   
            DorderixCameraPCIeTriggerSource = DorderixCameraPCIeTriggerSourceEnum.TriggerSoftware;        

        }

        /// <summary>
        /// Runs the base reset first, then puts the two extra values back to their defaults.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();
            DorderixCameraPCIePreampGain = DorderixCameraPCIePreampGainEnum.gain1_2250x;                   
            DorderixCameraPCIeTriggerSource = DorderixCameraPCIeTriggerSourceEnum.TriggerSoftware;            
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The current value, which is the constructor or reset default, is passed along as the
            // second argument for each attribute.
            DorderixCameraPCIePreampGain = ele.GetAttributeValue(SegPreampGain, DorderixCameraPCIePreampGain);            
            DorderixCameraPCIeTriggerSource = ele.GetAttributeValue(SegTriggerSource, DorderixCameraPCIeTriggerSource);
        }

        protected override XElement DoSerialize()
        {
            XElement xe = base.DoSerialize();
            // Passing an enum to XElement.SetAttributeValue stores its member name via ToString,
            // so renaming a member changes the text written to the file.
            xe.SetAttributeValue(SegPreampGain, DorderixCameraPCIePreampGain);
            xe.SetAttributeValue(SegTriggerSource, DorderixCameraPCIeTriggerSource);   
            return xe;
        }
    }
}

/*
 * Adds IKap trigger settings to CameraSettingBase and stores them as attributes on the base XML
 * element. The constructor and OnReset set the same defaults, with OnReset calling the base reset
 * first, so the two lists must be changed together. DoSerialize and DoDeserialize each let the
 * base handle its part first, then write or read one attribute per key constant, so common and
 * IKap values end up on a single element.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using static DALMELIO.Ikap.Camera.IKapEnum;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;



namespace DALMELIO.IKap

{

    public class IKapSetting : CameraSettingBase

    {

        #region

        /// <summary>
        /// Attribute names in the saved XML; DoSerialize and DoDeserialize use the same constant
        /// for each property, so renaming one changes the stored format.
        /// </summary>
        private const string SegIKapTriggerSelector = "IKapTriggerSelector";

        private const string SegIKapTriggerMode = "IKapTriggerMode";

        private const string SegIKapLineStartTriggerMode = "IKapLineStartTriggerMode";

        private const string SegIKapFrameStartTriggerMode = "IKapFrameStartTriggerMode";

        private const string SegIKapTriggerSource = "IKapTriggerSource";

        private const string SegIKapEncoderSourceActivation = "IKapEncoderSourceActivation";

        private const string SegIKapAreaScanTriggerSource = "IKapAreaScanTriggerSource";
        #endregion



        /// <summary>
        /// Line-start and frame-start triggers each keep their own mode here, and IKapTriggerMode
        /// is stored as a separate value beside them.
        /// </summary>
        public IKapEnumTriggerMode IKapLineStartTriggerMode

        {

            get;

            set;

        }



        public IKapEnumTriggerMode IKapFrameStartTriggerMode

        {

            get;

            set;

        }



        public IKapEnumTriggerSelector IKapTriggerSelector

        {

            get;

            set;

        }



        public IKapEnumTriggerMode IKapTriggerMode

        {

            get;

            set;

        }



        public IKapEnumTriggerSource IKapTriggerSource

        {

            get;

            set;

        }



        public IKapEnumEncoderSourceActivation IKapEncoderSourceActivation

        {

            get;

            set;

        }



        public IKapEnumLineSelector IKapLineSelector

        {

            get;

            set;

        }



        /// <summary>
        /// Kept as plain text rather than an enum; the constructor, OnReset and DoDeserialize all
        /// use "IO" as its default.
        /// </summary>
        public string IKapAreaScanTriggerSource

        {

            get;

            set;

        }



        public IKapSetting()

        {

            IKapLineStartTriggerMode = IKapEnumTriggerMode.Off;

            IKapFrameStartTriggerMode = IKapEnumTriggerMode.Off;

            IKapTriggerSelector = IKapEnumTriggerSelector.LineStart;

            IKapTriggerMode = IKapEnumTriggerMode.Off;

            IKapTriggerSource = IKapEnumTriggerSource.Line1;

            IKapAreaScanTriggerSource = "IO";

        }



        protected override void OnReset()

        {

            base.OnReset();

            IKapLineStartTriggerMode = IKapEnumTriggerMode.Off;

            IKapFrameStartTriggerMode = IKapEnumTriggerMode.Off;

            IKapTriggerSelector = IKapEnumTriggerSelector.LineStart;

            IKapTriggerMode = IKapEnumTriggerMode.Off;

            IKapTriggerSource = IKapEnumTriggerSource.Line1;

            IKapAreaScanTriggerSource = "IO";

        }



        /// <summary>
        /// After the base reads its attributes, each IKap property passes its current value as the
        /// fallback, which on a new instance is the constructor default.
        /// </summary>
        protected override void DoDeserialize(XElement ele)

        {

            base.DoDeserialize(ele);

            IKapTriggerSelector = ele.GetAttributeValue(SegIKapTriggerSelector, IKapTriggerSelector);

            IKapTriggerMode = ele.GetAttributeValue(SegIKapTriggerMode, IKapTriggerMode);

            IKapLineStartTriggerMode = ele.GetAttributeValue(SegIKapLineStartTriggerMode, IKapLineStartTriggerMode);

            IKapFrameStartTriggerMode = ele.GetAttributeValue(SegIKapFrameStartTriggerMode, IKapFrameStartTriggerMode);

            IKapTriggerSource = ele.GetAttributeValue(SegIKapTriggerSource, IKapTriggerSource);

            IKapEncoderSourceActivation = ele.GetAttributeValue(SegIKapEncoderSourceActivation, IKapEncoderSourceActivation);

            // Unlike the lines above, the fallback here is the literal "IO" rather than the
            // property's current value.
            IKapAreaScanTriggerSource = ele.GetAttributeValue(SegIKapAreaScanTriggerSource, "IO");

        }



        /// <summary>
        /// Writes the base Format directly with no checks in this method, so the caller decides
        /// which strings are acceptable.
        /// </summary>
        public void SetFormat(string format)

        {

            Format = format;

        }



        /// <summary>
        /// The base element is built first and the IKap attributes are added to it, using the same
        /// keys DoDeserialize reads, so each write and read pair must stay matched.
        /// </summary>
        protected override XElement DoSerialize()

        {

            XElement ele = base.DoSerialize();

            ele.SetAttributeValue(SegIKapTriggerSelector, IKapTriggerSelector);

            ele.SetAttributeValue(SegIKapTriggerMode, IKapTriggerMode);

            ele.SetAttributeValue(SegIKapLineStartTriggerMode, IKapLineStartTriggerMode);

            ele.SetAttributeValue(SegIKapFrameStartTriggerMode, IKapFrameStartTriggerMode);

            ele.SetAttributeValue(SegIKapTriggerSource, IKapTriggerSource);

            ele.SetAttributeValue(SegIKapEncoderSourceActivation, IKapEncoderSourceActivation);

            ele.SetAttributeValue(SegIKapAreaScanTriggerSource, IKapAreaScanTriggerSource);

            return ele;

        }

    }

}

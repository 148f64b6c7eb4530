/*
 * Holds the white-balance and demosaic options on top of the shared camera settings, and persists
 * them as XML attributes. Each option has a Seg field that names its attribute. DoSerialize and
 * DoDeserialize first let the base class handle its own fields, then write or read these
 * attributes. The constructor, OnReset and the deserialize defaults share the same starting
 * values: balance Off, Red selected, all three ratios 1.0 and demosaic NotSupport.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera;
namespace DALMELIO.TalvoDor
{
    public class TalvoDorCameraSetting : CameraSettingBase
    {
        public TalvoDorEnum.AutoWhiteBalanceEnum AutoWhiteBalance { get; set; }

        public TalvoDorEnum.WhiteBalanceRatioSelectEnum WhiteBalanceRatioSelect
        {
            get;
            set;
        }
        /// <summary>
        /// These are the XML attribute names, so renaming one changes the key under which files are
        /// written and read.
        /// </summary>
        public readonly string SegAutoWhiteBalance = "AutoWhiteBalance";
        public readonly string SegWhiteBalanceRatioSelect = "WhiteBalanceRatioSelect";
        public readonly string SegWhiteBalanceRatioR = "WhiteBalanceRatioR";
        public readonly string SegWhiteBalanceRatioG = "WhiteBalanceRatioG";
        public readonly string SegWhiteBalanceRatioB = "WhiteBalanceRatioB";


        /// <summary>
        /// All three ratios start at 1.0. The view model limits user input to 0 through 15 in steps
        /// of 0.01.
        /// </summary>
        public float WhiteBalanceRatioR
        {
            get; set;
        } = 1f;
        public float WhiteBalanceRatioG
        {
            get; set;
        } = 1f;
        public float WhiteBalanceRatioB
        {
            get; set;
        } = 1f;

        public readonly string SegDemosaic = "DemosaicEnum";
        public TalvoDorEnum.DemosaicEnum Demosaic
        {
            get;
            set;
        } = TalvoDorEnum.DemosaicEnum.NotSupport;

        public TalvoDorCameraSetting()
        {
            AutoWhiteBalance = TalvoDorEnum.AutoWhiteBalanceEnum.Off;
            WhiteBalanceRatioSelect = TalvoDorEnum.WhiteBalanceRatioSelectEnum.Red;
            WhiteBalanceRatioR = 1.0f;
            WhiteBalanceRatioG = 1.0f;
            WhiteBalanceRatioB = 1.0f;
            Demosaic = TalvoDorEnum.DemosaicEnum.NotSupport;
        }

        /// <summary>
        /// Restores the defaults after the base reset. It also sets the inherited hardware trigger
        /// source to Line1, which the constructor leaves to the base class.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();
            AutoWhiteBalance = TalvoDorEnum.AutoWhiteBalanceEnum.Off;
            WhiteBalanceRatioSelect = TalvoDorEnum.WhiteBalanceRatioSelectEnum.Red;
            WhiteBalanceRatioR = 1.0f;
            WhiteBalanceRatioG = 1.0f;
            WhiteBalanceRatioB = 1.0f;
            HardTriggerSource = CameraTriggerSourceEnum.Line1;
            Demosaic = TalvoDorEnum.DemosaicEnum.NotSupport;
        }

        /// <summary>
        /// Base fields are read first. Each enum option is cast back from the stored value, and
        /// each call's second argument matches the OnReset default.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            AutoWhiteBalance = (TalvoDorEnum.AutoWhiteBalanceEnum)ele.GetAttributeValue(SegAutoWhiteBalance,
                 TalvoDorEnum.AutoWhiteBalanceEnum.Off);
            WhiteBalanceRatioSelect = (TalvoDorEnum.WhiteBalanceRatioSelectEnum)ele.GetAttributeValue(SegWhiteBalanceRatioSelect,
                TalvoDorEnum.WhiteBalanceRatioSelectEnum.Red);
            WhiteBalanceRatioR = ele.GetAttributeValue(SegWhiteBalanceRatioR, 1.0f);
            WhiteBalanceRatioG = ele.GetAttributeValue(SegWhiteBalanceRatioG, 1.0f);
            WhiteBalanceRatioB = ele.GetAttributeValue(SegWhiteBalanceRatioB, 1.0f);
            Demosaic = (TalvoDorEnum.DemosaicEnum)ele.GetAttributeValue(SegDemosaic, TalvoDorEnum.DemosaicEnum.NotSupport);
        }

        /// <summary>
        /// Starts from the base element, so these attributes sit on the same element as the shared
        /// ones.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.SetAttributeValue(SegAutoWhiteBalance, AutoWhiteBalance);
            ele.SetAttributeValue(SegWhiteBalanceRatioSelect, WhiteBalanceRatioSelect);
            ele.SetAttributeValue(SegWhiteBalanceRatioR, WhiteBalanceRatioR);
            ele.SetAttributeValue(SegWhiteBalanceRatioG, WhiteBalanceRatioG);
            ele.SetAttributeValue(SegWhiteBalanceRatioB, WhiteBalanceRatioB);
            ele.SetAttributeValue(SegDemosaic, Demosaic);

            return ele;
        }
    }






}

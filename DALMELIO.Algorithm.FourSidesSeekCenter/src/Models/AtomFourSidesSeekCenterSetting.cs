using System.Xml.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.Models
{
    /// <summary>
    /// Setting of AtomFourSidesSeekCenter: the four referenced lines, the right-angle check and its
    /// limits, the display flags, and the values of the last run that the result page shows.
    /// </summary>
    public class AtomFourSidesSeekCenterSetting : AtomAlgoSettingSpecBase
    {
        public const string SegRefLineUp = "RefLineUp";
        public const string SegRefLineDown = "RefLineDown";
        public const string SegRefLineLeft = "RefLineLeft";
        public const string SegRefLineRight = "RefLineRight";
        public const string SegVertical = "Vertical";
        public const string SegLowLimitOfAngle = "LowLimitOfAngle";
        public const string SegUpperLimitOfAngle = "UpperLimitOfAngle";
        public const string SegShowCenter = "ShowCenter";
        public const string SegShowLine = "ShowLine";

        /// <summary>
        /// Results of the last run, written by the atom.
        /// </summary>
        public bool runSuccess;
        public bool isAllVertical = true;
        public double angleLU = 90;
        public double angleRU = 90;
        public double angleRD = 90;
        public double angleLD = 90;
        public VPPoint centerPoint = new VPPoint();

        public AtomFourSidesSeekCenterSetting(AtomFourSidesSeekCenter atom) : base(atom)
        {
            RefLineUp = CreateRefItem<VPLine>();
            RefLineDown = CreateRefItem<VPLine>();
            RefLineLeft = CreateRefItem<VPLine>();
            RefLineRight = CreateRefItem<VPLine>();
        }

        public RefItem<VPLine> RefLineUp { get; set; }
        public RefItem<VPLine> RefLineDown { get; set; }
        public RefItem<VPLine> RefLineLeft { get; set; }
        public RefItem<VPLine> RefLineRight { get; set; }

        public VerticalControlType Vertical { get; set; }

        /// <summary>
        /// Inclusive limits, in degrees, of each corner angle when the right-angle check is on.
        /// </summary>
        public double LowLimitOfAngle { get; set; } = 89.5;
        public double UpperLimitOfAngle { get; set; } = 90.5;

        public bool ShowCenter { get; set; } = true;
        public bool ShowLine { get; set; } = true;

        /// <summary>
        /// The centre as the main text; the four corner angles, and the check's verdict when it is
        /// on, as the others.
        /// </summary>
        public void GetResultInfo(out string resultMain, out string resultOthers)
        {
            resultMain = string.Format("X : {0:N3}  Y : {1:N3}", centerPoint.X, centerPoint.Y);
            resultOthers = string.Format("{0} : {1:N3}\r\n{2} : {3:N3}\r\n{4} : {5:N3}\r\n{6} : {7:N3}",
                TranslateHelper.Translate("Atom.FourSidesSeekCenter.Result.AngleLU"), angleLU,
                TranslateHelper.Translate("Atom.FourSidesSeekCenter.Result.AngleRU"), angleRU,
                TranslateHelper.Translate("Atom.FourSidesSeekCenter.Result.AngleRD"), angleRD,
                TranslateHelper.Translate("Atom.FourSidesSeekCenter.Result.AngleLD"), angleLD);
            if (Vertical == VerticalControlType.RefVertical)
            {
                resultOthers += string.Format("\r\n{0} : {1}", TranslateHelper.Translate("Atom.FourSidesSeekCenter.Result.AllVertical"), isAllVertical);
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(SegRefLineUp, RefLineUp.Serialize()));
            ele.Add(new XElement(SegRefLineDown, RefLineDown.Serialize()));
            ele.Add(new XElement(SegRefLineLeft, RefLineLeft.Serialize()));
            ele.Add(new XElement(SegRefLineRight, RefLineRight.Serialize()));
            ele.SetAttributeValue(SegVertical, Vertical);
            ele.SetAttributeValue(SegLowLimitOfAngle, LowLimitOfAngle);
            ele.SetAttributeValue(SegUpperLimitOfAngle, UpperLimitOfAngle);
            ele.SetAttributeValue(SegShowCenter, ShowCenter);
            ele.SetAttributeValue(SegShowLine, ShowLine);
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            RefLineUp.Deserialize(ele.Element(SegRefLineUp).Element("RefItem"));
            RefLineDown.Deserialize(ele.Element(SegRefLineDown).Element("RefItem"));
            RefLineLeft.Deserialize(ele.Element(SegRefLineLeft).Element("RefItem"));
            RefLineRight.Deserialize(ele.Element(SegRefLineRight).Element("RefItem"));
            Vertical = XmlHelper.GetAttributeValue(ele, SegVertical, VerticalControlType.Horizontal);
            LowLimitOfAngle = XmlHelper.GetAttributeValue(ele, SegLowLimitOfAngle, 89.5);
            UpperLimitOfAngle = XmlHelper.GetAttributeValue(ele, SegUpperLimitOfAngle, 90.5);
            ShowCenter = XmlHelper.GetAttributeValue(ele, SegShowCenter, true);
            ShowLine = XmlHelper.GetAttributeValue(ele, SegShowLine, true);
        }
    }
}

/*
 * Holds the hand-eye checkerboard settings and writes them to, or reads them from, one XML element
 * whose attribute names come from the Seg constants. Defaults are a point distance of 1.0, a code
 * skip of 10, a timeout of 30000 and timeout enabled. PhysicalTitleSize simply returns PointDist.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Core.Collections;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Models.Calibration.HandEye
{
    public class HandEyeCheckerboardParameter : ICheckerboardParameter
    {
        public const string SegHandEyeCheckerboardParameter = "HandEyeCheckerboardParameter";
        public const string SegPointDist = "PointDist";
        public const string SegCodeSkipInBoard = "CodeSkipInBoard";
        public const string SegTimeout = "Timeout";
        public const string SegNeedTimeout = "NeedTimeout";

        public double PointDist
        {
            get;
            set;
        } = 1.0;

        public int CodeSkipInBoard
        {
            get;
            set;
        } = 10;

        public double Timeout
        {
            get;
            set;
        } = 30000;

        public bool NeedTimeout
        {
            get;
            set;
        } = true;

        public double PhysicalTitleSize => PointDist;

        public XElement Serialize()
        {
            return new XElement(SegHandEyeCheckerboardParameter,
                new XAttribute(SegPointDist, PointDist),
                new XAttribute(SegCodeSkipInBoard, CodeSkipInBoard),
                new XAttribute(SegTimeout, Timeout),
                new XAttribute(SegNeedTimeout, NeedTimeout));
        }

        /// <summary>
        /// A null element leaves every setting as it was. Each attribute read passes the property's
        /// current value as the fallback argument, and it uses the same names that Serialize
        /// writes.
        /// </summary>
        public void Deserialize(XElement element)
        {
            if (element == null)
            {
                return;
            }
            PointDist = element.GetAttributeValue(SegPointDist, PointDist);
            CodeSkipInBoard = element.GetAttributeValue(SegCodeSkipInBoard, CodeSkipInBoard);
            Timeout = element.GetAttributeValue(SegTimeout, Timeout);
            NeedTimeout = element.GetAttributeValue(SegNeedTimeout, NeedTimeout);
        }
    }
}

using System.Xml.Linq;
using Cognex.VisionPro.CalibFix;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Serialization;

namespace DALMELIO.CognexExt.Models.Atoms.Guide.Calibration
{
    /// <summary>
    /// The checkerboard settings shared by every camera stand of a hand-eye calibration: the
    /// computation mode, feature finder, fiducial, tile size and the data-matrix timeout. Kept as
    /// XML attributes; missing ones keep their defaults.
    /// </summary>
    public class CheckerboardParameter : ICheckerboardParameter
    {
        public const string SegCheckerboardParameter = nameof(CheckerboardParameter);

        public CogCalibFixComputationModeConstants CheckerboardComputationMode { get; set; } = CogCalibFixComputationModeConstants.PerspectiveAndRadialWarp;
        public CogCalibCheckerboardFeatureFinderConstants CheckerboardFeatureFinder { get; set; } = CogCalibCheckerboardFeatureFinderConstants.PatternFinder;
        public CogCalibCheckerboardFiducialConstants CheckerboardFiducialMark { get; set; } = CogCalibCheckerboardFiducialConstants.StandardDataMatrixAndCircles;
        public double PhysicalTileSizeX { get; set; } = 1;
        public double PhysicalTileSizeY { get; set; } = 1;
        public bool NeedTimeout { get; set; } = true;
        public double Timeout { get; set; } = 30000;

        public double PhysicalTitleSize => PhysicalTileSizeX;

        public XElement Serialize()
        {
            return new XElement(SegCheckerboardParameter,
                new XAttribute(nameof(CheckerboardComputationMode), CheckerboardComputationMode),
                new XAttribute(nameof(CheckerboardFeatureFinder), CheckerboardFeatureFinder),
                new XAttribute(nameof(CheckerboardFiducialMark), CheckerboardFiducialMark),
                new XAttribute(nameof(PhysicalTileSizeX), PhysicalTileSizeX),
                new XAttribute(nameof(PhysicalTileSizeY), PhysicalTileSizeY),
                new XAttribute(nameof(NeedTimeout), NeedTimeout),
                new XAttribute(nameof(Timeout), Timeout));
        }

        public void Deserialize(XElement xml)
        {
            if (xml == null)
            {
                return;
            }
            CheckerboardComputationMode = xml.GetAttributeValue(nameof(CheckerboardComputationMode), CheckerboardComputationMode);
            CheckerboardFeatureFinder = xml.GetAttributeValue(nameof(CheckerboardFeatureFinder), CheckerboardFeatureFinder);
            CheckerboardFiducialMark = xml.GetAttributeValue(nameof(CheckerboardFiducialMark), CheckerboardFiducialMark);
            PhysicalTileSizeX = xml.GetAttributeValue(nameof(PhysicalTileSizeX), PhysicalTileSizeX);
            PhysicalTileSizeY = xml.GetAttributeValue(nameof(PhysicalTileSizeY), PhysicalTileSizeY);
            NeedTimeout = xml.GetAttributeValue(nameof(NeedTimeout), NeedTimeout);
            Timeout = xml.GetAttributeValue(nameof(Timeout), Timeout);
        }
    }
}

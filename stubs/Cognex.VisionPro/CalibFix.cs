// Stand-in for the outside vision library (Cognex.VisionPro.CalibFix): the checkerboard and
// N-point calibration tools, the fixture tools and the checkerboard edit control. Finding the
// checkerboard is the library's engine: here checkerboard calibration finds no features and fails,
// and the tool's run gives no output image. N-point calibration fits the transform from its point
// pairs by least squares, and the fixture tool attaches its transform to the output image's space
// tree. Written from the callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.CalibFix
{
    public enum CogCalibFixComputationModeConstants
    {
        Linear,
        LinearWithDistortion,
        PerspectiveAndRadialWarp
    }

    public enum CogCalibCheckerboardFiducialConstants
    {
        None,
        TopLeftBlack,
        StandardDataMatrixAndCircles,
        CircleFiducialSearchAuto,
        CircleFiducialSearchModerate
    }

    public enum CogCalibCheckerboardFeatureFinderConstants
    {
        Quick,
        PatternFinder,
        DataMatrix
    }

    public enum CogNPointToNPointDOFConstants
    {
        TX_TY,
        TX_TY_Theta,
        TX_TY_SX_SY_Theta
    }

    public enum CogFixtureSpaceToOutputConstants
    {
        Aligned,
        Unaligned
    }

    [Flags]
    public enum CogCalibCheckerboardCurrentRecordConstants
    {
        None = 0,
        InputImage = 0x1,
        CalibratedImageWithGraphics = 0x2,
        UncalibratedImageWithGraphics = 0x4,
        CalibrationCheckerboard = 0x8,
        TransformToPixel = 0x10,
        ResultHeightImage = 0x20,
        ErrorStatistics = 0x40,
        ErrorImage = 0x80,
        DistortionMap = 0x100,
        Diagnostics = 0x200
    }

    [Flags]
    public enum CogCalibCheckerboardLastRunRecordDiagConstants
    {
        None = 0,
        InputImageSpace = 0x1,
        OutputImageSpace = 0x2
    }

    [Flags]
    public enum CogCalibNPointToNPointCurrentRecordConstants
    {
        None = 0,
        InputImage = 0x1,
        OutputImage = 0x2,
        CalibrationPointGrid = 0x4,
        TransformToPixel = 0x8,
        TransformToRawImage = 0x10
    }

    [Flags]
    public enum CogFixtureLastRunRecordDiagConstants
    {
        None = 0,
        InputImage = 0x1,
        TransformIO = 0x10,
        TransformOO = 0x20
    }

    /// <summary>Run parameters of a calibration or fixture tool: the name of the space it adds to the output image.</summary>
    [Serializable]
    public class CogCalibFixRunParams
    {
        public string CalibratedSpaceName { get; set; } = "Calibrated";
        public string FixturedSpaceName { get; set; } = "Fixture";
        public CogFixtureSpaceToOutputConstants SpaceToOutput { get; set; }
        public CogTransform2DLinear UnfixturedFromFixturedTransform { get; set; } = new CogTransform2DLinear();
    }

    /// <summary>Calibration from an image of a checkerboard.</summary>
    [Serializable]
    public class CogCalibCheckerboard
    {
        public ICogImage CalibrationImage { get; set; }
        public CogCalibFixComputationModeConstants ComputationMode { get; set; }
        public CogCalibCheckerboardFiducialConstants FiducialMark { get; set; }
        public CogCalibCheckerboardFeatureFinderConstants FeatureFinder { get; set; }
        public double PhysicalTileSizeX { get; set; } = 1;
        public double PhysicalTileSizeY { get; set; } = 1;
        public bool DataMatrixTimeoutEnabled { get; set; }
        public double DataMatrixTimeout { get; set; }
        public bool Calibrated => false;
        public int NumPoints => 0;
        public double ComputedRMSError => 0;

        public void GetUncalibratedPoint(int index, out double x, out double y) => throw new ArgumentOutOfRangeException(nameof(index));

        public void GetRawCalibratedPoint(int index, ref double x, ref double y) => throw new ArgumentOutOfRangeException(nameof(index));

        /// <summary>Looks for the checkerboard in CalibrationImage; this stand-in finds none.</summary>
        public void Calibrate()
        {
            if (CalibrationImage == null) throw new CogImageNullException();
            throw new CogException("No checkerboard features were found in the calibration image.");
        }

        public ICogTransform2D GetComputedUncalibratedFromCalibratedTransform()
        {
            throw new CogException("Not calibrated.");
        }
    }

    /// <summary>Calibrates its input image; as calibration never succeeds here, a run reports an error.</summary>
    [Serializable]
    public class CogCalibCheckerboardTool : CogToolBase
    {
        public CogCalibCheckerboardTool() { }
        protected CogCalibCheckerboardTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogImage OutputImage { get; private set; }
        public CogCalibCheckerboard Calibration { get; } = new CogCalibCheckerboard();
        public CogCalibFixRunParams RunParams { get; set; } = new CogCalibFixRunParams();
        public CogCalibCheckerboardCurrentRecordConstants CurrentRecordEnable { get; set; }
        public CogCalibCheckerboardLastRunRecordDiagConstants LastRunRecordDiagEnable { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            OutputImage = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            message = "Not calibrated.";
            return CogToolResultConstants.Error;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }
}

namespace Cognex.VisionPro.CalibFix
{
    /// <summary>
    /// Calibration from point pairs: the uncalibrated (image) points and the raw calibrated
    /// points they correspond to. Calibrate fits the transform from calibrated to uncalibrated
    /// space by least squares, with the degrees of freedom asked for.
    /// </summary>
    [Serializable]
    public class CogCalibNPointToNPoint
    {
        private readonly List<double[]> _pairs = new List<double[]>();
        private CogTransform2DLinear _computed;

        public ICogImage CalibrationImage { get; set; }
        public CogNPointToNPointDOFConstants DOFsToCompute { get; set; } = CogNPointToNPointDOFConstants.TX_TY_SX_SY_Theta;
        public int NumPoints => _pairs.Count;
        public bool Calibrated => _computed != null;
        public double ComputedRMSError { get; private set; }

        public void AddPointPair(double uncalibratedX, double uncalibratedY, double rawCalibratedX, double rawCalibratedY)
        {
            _pairs.Add(new[] { uncalibratedX, uncalibratedY, rawCalibratedX, rawCalibratedY });
            _computed = null;
        }

        public void DeletePointPair(int index)
        {
            _pairs.RemoveAt(index);
            _computed = null;
        }

        public void SetUncalibratedPoint(int index, double x, double y) { _pairs[index][0] = x; _pairs[index][1] = y; _computed = null; }

        public void SetRawCalibratedPoint(int index, double x, double y) { _pairs[index][2] = x; _pairs[index][3] = y; _computed = null; }

        public void GetUncalibratedPoint(int index, out double x, out double y) { x = _pairs[index][0]; y = _pairs[index][1]; }

        public void GetRawCalibratedPoint(int index, out double x, out double y) { x = _pairs[index][2]; y = _pairs[index][3]; }

        public double GetUncalibratedPointX(int index) => _pairs[index][0];
        public double GetUncalibratedPointY(int index) => _pairs[index][1];
        public double GetRawCalibratedPointX(int index) => _pairs[index][2];
        public double GetRawCalibratedPointY(int index) => _pairs[index][3];

        /// <summary>Fits the calibrated-to-uncalibrated transform to the point pairs.</summary>
        public void Calibrate()
        {
            int n = _pairs.Count;
            int needed = DOFsToCompute == CogNPointToNPointDOFConstants.TX_TY ? 1 : DOFsToCompute == CogNPointToNPointDOFConstants.TX_TY_Theta ? 2 : 3;
            if (n < needed) throw new CogException("Not enough point pairs to calibrate.");
            double cx = 0, cy = 0, ux = 0, uy = 0;
            foreach (var p in _pairs) { cx += p[2]; cy += p[3]; ux += p[0]; uy += p[1]; }
            cx /= n; cy /= n; ux /= n; uy /= n;
            var t = new CogTransform2DLinear();
            if (DOFsToCompute == CogNPointToNPointDOFConstants.TX_TY)
            {
                t.SetMatrixElementsTranslation(1, 0, 0, 1, ux - cx, uy - cy);
            }
            else if (DOFsToCompute == CogNPointToNPointDOFConstants.TX_TY_Theta)
            {
                double sxx = 0, sxy = 0;
                foreach (var p in _pairs)
                {
                    double ax = p[2] - cx, ay = p[3] - cy, bx = p[0] - ux, by = p[1] - uy;
                    sxx += ax * bx + ay * by;
                    sxy += ax * by - ay * bx;
                }
                double theta = Math.Atan2(sxy, sxx), c = Math.Cos(theta), s = Math.Sin(theta);
                t.SetMatrixElementsTranslation(c, -s, s, c, ux - (c * cx - s * cy), uy - (s * cx + c * cy));
            }
            else
            {
                // Full linear (affine) fit: u = A c + t, solved per output coordinate.
                double sxx = 0, sxy = 0, syy = 0, bx0 = 0, bx1 = 0, by0 = 0, by1 = 0;
                foreach (var p in _pairs)
                {
                    double ax = p[2] - cx, ay = p[3] - cy, bx = p[0] - ux, by = p[1] - uy;
                    sxx += ax * ax; sxy += ax * ay; syy += ay * ay;
                    bx0 += ax * bx; bx1 += ay * bx; by0 += ax * by; by1 += ay * by;
                }
                double det = sxx * syy - sxy * sxy;
                if (Math.Abs(det) < 1e-12) throw new CogException("The calibrated points lie on one line.");
                double xx = (bx0 * syy - bx1 * sxy) / det, xy = (bx1 * sxx - bx0 * sxy) / det;
                double yx = (by0 * syy - by1 * sxy) / det, yy = (by1 * sxx - by0 * sxy) / det;
                t.SetMatrixElementsTranslation(xx, xy, yx, yy, ux - (xx * cx + xy * cy), uy - (yx * cx + yy * cy));
            }
            double sum = 0;
            foreach (var p in _pairs)
            {
                t.MapPoint(p[2], p[3], out double mx, out double my);
                sum += (mx - p[0]) * (mx - p[0]) + (my - p[1]) * (my - p[1]);
            }
            ComputedRMSError = Math.Sqrt(sum / n);
            _computed = t;
        }

        public void Uncalibrate() => _computed = null;

        public ICogTransform2D GetComputedUncalibratedFromCalibratedTransform()
        {
            if (_computed == null) throw new CogException("Not calibrated.");
            return _computed;
        }
    }

    /// <summary>Adds its calibration's space to a copy of the input image; a run fails until calibrated.</summary>
    [Serializable]
    public class CogCalibNPointToNPointTool : CogToolBase
    {
        public CogCalibNPointToNPointTool() { }
        protected CogCalibNPointToNPointTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogImage OutputImage { get; private set; }
        public CogCalibNPointToNPoint Calibration { get; } = new CogCalibNPointToNPoint();
        public ICogImage CalibrationImage { get => Calibration.CalibrationImage; set => Calibration.CalibrationImage = value; }
        public CogCalibFixRunParams RunParams { get; set; } = new CogCalibFixRunParams();
        public CogCalibNPointToNPointCurrentRecordConstants CurrentRecordEnable { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            OutputImage = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            var transform = Calibration.GetComputedUncalibratedFromCalibratedTransform();
            OutputImage = Fixture.AddSpace(InputImage, RunParams.CalibratedSpaceName, transform);
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Fixtures its input image: adds a space whose transform is UnfixturedFromFixturedTransform.</summary>
    [Serializable]
    public class CogFixtureTool : CogToolBase
    {
        public CogFixtureTool() { }
        protected CogFixtureTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogImage OutputImage { get; private set; }
        public CogCalibFixRunParams RunParams { get; set; } = new CogCalibFixRunParams();
        public CogFixtureLastRunRecordDiagConstants LastRunRecordDiagEnable { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            OutputImage = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            OutputImage = Fixture.AddSpace(InputImage, RunParams.FixturedSpaceName, RunParams.UnfixturedFromFixturedTransform);
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Fixtures its input image from point pairs (its result is the fitted calibration).</summary>
    [Serializable]
    public class CogFixtureNPointToNPointTool : CogToolBase
    {
        public CogFixtureNPointToNPointTool() { }
        protected CogFixtureNPointToNPointTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogCalibNPointToNPoint Calibration { get; } = new CogCalibNPointToNPoint();
        public CogFixtureNPointToNPointResult Result { get; } = new CogFixtureNPointToNPointResult();
        public CogCalibFixRunParams RunParams { get; set; } = new CogCalibFixRunParams();

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            Result.OutputImage = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            Calibration.Calibrate();
            Result.OutputImage = Fixture.AddSpace(InputImage, RunParams.FixturedSpaceName, Calibration.GetComputedUncalibratedFromCalibratedTransform());
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    [Serializable]
    public class CogFixtureNPointToNPointResult
    {
        public ICogImage OutputImage { get; internal set; }
    }

    /// <summary>Corrects an image by a checkerboard calibration; as none succeeds here, a run fails.</summary>
    [Serializable]
    public class CogCalibImageCorrectorTool : CogToolBase
    {
        public CogCalibImageCorrectorTool() { }
        protected CogCalibImageCorrectorTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogImage CorrectedImage { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            CorrectedImage = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            message = "Not calibrated.";
            return CogToolResultConstants.Error;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    internal static class Fixture
    {
        /// <summary>A copy of the image sharing its pixels, with the named space added below its selected space and selected.</summary>
        internal static ICogImage AddSpace(ICogImage image, string spaceName, ICogTransform2D transform)
        {
            var copy = image.CopyBase(CogImageCopyModeConstants.SharePixels);
            copy.CoordinateSpaceTree.AddSpace(spaceName, image.SelectedSpaceName, transform, true, CogAddSpaceConstants.ReplaceDuplicate);
            copy.SelectedSpaceName = spaceName;
            return copy;
        }
    }

    /// <summary>Edit control of a checkerboard calibration tool.</summary>
    [ToolboxItem(true)]
    public class CogCalibCheckerboardEditV2 : CogToolEditControlBaseV2
    {
        public CogCalibCheckerboardEditV2() : base(true) { }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CogCalibCheckerboardTool Subject
        {
            get { return GetSubject() as CogCalibCheckerboardTool; }
            set { SetSubject(value); }
        }
    }
}

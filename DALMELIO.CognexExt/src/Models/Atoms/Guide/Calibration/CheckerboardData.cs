/*
 * Wraps a checkerboard calibration tool and exposes its calibration results through
 * ICheckerboardData: RMS error, the paired uncalibrated and raw calibrated points, the computed
 * transform, the calibration image and a run record. Every member reads the current Tool when it
 * is called, so replacing the tool through SetTool changes every later result. Serialize writes
 * only an element named after the class.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.ToolBlock;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.HandEye;

namespace DALMELIO.CognexExt.Models.Atoms.Guide.Calibration
{
    public class CheckerboardData : ICheckerboardData
    {
        public const string SegCheckerboardData = nameof(CheckerboardData);

        public CheckerboardData()
        {
            // Builds a fresh calibration tool block and takes its "CHECKERBOARD" tool. The as-cast
            // leaves Tool null if that entry is of another type.
            var block = CalibData.CreateCalibToolBlock();
            Tool = block.Tools["CHECKERBOARD"] as CogCalibCheckerboardTool;
        }

        public CheckerboardData(CogCalibCheckerboardTool checkerboardTool)
        {
            Tool = checkerboardTool;
        }

        public CogCalibCheckerboardTool Tool { get; private set; }

        public double RMS => Tool.Calibration.ComputedRMSError;

        public List<(double X, double Y)> SourcePoints
        {
            get
            {
                // Points are read in index order 0 to NumPoints-1, so SourcePoints[i] and
                // TargetPoints[i] form one calibration pair.
                var points = new List<(double, double)>();
                for (int i = 0; i < Tool.Calibration.NumPoints; i++)
                {
                    Tool.Calibration.GetUncalibratedPoint(i, out var x, out var y);
                    points.Add((x, y));
                }
                return points;
            }
        }

        public List<(double X, double Y)> TargetPoints
        {
            get
            {
                var points = new List<(double, double)>();
                // The coordinates are passed by ref here, so they must be initialized before the
                // first call. Each call overwrites both.
                double x = 0, y = 0;
                for (int i = 0; i < Tool.Calibration.NumPoints; i++)
                {
                    Tool.Calibration.GetRawCalibratedPoint(i, ref x, ref y);
                    points.Add((x, y));
                }
                return points;
            }
        }

        public VPTransform TransformToParent
        {
            get
            {
                // This transform maps calibrated space back to uncalibrated image space. The
                // as-cast yields null both when nothing is computed and when the result is not a
                // linear 2D transform; either case returns null.
                var transform = Tool.Calibration.GetComputedUncalibratedFromCalibratedTransform() as CogTransform2DLinear;
                if (transform == null)
                {
                    return null;
                }
                return CogService.CogTransform2DLinearToVPTransform(transform);
            }
        }

        /// <summary>
        /// The null-conditionals pass null into the container when Tool or its Calibration is
        /// missing.
        /// </summary>
        public IVPImage Image => new ICogImageContainer(Tool?.Calibration?.CalibrationImage).ToVPImage();

        /// <summary>
        /// 提供给外部使用的方法，用于修改此标定的tool
        /// </summary>
        /// <param name="checkerboardTool"></param>
        public void SetTool(CogCalibCheckerboardTool checkerboardTool)
        {
            Tool = checkerboardTool;
        }

        public XElement Serialize()
        {
            return new XElement(SegCheckerboardData);
        }

        public void Deserialize(XElement xml)
        {
        }

        public IVPRecord CreateRecord()
        {
            // Takes the second sub-record (index 1) of the tool's current record, not the whole
            // record.
            return new ICogRecordContainer(Tool.CreateCurrentRecord().SubRecords[1]).ToVPRecord();
        }
    }
}

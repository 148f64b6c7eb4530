/*
 * Exposes the results of an N-point-to-N-point calibration tool: RMS error, paired source and
 * target points, the computed transform, the image and a run record. It also adds
 * GetPointsInNPointSpace, which maps each source point through the inverted transform and pairs it
 * with the matching raw target point. The tool comes only from the constructor and cannot be
 * replaced afterwards.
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
    public class NPointData : INPointData
    {
        public const string SegNPointData = nameof(NPointData);

        public NPointData(CogCalibNPointToNPointTool nPoint)
        {
            Tool = nPoint;
        }

        public CogCalibNPointToNPointTool Tool { get; private set; }

        public double RMS => Tool.Calibration.ComputedRMSError;

        public List<(double X, double Y)> SourcePoints
        {
            get
            {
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
                for (int i = 0; i < Tool.Calibration.NumPoints; i++)
                {
                    // Source and target lists are both built in index order, so entry i of each
                    // belongs to the same calibration point.
                    Tool.Calibration.GetRawCalibratedPoint(i, out var x, out var y);
                    points.Add((x, y));
                }
                return points;
            }
        }

        public VPTransform TransformToParent
        {
            get
            {
                // The cast result goes straight to the converter. A missing or non-linear
                // transform therefore reaches it as null.
                return CogService.CogTransform2DLinearToVPTransform(Tool.Calibration.GetComputedUncalibratedFromCalibratedTransform() as CogTransform2DLinear);
            }
        }

        /// <summary>
        /// The image is read from the tool's own CalibrationImage property rather than from its
        /// Calibration object.
        /// </summary>
        public IVPImage Image => new ICogImageContainer(Tool?.CalibrationImage).ToVPImage();

        public XElement Serialize()
        {
            return new XElement(SegNPointData);
        }

        public void Deserialize(XElement xml)
        {
            
        }

        public IVPRecord CreateRecord()
        {
            return new ICogRecordContainer(Tool.CreateCurrentRecord().SubRecords[1]).ToVPRecord();
            
        }


        /// <summary>
        /// 在N点工具标定空间下获取输出参数的集合
        /// </summary>
        /// <param name="imagePoints">图像坐标系下N点标定的坐标集合</param>
        /// <param name="robotPoints">机器坐标系下N点标定的坐标集合 </param>
        public void GetPointsInNPointSpace(out List<(double X, double Y)> imagePoints, out List<(double X , double Y)> robotPoints)
        {
            // TransformToParent maps calibrated to uncalibrated coordinates, so inverting it maps
            // image (source) points into the calibrated N-point space. The clone lets Invert work
            // on a copy.
            var transform = this.TransformToParent.Clone();
            transform.Invert();

            imagePoints=new List<(double X, double Y)>();
            robotPoints=new List<(double X , double Y)> ();

            // Index i pairs the i-th source point with the i-th target point. Both lists come from
            // the same tool, so their counts match.
            for (int i = 0; i < this.SourcePoints.Count; i++)
            {
                transform.Transform(SourcePoints[i].X, SourcePoints[i].Y, out var cameraXNPoint, out var cameraYNPoint);
                imagePoints.Add((cameraXNPoint,cameraYNPoint));
                // Target points are copied unchanged, because they are already expressed in the
                // calibrated space.
                robotPoints.Add((TargetPoints[i].X, TargetPoints[i].Y));
            }
        }




    }
}

/*
 * Wraps one N-point calibration, which fits a transform from its parameters and then keeps the
 * result together with the image it belongs to. The result supplies the transform, the source and
 * destination points and the RMS, and Run adds the inverted transform to a copy of an image as the
 * NP space under Root. Serialize and Deserialize round-trip the ID, Calibrated, the parameters
 * and, when present, the result. CreateRecord draws both point sets over a clone of the stored
 * image, and GetPointsInNPointSpace pairs image points mapped into NP space with the robot points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.NPoint;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Models.Calibration.HandEye
{
    public class NPointData : INPointData
    {
        public const string SegNPointData = "NPointData";
        public const string SegParameter = "Parameter";
        public const string SegResult = "Result";
        public const string SegID = "ID";
        public const string SegCalibrated = "Calibrated";
        public const string NPointSpaceName = "NP";

        public NPointParameter Parameter { get; set; } = new NPointParameter();

        public NPointResult Result { get; set; } = new NPointResult();

        public bool Calibrated { get; set; }
        public double RMS => Result.RMS;
        public string ID { get; private set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Both lists are built anew from SrcPoints and DstPoints on every access, and entry i of
        /// one is paired with entry i of the other.
        /// </summary>
        public List<(double X, double Y)> SourcePoints => Result.SrcPoints.Select(x => (x.X, x.Y)).ToList();
        public List<(double X, double Y)> TargetPoints => Result.DstPoints.Select(x => (x.X, x.Y)).ToList();

        private NPointTool _tool = new NPointTool();

        public IVPImage Image => Result?.Image;

        public VPTransform TransformToParent => Result.Transform;

        public bool Calibrate(IVPImage image, out string errorCode)
        {
            // Cleared first so a failed calibration leaves no stale result; Calibrated is
            // reset as well.
            Result = null;
            Calibrated = false;

            // The image is not passed to the tool, so only Parameter drives the fit; the image is
            // attached to the result afterwards, for use by Image and CreateRecord.
            if (_tool.Calibrate(Parameter, out var result, out errorCode))
            {
                Result = result;
                result.Image = image;
                // On failure, errorCode keeps whatever the tool set, and Result stays null.
                errorCode = string.Empty;
                Calibrated = true;
                return true;
            }

            return false;
        }

        public IVPImage Run(IVPImage image)
        {
            // As in the checkerboard part, the result transform is inverted on a clone, and the
            // inverse is added as the NP space under Root on a clone of the image.
            VPTransform t = Result.Transform.Clone();
            t.Invert();
            IVPImage output = image.Clone();
            output.AppendSpace("Root", ID, NPointSpaceName, t);
            return output;
        }

        public XElement Serialize()
        {
            var element = new XElement(SegNPointData);
            element.SetAttributeValue(SegID, ID);
            element.SetAttributeValue(SegCalibrated, Calibrated);
            // Result is written only when one exists, in the same layout the checkerboard part
            // uses.
            element.Add(new XElement(SegParameter, Parameter.Serialize()));
            if (Result != null)
            {
                element.Add(new XElement(SegResult, Result.Serialize()));
            }

            return element;
        }

        public void Deserialize(XElement xml)
        {
            ID = xml.GetAttributeValue<string>(SegID, null);
            Calibrated = xml.GetAttributeValue(SegCalibrated, false);

            // A Parameter element with a VPParameter child is expected, while the Result element
            // is optional.
            Parameter.Deserialize(xml.Element(SegParameter).Element("VPParameter"));
            var resultEle = xml.Element(SegResult);
            if (resultEle != null)
            {
                // Loads into the existing Result, created first if a failed Calibrate cleared it.
                if (Result == null)
                {
                    Result = new NPointResult();
                }

                Result.Deserialize(resultEle.Element("VPResult"));
            }
        }

        public IVPRecord CreateRecord()
        {
            // The record receives a clone of the stored image, with its space tree cloned too.
            // When there is no result or no image, the record gets a null image and no graphics.
            var image = Result?.Image?.Clone(true, VPImageSpaceTreeCloneMode.Clone);
            VPRecord record = new VPRecord();
            record.Name = NPointSpaceName;
            record.SetImage(image);
            if (Result != null && image != null)
            {
                List<VPGeometry> graphics = new List<VPGeometry>();
                var t = Result.Transform.Clone();
                // All graphics use the image's current space name. The frame is drawn through the
                // result transform, and the source points are added as colored crosses.
                graphics.Add(new VPCoordinate() { SpaceName = image.CurrentSpaceName }.Transform(t));
                foreach (var item in Result.SrcPoints)
                {
                    graphics.Add(new VPPoint(item.X, item.Y) { Mode = PointMode.Cross , SpaceName = image.CurrentSpaceName, Color = "#ffff00ff" });
                }

                foreach (var item in Result.DstPoints)
                {
                    // Destination points pass through Result.Transform, whose inverse
                    // GetPointsInNPointSpace applies to image points, so here they land in image
                    // coordinates next to the source points for comparison.
                    graphics.Add(new VPPoint(item.X, item.Y) { Mode = PointMode.Cross, SpaceName = image.CurrentSpaceName }.Transform(Result.Transform));
                }

                if (graphics.Count > 0)
                {
                    record.AddResultGraphic(graphics);
                }
            }

            return record;
        }

        public void GetPointsInNPointSpace(out List<(double X, double Y)> imagePoints, out List<(double X, double Y)> robotPoints)
        {
            // Inverting TransformToParent maps image points into NP space. For example, if it were
            // a plain translation by (10, 5), the image point (110, 55) would become (100, 50).
            VPTransform t = TransformToParent.Clone();
            t.Invert();
            imagePoints = new List<(double X, double Y)>();
            robotPoints = new List<(double X, double Y)>();
            // Points are paired by index, so TargetPoints must have at least as many entries as
            // SourcePoints. Both lists are rebuilt from the result at each access inside the loop.
            for (int i = 0; i < SourcePoints.Count; i++)
            {
                t.Transform(SourcePoints[i].X, SourcePoints[i].Y, out double x, out double y);
                imagePoints.Add((x, y));
                robotPoints.Add((TargetPoints[i].X, TargetPoints[i].Y));
            }
        }

        public void Dispose()
        {
            // The tool is released and the field is cleared; Calibrate needs the tool, so it
            // cannot run after Dispose.
            _tool?.Dispose();
            _tool = null;
        }
    }
}

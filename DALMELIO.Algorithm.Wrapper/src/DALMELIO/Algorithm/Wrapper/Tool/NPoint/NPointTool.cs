/*
 * Stores paired calibration points and their fitted result as XML, and computes a point-to-point
 * transform through native calls. NPointParameter carries the source and target lists into
 * NPointTool.Calibrate. Calibrate narrows the points to native single-precision points, pins them
 * and passes them as the tool parameter, then runs calibration and reads back the transform and
 * the RMS into an NPointResult that also keeps the input lists. Within Calibrate the order is
 * fixed: set parameter, calibrate, read transform, fetch results, copy RMS, release.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Image;
using WelmeFen;

namespace DALMELIO.Algorithm.Wrapper.Tool.NPoint
{
    /// <summary>
    /// Holds paired calibration points; SrcPoints[i] is meant to pair with DstPoints[i], and
    /// nothing here checks that the counts match.
    /// </summary>
    public class NPointParameter : VPToolParameterBase
    {
        public const string SegSrcPoints = "SrcPoints";
        public const string SegDstPoints = "DstPoints";
        public List<VPPoint> SrcPoints { set; get; } = new List<VPPoint>();
        public List<VPPoint> DstPoints { set; get; } = new List<VPPoint>();

        /// <summary>
        /// Each list becomes one child element with points in list order; an empty list still
        /// writes an empty element, so reading it back yields an empty list rather than a missing
        /// one.
        /// </summary>
        protected override void DoSerialize(XElement xml)
        {
            XElement sourcePointElem = new XElement(SegSrcPoints);
            foreach (var point in SrcPoints)
            {
                sourcePointElem.Add(point.Serialize());
            }
            xml.Add(sourcePointElem);

            XElement dstPointElem = new XElement(SegDstPoints);
            foreach (var point in DstPoints)
            {
                dstPointElem.Add(point.Serialize());
            }
            xml.Add(dstPointElem);
        }

        protected override void DoDeserialize(XElement xml)
        {
            // Lists are replaced, not appended to, so deserializing twice leaves no duplicates; a
            // missing node gives an empty list.
            SrcPoints = new List<VPPoint>();
            XElement sourcePointsElem = xml.Element(SegSrcPoints);
            if (sourcePointsElem != null)
            {
                // Elements() returns every child whatever its name, so each child under the
                // SrcPoints node is parsed as a point.
                foreach (var elem in sourcePointsElem.Elements())
                {
                    VPPoint point = new VPPoint();
                    point.Deserialize(elem);
                    SrcPoints.Add(point);
                }
            }

            DstPoints = new List<VPPoint>();
            XElement dstPointsElem = xml.Element(SegDstPoints);
            if (dstPointsElem != null)
            {
                foreach (var elem in dstPointsElem.Elements())
                {
                    VPPoint point = new VPPoint();
                    point.Deserialize(elem);
                    DstPoints.Add(point);
                }
            }
        }
    }

    /// <summary>
    /// Transform starts as identity, so a result that never went through a successful Calibrate
    /// still serializes a valid transform; Calibrate itself never sets Image, so it stays null
    /// there.
    /// </summary>
    public class NPointResult : VPToolResultBase
    {
        public const string SegRMS = "RMS";
        public const string SegTransform = "Transform";
        public const string SegImage = "Image";
        public const string SegSrcPoints = "SrcPoints";
        public const string SegDstPoints = "DstPoints";
        public double RMS { set; get; }
        public VPTransform Transform { set; get; } = VPTransform.Identity;
        public IVPImage Image { set; get; }
        public List<VPPoint> SrcPoints { set; get; } = new List<VPPoint>();
        public List<VPPoint> DstPoints { set; get; } = new List<VPPoint>();

        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegRMS, RMS);
            // The transform is written as a comma-joined number list and read back with Split and
            // double.Parse.
            element.Add(new XElement(SegTransform, string.Join(",", Transform.ToArray().Select(v => v.ToString(CultureInfo.InvariantCulture)))));
            // The image element is written only when an image exists, and the reader checks for
            // it, so a null image round-trips as null.
            if (Image != null)
            {
                element.Add(new XElement(SegImage, Image.Serialize()));
            }
            XElement sourcePointElem = new XElement(SegSrcPoints);
            foreach (var point in SrcPoints)
            {
                sourcePointElem.Add(point.Serialize());
            }
            element.Add(sourcePointElem);

            XElement dstPointElem = new XElement(SegDstPoints);
            foreach (var point in DstPoints)
            {
                dstPointElem.Add(point.Serialize());
            }
            element.Add(dstPointElem);
        }
        protected override void DoDeserialize(XElement element)
        {
            // A missing RMS attribute reads back as 0.0 instead of failing.
            RMS = (double)XmlHelper.GetAttributeValue(element, SegRMS, 0.0);
            Transform = new VPTransform();
            // Throws when the Transform element is missing; double.Parse uses the invariant culture,
            // matching the writer.
            Transform.Parse(element.Element(SegTransform).Value.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray());
            if (element.Element(SegImage) != null)
            {
                // The image is stored nested as Image/Image, since Image.Serialize output is
                // wrapped in a second element of the same name.
                Image = VPImage.Create(element.Element(SegImage).Element(SegImage));
            }

            SrcPoints = new List<VPPoint>();
            XElement sourcePointsElem = element.Element(SegSrcPoints);
            if (sourcePointsElem != null)
            {
                foreach (var elem in sourcePointsElem.Elements())
                {
                    VPPoint point = new VPPoint();
                    point.Deserialize(elem);
                    SrcPoints.Add(point);
                }
            }

            DstPoints = new List<VPPoint>();
            XElement dstPointsElem = element.Element(SegDstPoints);
            if (dstPointsElem != null)
            {
                foreach (var elem in dstPointsElem.Elements())
                {
                    VPPoint point = new VPPoint();
                    point.Deserialize(elem);
                    DstPoints.Add(point);
                }
            }
        }
    }

    public class NPointTool : VPToolBase
    {
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.NPoint2NPointTool;

        /// <summary>
        /// Calibrates the transform from the source points to the target points, pairing them by
        /// index, and reads its RMS. Every failed native step returns false with its code.
        /// </summary>
        public unsafe bool Calibrate(NPointParameter parameter, out NPointResult result, out string errorCode)
        {
            // The result holds the same list instances as the parameter, not copies, so later
            // edits to the parameter lists also show in the result.
            result = new NPointResult { SrcPoints = parameter.SrcPoints, DstPoints = parameter.DstPoints };
            // Coordinates are narrowed from double to float, e.g. 1234.56789 becomes about
            // 1234.568; precision beyond roughly seven significant digits is lost.
            var srcPoints = parameter.SrcPoints.Select(p => new DalreNo_Structure_Point { X = (float)p.X, Y = (float)p.Y }).ToArray();
            var dstPoints = parameter.DstPoints.Select(p => new DalreNo_Structure_Point { X = (float)p.X, Y = (float)p.Y }).ToArray();
            // Pinning keeps the arrays from moving while native code holds their addresses, and
            // the pointers are valid only inside this block, so both native calls that use them
            // must stay here. In C#, pinning an empty array yields a null pointer.
            fixed (DalreNo_Structure_Point* src = srcPoints, dst = dstPoints)
            {
                var nativeParameter = new DalreNo_Structure_NPoint2NPointTool_Parameter
                {
                    SrcPointsPtr = src,
                    DstPointsPtr = dst,
                    PointCount = Math.Min(srcPoints.Length, dstPoints.Length),
                };
                // The || short-circuits, so calibration runs only after the parameter was
                // accepted, and errorCode holds the code of whichever step failed.
                if (!Check(BasicFunctions.DalreNo_Function_SetToolParameter(toolPtr, (long)&nativeParameter, LogFunc), out errorCode)
                    || !Check(BasicFunctions.DalreNo_Function_CalibrationAndCreateNode(toolPtr, LogFunc), out errorCode))
                {
                    return false;
                }
            }
            var transform = new DalreNo_Structure_TransformMatrix();
            if (!Check(BasicFunctions.DalreNo_Function_GetTransform_SrcImg2DstImg(toolPtr.ToolHandle, ref transform, LogFunc), out errorCode))
            {
                return false;
            }
            result.Transform = DALRENOHelper.StructureToVPTransform(transform);
            long resultHandle = 0;
            if (!Check(BasicFunctions.DalreNo_Function_GetToolResults(toolPtr, ref resultHandle, LogFunc), out errorCode))
            {
                return false;
            }
            // resultHandle is a native address cast to the result struct; Rms is copied out before
            // the handle is passed to ReleaseToolResults.
            result.RMS = ((DalreNo_NPoint2NPointTool_Result*)resultHandle)->Rms;
            BasicFunctions.DalreNo_Function_ReleaseToolResults(Type, resultHandle);
            return true;
        }
    }
}

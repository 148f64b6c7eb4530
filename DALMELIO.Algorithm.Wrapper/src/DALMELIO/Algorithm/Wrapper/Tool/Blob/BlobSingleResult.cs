/*
 * Stores the measured features of one connected region (blob) as a point subtype, and round-trips
 * them through XML. DoSerialize and DoDeserialize each call the base first and then handle the
 * same list of attribute names in the same order: index, area, perimeter, type and shape values,
 * then three groups of bounding-box values. The optional contour is kept outside the attributes,
 * as a ContourPoints child with one Point element per vertex. ToString gives a localized summary
 * that reports the inherited X and Y as the mass center.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    /// <summary>
    /// 单个连通域的特征（区域位置以及形状信息等）
    /// </summary>
    public class BlobSingleResult : VPPoint
    {
        /// <summary>
        /// Leaves every feature at its type default and ContourPoints null; values come from
        /// property setters or DoDeserialize.
        /// </summary>
        public BlobSingleResult()
        {
        }

        /// <summary>
        /// Each attribute name below is used once in DoSerialize and once in DoDeserialize; the two
        /// uses must stay paired, or values are written under one name and read back as their
        /// defaults.
        /// </summary>
        public const string SegBlobSingleResult = "BlobSingleResult";
        public const string SegIndex = "Index";//id索引
        public const string SegArea = "Area";
        public const string SegPerimeter = "Perimeter";//连通域周长
        public const string SegBlobType = "BlobType";
        public const string SegCircularity = "Circularity";//圆度
        public const string SegChildNumber = "ChildNumber";//子连通域数目
        public const string SegExtent = "Extent";//内圆度
        public const string SegInertiaMin = "InertiaMin";//内部最小值
        public const string SegInertiaMax = "InertiaMax";//内部最大值
        public const string SegInertiaX = "InertiaX";//质心X-坐标
        public const string SegInertiaY = "InertiaY";//质心Y-坐标

        public const string SegMedianX = "MedianX";//剪切矩形中点X
        public const string SegMedianY = "MedianY";//剪切矩形中点Y

        /// <summary>
        /// The Image, plain and Principle bounding-box groups each use the same nine suffixes
        /// (CenterX, CenterY, MinX, MaxX, MinY, MaxY, Width, Height, Aspect).
        /// </summary>
        public const string SegImageBoundingBoxCenterX = "ImageBoundingBoxCenterX";//全图轴对称包围盒 中点X
        public const string SegImageBoundingBoxCenterY = "ImageBoundingBoxCenterY";//全图轴对称包围盒 中点Y
        public const string SegImageBoundingBoxMinX = "ImageBoundingBoxMinX";
        public const string SegImageBoundingBoxMaxX = "ImageBoundingBoxMaxX";
        public const string SegImageBoundingBoxMinY = "ImageBoundingBoxMinY";
        public const string SegImageBoundingBoxMaxY = "ImageBoundingBoxMaxY";
        public const string SegImageBoundingBoxWidth = "ImageBoundingBoxWidth";
        public const string SegImageBoundingBoxHeight = "ImageBoundingBoxHeight";
        public const string SegImageBoundingBoxAspect = "ImageBoundingBoxAspect";

        public const string SegBoundingBoxCenterX = "BoundingBoxCenterX";//剪切矩形包围盒 中点X
        public const string SegBoundingBoxCenterY = "BoundingBoxCenterY";//剪切矩形包围盒 中点Y
        public const string SegBoundingBoxMinX = "BoundingBoxMinX";
        public const string SegBoundingBoxMaxX = "BoundingBoxMaxX";
        public const string SegBoundingBoxMinY = "BoundingBoxMinY";
        public const string SegBoundingBoxMaxY = "BoundingBoxMaxY";
        public const string SegBoundingBoxWidth = "BoundingBoxWidth";
        public const string SegBoundingBoxHeight = "BoundingBoxHeight";
        public const string SegBoundingBoxAspect = "BoundingBoxAspect";

        public const String SegPrincipleBoundingBoxCenterX = "PrincipleBoundingBoxCenterX";//倾斜最小包围盒 中点X
        public const String SegPrincipleBoundingBoxCenterY = "PrincipleBoundingBoxCenterY";//倾斜最小包围盒 中点Y
        public const String SegPrincipleBoundingBoxMinX = "PrincipleBoundingBoxMinX";
        public const String SegPrincipleBoundingBoxMaxX = "PrincipleBoundingBoxMaxX";
        public const String SegPrincipleBoundingBoxMinY = "PrincipleBoundingBoxMinY";
        public const String SegPrincipleBoundingBoxMaxY = "PrincipleBoundingBoxMaxY";
        public const String SegPrincipleBoundingBoxWidth = "PrincipleBoundingBoxWidth";
        public const String SegPrincipleBoundingBoxHeight = "PrincipleBoundingBoxHeight";
        public const String SegPrincipleBoundingBoxAspect = "PrincipleBoundingBoxAspect";

        /// <summary>
        /// The contour is written as child elements, ContourPoints holding Point elements with X
        /// and Y attributes, not as attributes of the blob element.
        /// </summary>
        public const String SegContourPoints = "ContourPoints";
        public const String SegPoint = "Point";

        /// <summary>
        /// id索引
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 面积
        /// </summary>
        public double Area { get; set; }
        /// <summary>
        /// 连通域周长
        /// </summary>
        public double Perimeter { get; set; }
        /// <summary>
        /// 连通域类型
        /// </summary>
        public BlobType BlobType { get; set; }
        /// <summary>
        /// 圆度
        /// </summary>
        public double Circularity { get; set; }
        /// <summary>
        /// 子连通域数目
        /// </summary>
        public int ChildNumber { get; set; }
        /// <summary>
        /// 内圆度
        /// </summary>
        public double Extent { get; set; }
        /// <summary>
        /// 内部最小值
        /// </summary>
        public double InertiaMin { get; set; }
        /// <summary>
        /// 内部最大值
        /// </summary>
        public double InertiaMax { get; set; }
        /// <summary>
        /// 质心X-坐标
        /// </summary>
        public double InertiaX { get; set; }
        /// <summary>
        /// 质心Y
        /// </summary>
        public double InertiaY { get; set; }
        /// <summary>
        /// 剪切矩形中点X
        /// </summary>
        public double MedianX { get; set; }
        /// <summary>
        /// 剪切矩形中点Y
        /// </summary>
        public double MedianY { get; set; }
        /// <summary>
        /// 全图轴对称包围盒 中点X
        /// </summary>
        public double ImageBoundingBoxCenterX { get; set; }
        /// <summary>
        /// 全图轴对称包围盒 中点Y
        /// </summary>
        public double ImageBoundingBoxCenterY { get; set; }

        /// <summary>
        /// No code in this class links Width, Height or Aspect to the Min and Max values; each is
        /// stored, written and read on its own.
        /// </summary>
        public double ImageBoundingBoxMinX { get; set; }
        public double ImageBoundingBoxMaxX { get; set; }
        public double ImageBoundingBoxMinY { get; set; }
        public double ImageBoundingBoxMaxY { get; set; }
        public double ImageBoundingBoxWidth { get; set; }
        public double ImageBoundingBoxHeight { get; set; }
        public double ImageBoundingBoxAspect { get; set; }

        /// <summary>
        /// 剪切矩形包围盒 中点X
        /// </summary>
        public double BoundingBoxCenterX { get; set; }
        /// <summary>
        /// 剪切矩形包围盒 中点Y
        /// </summary>
        public double BoundingBoxCenterY { get; set; }

        /// <summary>
        /// Same independent storage as the image group; nothing here recomputes these values from
        /// one another.
        /// </summary>
        public double BoundingBoxMinX { get; set; }
        public double BoundingBoxMaxX { get; set; }
        public double BoundingBoxMinY { get; set; }
        public double BoundingBoxMaxY { get; set; }
        public double BoundingBoxWidth { get; set; }
        public double BoundingBoxHeight { get; set; }
        public double BoundingBoxAspect { get; set; }

        /// <summary>
        /// 倾斜最小包围盒 中点X
        /// </summary>
        public double PrincipleBoundingBoxCenterX { get; set; }
        /// <summary>
        /// 倾斜最小包围盒 中点Y
        /// </summary>
        public double PrincipleBoundingBoxCenterY { get; set; }

        /// <summary>
        /// Round-tripped like the other two groups; their values come only from the setters or from
        /// XML.
        /// </summary>
        public double PrincipleBoundingBoxMinX { get; set; }
        public double PrincipleBoundingBoxMaxX { get; set; }
        public double PrincipleBoundingBoxMinY { get; set; }
        public double PrincipleBoundingBoxMaxY { get; set; }
        public double PrincipleBoundingBoxWidth { get; set; }
        public double PrincipleBoundingBoxHeight { get; set; }
        public double PrincipleBoundingBoxAspect { get; set; }

        /// <summary>
        /// Null means no contour. DoSerialize then writes no ContourPoints element, and
        /// DoDeserialize leaves the property unchanged when that element is missing.
        /// </summary>
        public UnmanagedArray<DPoint> ContourPoints { get; set; }

        /// <summary>
        /// Called by the base serialization with the element to fill; the base part goes first,
        /// then the attributes, then the optional contour child.
        /// </summary>
        protected override void DoSerialize(ref XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.SetAttributeValue(SegIndex, Index);
            xml.SetAttributeValue(SegArea, Area);
            xml.SetAttributeValue(SegPerimeter, Perimeter);
            // The enum is written as text; DoDeserialize reads it back with Blob as the default.
            xml.SetAttributeValue(SegBlobType, BlobType);
            xml.SetAttributeValue(SegCircularity, Circularity);
            xml.SetAttributeValue(SegChildNumber, ChildNumber);
            xml.SetAttributeValue(SegExtent, Extent);
            xml.SetAttributeValue(SegInertiaMin, InertiaMin);
            xml.SetAttributeValue(SegInertiaMax, InertiaMax);
            xml.SetAttributeValue(SegInertiaX, InertiaX);
            xml.SetAttributeValue(SegInertiaY, InertiaY);
            xml.SetAttributeValue(SegMedianX, MedianX);
            xml.SetAttributeValue(SegMedianY, MedianY);
            xml.SetAttributeValue(SegImageBoundingBoxCenterX, ImageBoundingBoxCenterX);
            xml.SetAttributeValue(SegImageBoundingBoxCenterY, ImageBoundingBoxCenterY);
            xml.SetAttributeValue(SegImageBoundingBoxMinX, ImageBoundingBoxMinX);
            xml.SetAttributeValue(SegImageBoundingBoxMaxX, ImageBoundingBoxMaxX);
            xml.SetAttributeValue(SegImageBoundingBoxMinY, ImageBoundingBoxMinY);
            xml.SetAttributeValue(SegImageBoundingBoxMaxY, ImageBoundingBoxMaxY);
            xml.SetAttributeValue(SegImageBoundingBoxWidth, ImageBoundingBoxWidth);
            xml.SetAttributeValue(SegImageBoundingBoxHeight, ImageBoundingBoxHeight);
            xml.SetAttributeValue(SegImageBoundingBoxAspect, ImageBoundingBoxAspect);
            xml.SetAttributeValue(SegBoundingBoxCenterX, BoundingBoxCenterX);
            xml.SetAttributeValue(SegBoundingBoxCenterY, BoundingBoxCenterY);
            xml.SetAttributeValue(SegBoundingBoxMinX, BoundingBoxMinX);
            xml.SetAttributeValue(SegBoundingBoxMaxX, BoundingBoxMaxX);
            xml.SetAttributeValue(SegBoundingBoxMinY, BoundingBoxMinY);
            xml.SetAttributeValue(SegBoundingBoxMaxY, BoundingBoxMaxY);
            xml.SetAttributeValue(SegBoundingBoxWidth, BoundingBoxWidth);
            xml.SetAttributeValue(SegBoundingBoxHeight, BoundingBoxHeight);
            xml.SetAttributeValue(SegBoundingBoxAspect, BoundingBoxAspect);
            xml.SetAttributeValue(SegPrincipleBoundingBoxCenterX, PrincipleBoundingBoxCenterX);
            xml.SetAttributeValue(SegPrincipleBoundingBoxCenterY, PrincipleBoundingBoxCenterY);
            xml.SetAttributeValue(SegPrincipleBoundingBoxMinX, PrincipleBoundingBoxMinX);
            xml.SetAttributeValue(SegPrincipleBoundingBoxMaxX, PrincipleBoundingBoxMaxX);
            xml.SetAttributeValue(SegPrincipleBoundingBoxMinY, PrincipleBoundingBoxMinY);
            xml.SetAttributeValue(SegPrincipleBoundingBoxMaxY, PrincipleBoundingBoxMaxY);
            xml.SetAttributeValue(SegPrincipleBoundingBoxWidth, PrincipleBoundingBoxWidth);
            xml.SetAttributeValue(SegPrincipleBoundingBoxHeight, PrincipleBoundingBoxHeight);
            xml.SetAttributeValue(SegPrincipleBoundingBoxAspect, PrincipleBoundingBoxAspect);
            // An empty but non-null contour still writes an empty ContourPoints element, which
            // DoDeserialize reads back as a zero-length array rather than null.
            if (ContourPoints != null)
            {
                XElement segPnts = new XElement(SegContourPoints);
                for (int i = 0; i < ContourPoints.Length; i++)
                {
                    // One Point per vertex in array order, so a three-vertex contour becomes three
                    // Point children whose order gives the vertex order on reading.
                    segPnts.Add(new XElement(SegPoint,
                        new XAttribute("X", ContourPoints[i].X),
                        new XAttribute("Y", ContourPoints[i].Y)
                    ));
                }
                xml.Add(segPnts);
            }
        }

        /// <summary>
        /// Reads the same names that DoSerialize writes; a missing attribute gets the default
        /// passed to XmlHelper, which is 0 for every number here and Blob for BlobType.
        /// </summary>
        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            // Index and ChildNumber use the int default 0, so they are read as integers; the other
            // features use 0d and are read as doubles.
            Index = XmlHelper.GetAttributeValue(xml, SegIndex, 0);
            Area = XmlHelper.GetAttributeValue(xml, SegArea, 0d);
            Perimeter = XmlHelper.GetAttributeValue(xml, SegPerimeter, 0d);
            BlobType = XmlHelper.GetAttributeValue(xml, SegBlobType, BlobType.Blob);
            Circularity = XmlHelper.GetAttributeValue(xml, SegCircularity, 0d);
            ChildNumber = XmlHelper.GetAttributeValue(xml, SegChildNumber, 0);
            Extent = XmlHelper.GetAttributeValue(xml, SegExtent, 0d);
            InertiaMin = XmlHelper.GetAttributeValue(xml, SegInertiaMin, 0d);
            InertiaMax = XmlHelper.GetAttributeValue(xml, SegInertiaMax, 0d);
            InertiaX = XmlHelper.GetAttributeValue(xml, SegInertiaX, 0d);
            InertiaY = XmlHelper.GetAttributeValue(xml, SegInertiaY, 0d);
            MedianX = XmlHelper.GetAttributeValue(xml, SegMedianX, 0d);
            MedianY = XmlHelper.GetAttributeValue(xml, SegMedianY, 0d);
            ImageBoundingBoxCenterX = XmlHelper.GetAttributeValue(xml, SegImageBoundingBoxCenterX, 0d);
            ImageBoundingBoxCenterY = XmlHelper.GetAttributeValue(xml, SegImageBoundingBoxCenterY, 0d);
            ImageBoundingBoxMinX = XmlHelper.GetAttributeValue(xml, SegImageBoundingBoxMinX, 0d);
            ImageBoundingBoxMaxX = XmlHelper.GetAttributeValue(xml, SegImageBoundingBoxMaxX, 0d);
            ImageBoundingBoxMinY = XmlHelper.GetAttributeValue(xml, SegImageBoundingBoxMinY, 0d);
            ImageBoundingBoxMaxY = XmlHelper.GetAttributeValue(xml, SegImageBoundingBoxMaxY, 0d);
            ImageBoundingBoxWidth = XmlHelper.GetAttributeValue(xml, SegImageBoundingBoxWidth, 0d);
            ImageBoundingBoxHeight = XmlHelper.GetAttributeValue(xml, SegImageBoundingBoxHeight, 0d);
            ImageBoundingBoxAspect = XmlHelper.GetAttributeValue(xml, SegImageBoundingBoxAspect, 0d);
            BoundingBoxCenterX = XmlHelper.GetAttributeValue(xml, SegBoundingBoxCenterX, 0d);
            BoundingBoxCenterY = XmlHelper.GetAttributeValue(xml, SegBoundingBoxCenterY, 0d);
            BoundingBoxMinX = XmlHelper.GetAttributeValue(xml, SegBoundingBoxMinX, 0d);
            BoundingBoxMaxX = XmlHelper.GetAttributeValue(xml, SegBoundingBoxMaxX, 0d);
            BoundingBoxMinY = XmlHelper.GetAttributeValue(xml, SegBoundingBoxMinY, 0d);
            BoundingBoxMaxY = XmlHelper.GetAttributeValue(xml, SegBoundingBoxMaxY, 0d);
            BoundingBoxWidth = XmlHelper.GetAttributeValue(xml, SegBoundingBoxWidth, 0d);
            BoundingBoxHeight = XmlHelper.GetAttributeValue(xml, SegBoundingBoxHeight, 0d);
            BoundingBoxAspect = XmlHelper.GetAttributeValue(xml, SegBoundingBoxAspect, 0d);
            PrincipleBoundingBoxCenterX = XmlHelper.GetAttributeValue(xml, SegPrincipleBoundingBoxCenterX, 0d);
            PrincipleBoundingBoxCenterY = XmlHelper.GetAttributeValue(xml, SegPrincipleBoundingBoxCenterY, 0d);
            PrincipleBoundingBoxMinX = XmlHelper.GetAttributeValue(xml, SegPrincipleBoundingBoxMinX, 0d);
            PrincipleBoundingBoxMaxX = XmlHelper.GetAttributeValue(xml, SegPrincipleBoundingBoxMaxX, 0d);
            PrincipleBoundingBoxMinY = XmlHelper.GetAttributeValue(xml, SegPrincipleBoundingBoxMinY, 0d);
            PrincipleBoundingBoxMaxY = XmlHelper.GetAttributeValue(xml, SegPrincipleBoundingBoxMaxY, 0d);
            PrincipleBoundingBoxWidth = XmlHelper.GetAttributeValue(xml, SegPrincipleBoundingBoxWidth, 0d);
            PrincipleBoundingBoxHeight = XmlHelper.GetAttributeValue(xml, SegPrincipleBoundingBoxHeight, 0d);
            PrincipleBoundingBoxAspect = XmlHelper.GetAttributeValue(xml, SegPrincipleBoundingBoxAspect, 0d);
            // The contour is optional; only the first ContourPoints child is read.
            XElement segPnts = xml.Element(SegContourPoints);
            if (segPnts != null)
            {
                // The Point children are counted once to size the array and enumerated again to
                // fill it, so both passes see the same elements in document order.
                var segPnt = segPnts.Elements(SegPoint);
                ContourPoints = new UnmanagedArray<DPoint>(segPnt.Count());

                int index = 0;
                foreach (XElement ele in segPnt)
                {
                    // The explicit double conversion of an XAttribute throws when the X or Y
                    // attribute is missing or is not a valid number, so one bad Point stops the
                    // whole read.
                    ContourPoints[index] = new DPoint(
                        (double)ele.Attribute("X"),
                        (double)ele.Attribute("Y")
                    );
                    index++;
                }
            }
        }
        /// <summary>
        /// Labels come from TranslateHelper keys. Area, perimeter and the inherited X and Y use
        /// three decimals, so an area of 12.5 shows as 12.500. The mass-center labels show the base
        /// point's X and Y, not InertiaX and InertiaY.
        /// </summary>
        public override string ToString()
        {
            return $"{TranslateHelper.Translate("Atom.Blob.Index")}={Index}, " +
                $"{TranslateHelper.Translate("Atom.Blob.BlobType")}={BlobType}, " +
                $"{TranslateHelper.Translate("Atom.Blob.Area")}={Area:F3}, " +
                $"{TranslateHelper.Translate("Atom.Blob.Perimeter")}={Perimeter:F3}, " +
                $"{TranslateHelper.Translate("Atom.Blob.MassCenterX")}={X:F3}, " +
                $"{TranslateHelper.Translate("Atom.Blob.MassCenterY")}={Y:F3}";
        }
    }


}

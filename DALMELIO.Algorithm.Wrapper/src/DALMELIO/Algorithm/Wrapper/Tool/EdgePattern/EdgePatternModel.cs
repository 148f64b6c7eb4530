/*
 * Converts an edge-pattern model between its in-memory form and a single XML element, and makes
 * independent copies of it. Serialize writes the probe, display-point and dipole arrays as child
 * elements, the integer arrays as comma-joined text, the scalar settings as attributes on the
 * root, and the region as a child element. Deserialize reads the same names back, element by
 * element and attribute by attribute, so the Seg constants and the inline attribute names are the
 * shared contract between the two methods. Clone builds a new instance member by member without
 * going through XML.
 */
using WelmeFen;
using System.Xml.Linq;
using System.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Algorithm.Wrapper.Tool.EdgePattern
{
    /// <summary>
    /// Holds the data of one edge-pattern model, split into a coarse part (probes, display points,
    /// granularity, center) and a fine part (Low and High field arrays, dipole indices, dipoles,
    /// display points, placement values), plus threshold settings and a region. Every member is
    /// public and mutable, and nothing in the class checks that the members agree with each other.
    /// </summary>
    public class EdgePatternModel : ISerialize
    {
        /// <summary>
        /// These constants are the XML element and attribute names used by both Serialize and
        /// Deserialize, so renaming one changes the stored format and stops existing documents from
        /// loading that member.
        /// </summary>
        public const string SegEdgePatternModel = "EdgePatternModel";
        public const string SegCoarseProbes = "CoarseProbes";
        public const string SegCoarseProbe = "CoarseProbe";
        public const string SegCoarseDisplayPoints = "CoarseDisplayPoints";
        /// <summary>
        /// These four names label elements whose text is a comma-joined list of integers, not
        /// elements with child nodes.
        /// </summary>
        public const string SegFineFieldArrayLow = "FineFieldArrayLow";
        public const string SegFineFieldArrayHigh = "FineFieldArrayHigh";
        public const string SegFineDipoleIndicesLow = "FineDipoleIndicesLow";
        public const string SegFineDipoleIndicesHigh = "FineDipoleIndicesHigh";
        public const string SegFineDipolesLow = "FineDipolesLow";
        public const string SegFineDipoleLow = "FineDipoleLow";
        public const string SegFineDipolesHigh = "FineDipolesHigh";
        public const string SegFineDipoleHigh = "FineDipoleHigh";
        public const string SegFineDisplayPoints = "FineDisplayPoints";
        /// <summary>
        /// From here on the names are attributes set directly on the root element, not child
        /// elements.
        /// </summary>
        public const string SegCoarseGranularity = "CoarseGranularity";
        public const string SegCoarseCenterX = "CoarseCenterX";
        public const string SegCoarseCenterY = "CoarseCenterY";
        public const string SegFineFieldArrayLowRows = "FineFieldArrayLowRows";
        public const string SegFineFieldArrayLowCols = "FineFieldArrayLowCols";
        public const string SegFineFieldArrayHighRows = "FineFieldArrayHighRows";
        public const string SegFineFieldArrayHighCols = "FineFieldArrayHighCols";
        public const string SegFineDipoleIndicesLowRows = "FineDipoleIndicesLowRows";
        public const string SegFineDipoleIndicesLowCols = "FineDipoleIndicesLowCols";
        public const string SegFineDipoleIndicesHighRows = "FineDipoleIndicesHighRows";
        public const string SegFineDipoleIndicesHighCols = "FineDipoleIndicesHighCols";
        public const string SegFineLeftTopX = "FineLeftTopX";
        public const string SegFineLeftTopY = "FineLeftTopY";
        public const string SegFineRatio = "FineRatio";
        public const string SegFineOffsetXLow2High = "FineOffsetXLow2High";
        public const string SegFineOffsetYLow2High = "FineOffsetYLow2High";
        public const string SegAutoEdgeThreshold = "AutoEdgeThreshold";
        public const string SegEdgeThreshold = "EdgeThreshold";
        public const string SegAutoEdgeThresholdLow = "AutoEdgeThresholdLow";
        public const string SegAutoEdgeThresholdHigh = "AutoEdgeThresholdHigh";
        public const string SegRegion = "Region";

        /// <summary>
        /// Serialize visits every entry of this array and of the other array properties, so each of
        /// them must be set, even to an empty array, before it is called.
        /// </summary>
        public DalreNo_Structure_EdgePatternNewTool_Probe[] CoarseProbes { get; set; }
        public VPPoint[] CoarseDisplayPoints { get; set; }
        /// <summary>
        /// The field and index arrays are stored flat, and their row and column counts are kept in
        /// the separate Rows and Cols properties; neither Serialize nor Deserialize checks that
        /// rows times cols equals the array length.
        /// </summary>
        public int[] FineFieldArrayLow { get; set; }
        public int[] FineFieldArrayHigh { get; set; }
        public int[] FineDipoleIndicesLow { get; set; }
        public int[] FineDipoleIndicesHigh { get; set; }
        public DalreNo_Structure_EdgePatternNewTool_Dipole[] FineDipolesLow { get; set; }
        public DalreNo_Structure_EdgePatternNewTool_Dipole[] FineDipolesHigh { get; set; }
        public VPPoint[] FineDisplayPoints { get; set; }
        public double CoarseGranularity { get; set; }
        public double CoarseCenterX { get; set; }
        public double CoarseCenterY { get; set; }
        public int FineFieldArrayLowRows { get; set; }
        public int FineFieldArrayLowCols { get; set; }
        public int FineFieldArrayHighRows { get; set; }
        public int FineFieldArrayHighCols { get; set; }
        public int FineDipoleIndicesLowRows { get; set; }
        public int FineDipoleIndicesLowCols { get; set; }
        public int FineDipoleIndicesHighRows { get; set; }
        public int FineDipoleIndicesHighCols { get; set; }
        public double FineLeftTopX { get; set; }
        public double FineLeftTopY { get; set; }
        public double FineRatio { get; set; }
        public double FineOffsetXLow2High { get; set; }
        public double FineOffsetYLow2High { get; set; }
        /// <summary>
        /// The auto flag, the fixed threshold and the Low and High values are all stored and
        /// restored together, whatever the flag's value.
        /// </summary>
        public bool AutoEdgeThreshold { get; set; }
        public int EdgeThreshold { get; set; }
        public double AutoEdgeThresholdLow { get; set; }
        public double AutoEdgeThresholdHigh { get; set; }
        /// <summary>
        /// Region is a public field, not a property, so Deserialize can assign its nested parameter
        /// members in place; those assignments would not compile through a property if the region
        /// type is a struct.
        /// </summary>
        public DalreNo_Structure_RegionTypeAndParam Region;

        /// <summary>
        /// Builds the whole model as one element named EdgePatternModel. Child elements are added
        /// in a fixed order, but Deserialize looks each one up by name, so the order is not
        /// required for reading.
        /// </summary>
        public XElement Serialize()
        {
            XElement xml = new XElement(SegEdgePatternModel);
            
            XElement element1 = new XElement(SegCoarseProbes);
            xml.Add(element1);
            
            // Each probe becomes one CoarseProbe element with six attributes, in array order,
            // which is the same order Deserialize rebuilds.
            foreach (var probe in CoarseProbes)
            {
                XElement e = new XElement(SegCoarseProbe);
                e.SetAttributeValue("X", probe.X);
                e.SetAttributeValue("Y", probe.Y);
                e.SetAttributeValue("Rad", probe.Rad);
                e.SetAttributeValue("Ux", probe.Ux);
                e.SetAttributeValue("Uy", probe.Uy);
                e.SetAttributeValue("Weight", probe.Weight);
                element1.Add(e);
            }
            xml.Add(element1);
            
            // Each display point writes itself through its own Serialize, and Deserialize reads
            // every child of this element back as a VPPoint, whatever its element name.
            XElement element2 = new XElement(SegCoarseDisplayPoints);
            xml.Add(element2);
            foreach (var point in CoarseDisplayPoints)
            {
                element2.Add(point.Serialize());
            }
            
            // The array becomes its text content, for example [3, -1, 7] gives "3,-1,7"; an empty
            // array gives an empty element, which Deserialize reads back as an empty array.
            XElement element3 = new XElement(SegFineFieldArrayLow, string.Join(",", FineFieldArrayLow));
            xml.Add(element3);

            XElement element4 = new XElement(SegFineFieldArrayHigh, string.Join(",", FineFieldArrayHigh));
            xml.Add(element4);

            XElement element5 = new XElement(SegFineDipoleIndicesLow, string.Join(",", FineDipoleIndicesLow));
            xml.Add(element5);

            XElement element6 = new XElement(SegFineDipoleIndicesHigh, string.Join(",", FineDipoleIndicesHigh));
            xml.Add(element6);
            
            // Low and High dipoles use the same eight attributes and differ only in their
            // container and item element names, which Deserialize matches exactly.
            XElement element7 = new XElement(SegFineDipolesLow);
            xml.Add(element7);
            foreach (var dipole in FineDipolesLow)
            {
                XElement e = new XElement(SegFineDipoleLow);
                e.SetAttributeValue("Px", dipole.Px);
                e.SetAttributeValue("Py", dipole.Py);
                e.SetAttributeValue("Dx", dipole.Dx);
                e.SetAttributeValue("Dy", dipole.Dy);
                e.SetAttributeValue("Rad", dipole.Rad);
                e.SetAttributeValue("IsCorner", dipole.IsCorner);
                e.SetAttributeValue("LeftNeighbor", dipole.LeftNeighbor);
                e.SetAttributeValue("RightNeighbor", dipole.RightNeighbor);
                element7.Add(e);
            }
            
            XElement element8 = new XElement(SegFineDipolesHigh);
            xml.Add(element8);
            foreach (var dipole in FineDipolesHigh)
            {
                XElement e = new XElement(SegFineDipoleHigh);
                e.SetAttributeValue("Px", dipole.Px);
                e.SetAttributeValue("Py", dipole.Py);
                e.SetAttributeValue("Dx", dipole.Dx);
                e.SetAttributeValue("Dy", dipole.Dy);
                e.SetAttributeValue("Rad", dipole.Rad);
                e.SetAttributeValue("IsCorner", dipole.IsCorner);
                e.SetAttributeValue("LeftNeighbor", dipole.LeftNeighbor);
                e.SetAttributeValue("RightNeighbor", dipole.RightNeighbor);
                element8.Add(e);
            }
            
            // Fine display points follow the same pattern as the coarse ones, each one written by
            // its own Serialize.
            XElement element9 = new XElement(SegFineDisplayPoints);
            xml.Add(element9);
            foreach (var point in FineDisplayPoints)
            {
                element9.Add(point.Serialize());
            }
            
            // These values become attributes of the root element, so each name can appear only
            // once; LINQ to XML converts numbers and booleans through XmlConvert, which keeps the
            // written text independent of the current culture.
            xml.SetAttributeValue(SegCoarseGranularity, CoarseGranularity);
            xml.SetAttributeValue(SegCoarseCenterX, CoarseCenterX);
            xml.SetAttributeValue(SegCoarseCenterY, CoarseCenterY);
            xml.SetAttributeValue(SegFineFieldArrayLowRows, FineFieldArrayLowRows);
            xml.SetAttributeValue(SegFineFieldArrayLowCols, FineFieldArrayLowCols);
            xml.SetAttributeValue(SegFineFieldArrayHighRows, FineFieldArrayHighRows);
            xml.SetAttributeValue(SegFineFieldArrayHighCols, FineFieldArrayHighCols);
            xml.SetAttributeValue(SegFineDipoleIndicesLowRows, FineDipoleIndicesLowRows);
            xml.SetAttributeValue(SegFineDipoleIndicesLowCols, FineDipoleIndicesLowCols);
            xml.SetAttributeValue(SegFineDipoleIndicesHighRows, FineDipoleIndicesHighRows);
            xml.SetAttributeValue(SegFineDipoleIndicesHighCols, FineDipoleIndicesHighCols);
            xml.SetAttributeValue(SegFineLeftTopX, FineLeftTopX);
            xml.SetAttributeValue(SegFineLeftTopY, FineLeftTopY);
            xml.SetAttributeValue(SegFineRatio, FineRatio);
            xml.SetAttributeValue(SegFineOffsetXLow2High, FineOffsetXLow2High);
            xml.SetAttributeValue(SegFineOffsetYLow2High, FineOffsetYLow2High);
            // The flag is written as "true" or "false" and is read back by the same attribute
            // name.
            xml.SetAttributeValue(SegAutoEdgeThreshold, AutoEdgeThreshold);
            xml.SetAttributeValue(SegEdgeThreshold, EdgeThreshold);
            xml.SetAttributeValue(SegAutoEdgeThresholdLow, AutoEdgeThresholdLow);
            xml.SetAttributeValue(SegAutoEdgeThresholdHigh, AutoEdgeThresholdHigh);
            
            // Region 节点
            XElement regionNode = new XElement(SegRegion);
            // The region is written as a child element whose attributes are Type and IsAdded, plus
            // one parameter child chosen by the type.
            xml.Add(regionNode);
            regionNode.SetAttributeValue("Type", Region.Type);
            regionNode.SetAttributeValue("IsAdded", Region.IsAdded);
            // Only Rectangle, RotRectangle and Circle get a parameter child; for any other type,
            // Invalid included, the element holds only Type and IsAdded.
            if (Region.Type == DalreNo_Enum_RegionType.Rectangle)
            {
                XElement rect = new XElement("RectangleParam");
                regionNode.Add(rect);
                rect.SetAttributeValue("CenterX", Region.RectangleParam.CenterX);
                rect.SetAttributeValue("CenterY", Region.RectangleParam.CenterY);
                rect.SetAttributeValue("Width", Region.RectangleParam.Width);
                rect.SetAttributeValue("Height", Region.RectangleParam.Height);
            }
            else if (Region.Type == DalreNo_Enum_RegionType.RotRectangle)
            {
                XElement rect = new XElement("RotRectangleParam");
                regionNode.Add(rect);
                rect.SetAttributeValue("CenterX", Region.RotRectangleParam.CenterX);
                rect.SetAttributeValue("CenterY", Region.RotRectangleParam.CenterY);
                rect.SetAttributeValue("Width", Region.RotRectangleParam.Width);
                rect.SetAttributeValue("Height", Region.RotRectangleParam.Height);
                rect.SetAttributeValue("Angle", Region.RotRectangleParam.Angle);
                // The field is named skewAngle but the attribute is SkewAngle; Deserialize reads
                // the capitalised attribute name, so both sides must change together.
                rect.SetAttributeValue("SkewAngle", Region.RotRectangleParam.skewAngle);
            }


            else if (Region.Type == DalreNo_Enum_RegionType.Circle)
            {
                XElement circle = new XElement("CircleParam");
                regionNode.Add(circle);
                circle.SetAttributeValue("CenterX", Region.CircleParam.CenterX);
                circle.SetAttributeValue("CenterY", Region.CircleParam.CenterY);
                circle.SetAttributeValue("Radius", Region.CircleParam.Radius);
            }

            // The returned element is newly built on every call and holds no link back to this
            // instance.
            return xml;
        }


        /// <summary>
        /// Fills this instance from an element produced by Serialize. Each child section is read
        /// only if its element exists, so a missing section leaves the current value of that
        /// property unchanged, and reading into a reused instance can mix old and new data. The
        /// root attributes, by contrast, are assigned every time.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            XElement coarseProbesNode = xml.Element(SegCoarseProbes);
            if (coarseProbesNode != null)
            {
                // The array is created before the loop and filled in document order, with count
                // advancing once per probe read.
                CoarseProbes = new DalreNo_Structure_EdgePatternNewTool_Probe[coarseProbesNode.Elements().Count()];
                int count = 0;
                foreach (var item in coarseProbesNode.Elements(SegCoarseProbe))
                {
                    DalreNo_Structure_EdgePatternNewTool_Probe probe = new DalreNo_Structure_EdgePatternNewTool_Probe();
                    // Each attribute is read with a float default, which matches the numeric type
                    // Serialize wrote.
                    probe.X = XmlHelper.GetAttributeValue(item, "X", 0f);
                    probe.Y = XmlHelper.GetAttributeValue(item, "Y", 0f);
                    probe.Rad = XmlHelper.GetAttributeValue(item, "Rad", 0f);
                    probe.Ux = XmlHelper.GetAttributeValue(item, "Ux", 0f);
                    probe.Uy = XmlHelper.GetAttributeValue(item, "Uy", 0f);
                    probe.Weight = XmlHelper.GetAttributeValue(item, "Weight", 0f);
                    CoarseProbes[count++] = probe;
                }
            }

            XElement coarseDisplayPointsNode = xml.Element(SegCoarseDisplayPoints);
            if (coarseDisplayPointsNode != null)
            {
                int count = 0;
                // The child sequence is counted to size the array and then enumerated again to
                // fill it, so each point lands in document order.
                var items = coarseDisplayPointsNode.Elements();
                CoarseDisplayPoints = new VPPoint[items.Count()];
                foreach (var item in items)
                {
                    VPPoint us = new VPPoint();
                    us.Deserialize(item);
                    CoarseDisplayPoints[count++] = us;
                }
            }

            // The text is split on commas with empty entries dropped, so "3,,7" gives [3, 7] and
            // an empty element gives an empty array. A token that is not an integer makes
            // int.Parse throw, which stops the method after the earlier properties have already
            // been replaced.
            XElement fineFieldArrayNode = xml.Element(SegFineFieldArrayLow);
            if (fineFieldArrayNode != null)
                FineFieldArrayLow = fineFieldArrayNode.Value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();

            // The same split-and-parse rule applies to the High field array and to both index
            // arrays below.
            XElement fineFieldArrayHighNode = xml.Element(SegFineFieldArrayHigh);
            if (fineFieldArrayHighNode != null)
                FineFieldArrayHigh = fineFieldArrayHighNode.Value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();

            XElement fineDipoleIndicesNode = xml.Element(SegFineDipoleIndicesLow);
            if (fineDipoleIndicesNode != null)
                FineDipoleIndicesLow = fineDipoleIndicesNode.Value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();

            XElement fineDipoleIndicesHighNode = xml.Element(SegFineDipoleIndicesHigh);
            if (fineDipoleIndicesHighNode != null)
                FineDipoleIndicesHigh = fineDipoleIndicesHighNode.Value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();

            // Low dipoles are rebuilt from the eight attributes that Serialize writes, with zero,
            // false and zero used as defaults for the numeric, corner and neighbour values.
            XElement fineDipolesNode = xml.Element(SegFineDipolesLow);
            if (fineDipolesNode != null)
            {
                FineDipolesLow = new DalreNo_Structure_EdgePatternNewTool_Dipole[fineDipolesNode.Elements().Count()];
                int count = 0;
                foreach (var item in fineDipolesNode.Elements(SegFineDipoleLow))
                {
                    DalreNo_Structure_EdgePatternNewTool_Dipole dipole = new DalreNo_Structure_EdgePatternNewTool_Dipole();
                    dipole.Px = XmlHelper.GetAttributeValue(item, "Px", 0f);
                    dipole.Py = XmlHelper.GetAttributeValue(item, "Py", 0f);
                    dipole.Dx = XmlHelper.GetAttributeValue(item, "Dx", 0f);
                    dipole.Dy = XmlHelper.GetAttributeValue(item, "Dy", 0f);
                    dipole.Rad = XmlHelper.GetAttributeValue(item, "Rad", 0f);
                    dipole.IsCorner = XmlHelper.GetAttributeValue(item, "IsCorner", false);
                    // The neighbour values are read with an int default.
                    dipole.LeftNeighbor = XmlHelper.GetAttributeValue(item, "LeftNeighbor", 0);
                    dipole.RightNeighbor = XmlHelper.GetAttributeValue(item, "RightNeighbor", 0);
                    FineDipolesLow[count++] = dipole;
                }
            }

            // High dipoles are read exactly like the Low ones, but from their own container and
            // item names.
            XElement fineDipolesHighNode = xml.Element(SegFineDipolesHigh);
            if (fineDipolesHighNode != null)
            {
                FineDipolesHigh = new DalreNo_Structure_EdgePatternNewTool_Dipole[fineDipolesHighNode.Elements().Count()];
                int count = 0;
                foreach (var item in fineDipolesHighNode.Elements(SegFineDipoleHigh))
                {
                    DalreNo_Structure_EdgePatternNewTool_Dipole dipole = new DalreNo_Structure_EdgePatternNewTool_Dipole();
                    dipole.Px = XmlHelper.GetAttributeValue(item, "Px", 0f);
                    dipole.Py = XmlHelper.GetAttributeValue(item, "Py", 0f);
                    dipole.Dx = XmlHelper.GetAttributeValue(item, "Dx", 0f);
                    dipole.Dy = XmlHelper.GetAttributeValue(item, "Dy", 0f);
                    dipole.Rad = XmlHelper.GetAttributeValue(item, "Rad", 0f);
                    dipole.IsCorner = XmlHelper.GetAttributeValue(item, "IsCorner", false);
                    dipole.LeftNeighbor = XmlHelper.GetAttributeValue(item, "LeftNeighbor", 0);
                    dipole.RightNeighbor = XmlHelper.GetAttributeValue(item, "RightNeighbor", 0);
                    FineDipolesHigh[count++] = dipole;
                }
            }

            // Fine display points are rebuilt the same way as the coarse ones.
            XElement fineDisplayPointsNode = xml.Element(SegFineDisplayPoints);
            if (fineDisplayPointsNode != null)
            {
                int count = 0;
                var items = fineDisplayPointsNode.Elements();
                FineDisplayPoints = new VPPoint[items.Count()];
                foreach (var item in items)
                {
                    VPPoint us = new VPPoint();
                    us.Deserialize(item);
                    FineDisplayPoints[count++] = us;
                }
            }
            // Scalar attributes are read unconditionally; the typed default given with each call
            // matches the property's type, for example 0.0 for doubles, 0 for ints and false for
            // the flag.
            CoarseGranularity = XmlHelper.GetAttributeValue(xml, SegCoarseGranularity, 0.0);
            CoarseCenterX = XmlHelper.GetAttributeValue(xml, SegCoarseCenterX, 0.0);
            CoarseCenterY = XmlHelper.GetAttributeValue(xml, SegCoarseCenterY, 0.0);
            FineFieldArrayLowRows = XmlHelper.GetAttributeValue(xml, SegFineFieldArrayLowRows, 0);
            FineFieldArrayLowCols = XmlHelper.GetAttributeValue(xml, SegFineFieldArrayLowCols, 0);
            FineFieldArrayHighRows = XmlHelper.GetAttributeValue(xml, SegFineFieldArrayHighRows, 0);
            FineFieldArrayHighCols = XmlHelper.GetAttributeValue(xml, SegFineFieldArrayHighCols, 0);
            FineDipoleIndicesLowRows = XmlHelper.GetAttributeValue(xml, SegFineDipoleIndicesLowRows, 0);
            FineDipoleIndicesLowCols = XmlHelper.GetAttributeValue(xml, SegFineDipoleIndicesLowCols, 0);
            FineDipoleIndicesHighRows = XmlHelper.GetAttributeValue(xml, SegFineDipoleIndicesHighRows, 0);
            FineDipoleIndicesHighCols = XmlHelper.GetAttributeValue(xml, SegFineDipoleIndicesHighCols, 0);
            FineLeftTopX = XmlHelper.GetAttributeValue(xml, SegFineLeftTopX, 0.0);
            FineLeftTopY = XmlHelper.GetAttributeValue(xml, SegFineLeftTopY, 0.0);
            FineRatio = XmlHelper.GetAttributeValue(xml, SegFineRatio, 0.0);
            FineOffsetXLow2High = XmlHelper.GetAttributeValue(xml, SegFineOffsetXLow2High, 0.0);
            FineOffsetYLow2High = XmlHelper.GetAttributeValue(xml, SegFineOffsetYLow2High, 0.0);
            AutoEdgeThreshold = XmlHelper.GetAttributeValue(xml, SegAutoEdgeThreshold, false);
            EdgeThreshold = XmlHelper.GetAttributeValue(xml, SegEdgeThreshold, 0);
            AutoEdgeThresholdLow = XmlHelper.GetAttributeValue(xml, SegAutoEdgeThresholdLow, 0.0);
            AutoEdgeThresholdHigh = XmlHelper.GetAttributeValue(xml, SegAutoEdgeThresholdHigh, 0.0);


            // The region is read only when its element exists; otherwise the current Region value
            // is kept.
            XElement regionNode = xml.Element(SegRegion);
            if (regionNode != null)
            {
                // Region is reset to a new value first, so parameters left over from an earlier
                // region do not survive once the type changes.
                Region = new DalreNo_Structure_RegionTypeAndParam();
                // Invalid is the default passed for a missing Type, and no parameter child is read
                // in that case.
                Region.Type = XmlHelper.GetAttributeValue(regionNode, "Type", DalreNo_Enum_RegionType.Invalid);
                // IsAdded is read with a byte default, which matches the type it is assigned to.
                Region.IsAdded = XmlHelper.GetAttributeValue(regionNode, "IsAdded", (byte)0);
                // The parameter child that is read is chosen by the Type just read, mirroring the
                // three cases in Serialize; any other type leaves the parameters at their reset
                // values.
                if (Region.Type == DalreNo_Enum_RegionType.Rectangle)
                {
                    XElement rect = regionNode.Element("RectangleParam");
                    Region.RectangleParam.CenterX = XmlHelper.GetAttributeValue(rect, "CenterX", 0f);
                    Region.RectangleParam.CenterY = XmlHelper.GetAttributeValue(rect, "CenterY", 0f);
                    Region.RectangleParam.Width = XmlHelper.GetAttributeValue(rect, "Width", 0f);
                    Region.RectangleParam.Height = XmlHelper.GetAttributeValue(rect, "Height", 0f);
                }
                else if (Region.Type == DalreNo_Enum_RegionType.RotRectangle)
                {
                    XElement rect = regionNode.Element("RotRectangleParam");
                    Region.RotRectangleParam.CenterX = XmlHelper.GetAttributeValue(rect, "CenterX", 0f);
                    Region.RotRectangleParam.CenterY = XmlHelper.GetAttributeValue(rect, "CenterY", 0f);
                    Region.RotRectangleParam.Width = XmlHelper.GetAttributeValue(rect, "Width", 0f);
                    Region.RotRectangleParam.Height = XmlHelper.GetAttributeValue(rect, "Height", 0f);
                    Region.RotRectangleParam.Angle = XmlHelper.GetAttributeValue(rect, "Angle", 0f);
                    Region.RotRectangleParam.skewAngle = XmlHelper.GetAttributeValue(rect, "SkewAngle", 0f);

                }
                else if (Region.Type == DalreNo_Enum_RegionType.Circle)
                {
                    XElement circle = regionNode.Element("CircleParam");
                    Region.CircleParam.CenterX = XmlHelper.GetAttributeValue(circle, "CenterX", 0f);
                    Region.CircleParam.CenterY = XmlHelper.GetAttributeValue(circle, "CenterY", 0f);
                    Region.CircleParam.Radius = XmlHelper.GetAttributeValue(circle, "Radius", 0f);
                }
            }
            
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public EdgePatternModel Clone()
        {
            // Builds a new model and copies each member into it. Array properties that are null
            // stay null in the copy; this differs from Serialize, which needs every array to be
            // set.
            var model = new EdgePatternModel();

            // 1. 粗定位探针 (CoarseProbes)
            if (CoarseProbes != null)
            {
                // Each probe is rebuilt from the same six members that Serialize writes, so the
                // copy carries exactly what a save and load would.
                model.CoarseProbes = new DalreNo_Structure_EdgePatternNewTool_Probe[CoarseProbes.Length];
                for (int i = 0; i < CoarseProbes.Length; i++)
                {
                    model.CoarseProbes[i] = new DalreNo_Structure_EdgePatternNewTool_Probe
                    {
                        X = CoarseProbes[i].X,
                        Y = CoarseProbes[i].Y,
                        Rad = CoarseProbes[i].Rad,
                        Ux = CoarseProbes[i].Ux,
                        Uy = CoarseProbes[i].Uy,
                        Weight = CoarseProbes[i].Weight
                    };
                }
            }

            // 2. 粗定位显示点 (CoarseDisplayPoints)
            if (CoarseDisplayPoints != null)
            {
                model.CoarseDisplayPoints = new VPPoint[CoarseDisplayPoints.Length];
                for (int i = 0; i < CoarseDisplayPoints.Length; i++)
                {
                    // Each point is copied through its own Clone and the result is cast back, so
                    // the two models do not share point instances.
                    model.CoarseDisplayPoints[i] = (VPPoint)CoarseDisplayPoints[i].Clone();
                }
            }

            // 3. 精定位场强数组 (Field Arrays)
            model.FineFieldArrayLow = FineFieldArrayLow != null ? (int[])FineFieldArrayLow.Clone() : null;
            // Array.Clone on an int array gives a separate array of the same values, so a later
            // change to one model's array does not reach the other.
            model.FineFieldArrayHigh = FineFieldArrayHigh != null ? (int[])FineFieldArrayHigh.Clone() : null;

            // 4. 精定位偶极子索引数组 (Dipole Indices)
            model.FineDipoleIndicesLow = FineDipoleIndicesLow != null ? (int[])FineDipoleIndicesLow.Clone() : null;
            // The index arrays are copied the same way, and null is kept as null.
            model.FineDipoleIndicesHigh = FineDipoleIndicesHigh != null ? (int[])FineDipoleIndicesHigh.Clone() : null;

            // 5. 精定位偶极子对象 (Dipoles)
            if (FineDipolesLow != null)
            {
                // The copy gets a new array of the same length, so replacing an element in one
                // model's array does not affect the other.
                model.FineDipolesLow = new DalreNo_Structure_EdgePatternNewTool_Dipole[FineDipolesLow.Length];
                for (int i = 0; i < FineDipolesLow.Length; i++)
                {
                    model.FineDipolesLow[i] = FineDipolesLow[i]; // 结构体默认按值复制
                }
            }
            if (FineDipolesHigh != null)
            {
                model.FineDipolesHigh = new DalreNo_Structure_EdgePatternNewTool_Dipole[FineDipolesHigh.Length];
                for (int i = 0; i < FineDipolesHigh.Length; i++)
                {
                    // The High dipoles are copied entry by entry into their own new array, in the
                    // same way as the Low ones.
                    model.FineDipolesHigh[i] = FineDipolesHigh[i];
                }
            }

            // 6. 精定位显示点 (FineDisplayPoints)
            if (FineDisplayPoints != null)
            {
                model.FineDisplayPoints = new VPPoint[FineDisplayPoints.Length];
                for (int i = 0; i < FineDisplayPoints.Length; i++)
                {
                    // Fine points are cloned one by one, as the coarse ones are.
                    model.FineDisplayPoints[i] = (VPPoint)FineDisplayPoints[i].Clone();
                }
            }

            // 7. 基础数值类型 (直接赋值)
            model.CoarseGranularity = CoarseGranularity;
            // The coarse scalars are copied by plain assignment.
            model.CoarseCenterX = CoarseCenterX;
            model.CoarseCenterY = CoarseCenterY;

            // The dimension values are copied unchanged, so they keep describing the copied arrays
            // only as well as they described the originals.
            model.FineFieldArrayLowRows = FineFieldArrayLowRows;
            model.FineFieldArrayLowCols = FineFieldArrayLowCols;
            model.FineFieldArrayHighRows = FineFieldArrayHighRows;
            model.FineFieldArrayHighCols = FineFieldArrayHighCols;

            // The index-array dimensions are copied the same way.
            model.FineDipoleIndicesLowRows = FineDipoleIndicesLowRows;
            model.FineDipoleIndicesLowCols = FineDipoleIndicesLowCols;
            model.FineDipoleIndicesHighRows = FineDipoleIndicesHighRows;
            model.FineDipoleIndicesHighCols = FineDipoleIndicesHighCols;

            // The fine placement, ratio and Low-to-High offset values are copied by plain
            // assignment.
            model.FineLeftTopX = FineLeftTopX;
            model.FineLeftTopY = FineLeftTopY;
            model.FineRatio = FineRatio;
            model.FineOffsetXLow2High = FineOffsetXLow2High;
            model.FineOffsetYLow2High = FineOffsetYLow2High;

            // The threshold settings are copied as a group, with the auto flag next to the values
            // it is stored with.
            model.AutoEdgeThreshold = AutoEdgeThreshold;
            model.EdgeThreshold = EdgeThreshold;
            model.AutoEdgeThresholdLow = AutoEdgeThresholdLow;
            model.AutoEdgeThresholdHigh = AutoEdgeThresholdHigh;

            // 8. 结构体字段 (结构体默认按值复制)
            model.Region = Region;

            // The returned model is independent of this one for every array member whose entries
            // are copied or cloned above.
            return model;
        }
    }
}

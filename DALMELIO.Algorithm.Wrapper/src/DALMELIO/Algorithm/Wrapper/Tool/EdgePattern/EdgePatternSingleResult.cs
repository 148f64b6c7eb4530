/*
 * Describes one found match. The X, Y and Rotation come from the VPCoordinate base, alongside an
 * index, a scale, a score, an optional outline geometry and an optional list of contour points.
 * Writing puts the base content first, then Index, Scale and Score as child elements. It writes
 * the outline and the points only when they are set, with each point as a Point element carrying X
 * and Y attributes. Reading mirrors that layout. It builds the point array at the count of Point
 * elements and fills it in order.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.EdgePattern {
    public class EdgePatternSingleResult : VPCoordinate {
        public int Index { get; set; }
        public double Scale { get; set; }
        public double Score { get; set; }
        public VPGeometry OuterContour { get; set; }
        public UnmanagedArray<DPoint> Contours { get; set; }

        public const string SegIndex = nameof(Index);
        public const string SegScale = nameof(Scale);
        public const string SegScore = nameof(Score);
        public const string SegOuterContour = nameof(OuterContour);
        public const string SegContours = nameof(Contours);
        public const string SegPoint = "Point";

        protected override void DoSerialize(ref XElement xml) {
            base.DoSerialize(ref xml);
            xml.Add(new XElement(SegIndex, Index));
            xml.Add(new XElement(SegScale, Scale));
            xml.Add(new XElement(SegScore, Score));
            if (OuterContour != null) {
                xml.Add(new XElement(SegOuterContour, OuterContour.Serialize()));
            }

            // Contours may be null here; Search only sets it when the engine returned display
            // points.
            if (Contours != null) {
                // One Point element per entry keeps the array order, which the reader relies on
                // when it refills by position.
                var xContours = new XElement(SegContours);
                for (int i = 0; i < Contours.Length; i++) {
                    xContours.Add(new XElement(SegPoint,
                        new XAttribute("X", Contours[i].X),
                        new XAttribute("Y", Contours[i].Y)));
                }
                xml.Add(xContours);
            }
        }

        protected override void DoDeserialize(XElement xml) {
            base.DoDeserialize(xml);
            // Each of these explicit XElement casts throws if its element is missing, so a result
            // without Index, Scale or Score cannot be read.
            Index = (int)xml.Element(SegIndex);
            Scale = (double)xml.Element(SegScale);
            Score = (double)xml.Element(SegScore);

            var xOuterContour = xml.Element(SegOuterContour);
            if (xOuterContour != null) {
                // The geometry is taken from the child element named VPGeometry inside the
                // OuterContour wrapper. Without an OuterContour element, the property keeps its
                // current value.
                OuterContour = VPGeometry.CreateInstance(xOuterContour.Element("VPGeometry"));
            }
            var xContours = xml.Element(SegContours);
            if (xContours != null) {
                var point = xContours.Elements(SegPoint);
                // The array is sized from the count of Point elements first, then filled by a
                // running index. For example, three Point elements give a length of 3 with slots
                // 0, 1 and 2.
                Contours = new UnmanagedArray<DPoint>(point.Count());
                int i = 0;
                foreach (var xp in point) {
                    // A Point element missing either attribute makes the double cast throw.
                    Contours[i] = new DPoint((double)xp.Attribute("X"), (double)xp.Attribute("Y"));
                    i++;
                }
            }
        }

        /// <summary>
        /// The labels are looked up through Translate, and the numbers are shown with three
        /// decimals. Rotation is shown under the angle label.
        /// </summary>
        public override string ToString() {
            return $"{"Atom.PMAlign.Index".Translate()}={Index}, {"Atom.PMAlign.X".Translate()}={X:F3}, {"Atom.PMAlign.Y".Translate()}={Y:F3}," +
                $" {"Atom.PMAlign.Angle".Translate()}={Rotation:F3}, {"Atom.PMAlign.Scale".Translate()}={Scale:F3}, {"Atom.PMAlign.Score".Translate()}={Score:F3}";
        }
    }
}

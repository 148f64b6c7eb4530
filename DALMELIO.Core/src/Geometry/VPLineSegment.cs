/*
 * Models a straight segment between a start and an end point, with a flag for drawing an arrow.
 * Serialization, cloning and Transform carry ShowArrow along with the four coordinates, and
 * Transform maps each end point into a copy. ToLine, GetLength and GetBoundingBox derive a
 * direction line, the Euclidean length and an axis-aligned box from the same four values.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
	public class VPLineSegment : VPGeometry
	{
		public VPLineSegment() 
		{ 
			StartX = 0; 
			StartY = 0;
			EndX = 0;
			EndY = 0;
		}

		public VPLineSegment(double startX, double startY, double endX, double endY)
		{
			StartX = startX;
			StartY = startY;
			EndX = endX;
			EndY = endY;
		}

		public const string SegStartX = "StartX";
		public const string SegStartY = "StartY";
		public const string SegEndX = "EndX";
		public const string SegEndY = "EndY";		
		public const string SegShowArrow = "ShowArrow";

		public double StartX { get; set; }

		public double StartY { get; set; }

		public double EndX { get; set; }

		public double EndY { get; set; }

		/// <summary>
		/// Midpoints are computed on each read, so they follow changes to the end points and are
		/// never serialized.
		/// </summary>
		public double MidX { get { return (StartX + EndX) / 2.0; } }
		public double MidY { get { return (StartY + EndY) / 2.0; } }

		public bool ShowArrow { get; set; }

		public override string ToString()
		{
			return string.Format("({0:F3},{1:F3}),({2:F3},{3:F3})", StartX, StartY, EndX, EndY);
		}

		protected override void DoSerialize(ref XElement xml)
		{
			xml.SetAttributeValue(SegStartX, StartX);
			xml.SetAttributeValue(SegStartY, StartY);
			xml.SetAttributeValue(SegEndX, EndX);
			xml.SetAttributeValue(SegEndY, EndY);
			xml.SetAttributeValue(SegShowArrow, ShowArrow);
		}

		protected override void DoDeserialize(XElement xml)
		{
			this.StartX = XmlHelper.GetAttributeValue(xml, SegStartX, 0.0);
			this.StartY = XmlHelper.GetAttributeValue(xml, SegStartY, 0.0);
			this.EndX = XmlHelper.GetAttributeValue(xml, SegEndX, 0.0);
			this.EndY = XmlHelper.GetAttributeValue(xml, SegEndY, 0.0);
			// ShowArrow is read with false passed as the default, so a freshly built segment and
			// one loaded without the attribute agree.
			this.ShowArrow = XmlHelper.GetAttributeValue(xml, SegShowArrow, false);
		}

		protected override VPGeometry DoClone()
		{
			return new VPLineSegment(this.StartX, this.StartY, this.EndX, this.EndY) { ShowArrow = this.ShowArrow };
		}

		public VPLineSegment Transform(VPTransform transform)
		{
			double startX0, startY0;
			// Both ends are mapped as points, so the segment stays straight and the copy keeps
			// ShowArrow and the display properties.
			transform.Transform(this.StartX, this.StartY, out startX0, out startY0);
			double endX0, endY0;
			transform.Transform(this.EndX, this.EndY, out endX0, out endY0);

			var cloned = this.Clone() as VPLineSegment;
			cloned.StartX = startX0;
			cloned.StartY = startY0;
			cloned.EndX = endX0;
			cloned.EndY = endY0;
			return cloned;
		}

		public override VPGeometry TransformAffine(VPTransform transform)
		{
			return this.Transform(transform);
		}

		public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
		{
			double startX0, startY0;
			// The segment spans the rectangle's vertical middle from left edge to right edge: rect
			// (10, 20, 100, 40) gives start (10, 40) and end (110, 40) before mapping.
			transformFormPixel.Transform(rect.X, rect.Y + rect.Height / 2, out startX0, out startY0);
			double endX0, endY0;
			transformFormPixel.Transform(rect.X + rect.Width, rect.Y + rect.Height / 2, out endX0, out endY0);
			this.StartX = startX0;
			this.StartY = startY0;
			this.EndX = endX0;
			this.EndY = endY0;
		}

		public VPLine ToLine()
		{
			// The line keeps the start point and takes its angle from the start-to-end vector;
			// swapping the ends gives the opposite vector.
			return new VPLine(this.StartX, this.StartY, new VPVector(this.EndX - this.StartX, this.EndY - this.StartY).Rotation);
		}

		public double GetLength()
		{
			// Euclidean distance between the ends: (0, 0) to (3, 4) gives 5.
			return Math.Sqrt(Math.Pow((this.EndX - this.StartX), 2) + (Math.Pow(this.EndY - this.StartY, 2)));
		}

		public override VPRect GetBoundingBox()
		{
			// Min and Abs make the box independent of point order: start (5, 2) and end (1, 6)
			// give corner (1, 2) with width 4 and height 4, and a horizontal segment gives height
			// 0.
			return new VPRect(Math.Min(this.StartX, this.EndX), Math.Min(this.StartY, this.EndY), Math.Abs(this.EndX - this.StartX), Math.Abs(this.EndY - this.StartY));
		}

		public override bool CheckIsValid()
		{
			// ShowArrow is not checked; only a NaN coordinate makes the segment invalid.
			return !double.IsNaN(this.StartX) && !double.IsNaN(this.StartY) && !double.IsNaN(this.EndX) && !double.IsNaN(this.EndY);
		}
	}
}

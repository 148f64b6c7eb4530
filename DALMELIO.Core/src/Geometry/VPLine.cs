/*
 * Stores a line as one point (X, Y) and a direction angle Rotation, with no end points or length.
 * Transform maps the point and the direction separately into a copy, and FitToRect places the line
 * through a rectangle's centre.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
	public class VPLine : VPGeometry
	{
		public VPLine() 
		{ 
			X = 0; 
			Y = 0;
			Rotation = 0;
		}

		public VPLine(double x, double y, double rotation)
		{
			X = x;
			Y = y;
			Rotation = rotation;
		}

		public const string SegX = "X";
		public const string SegY = "Y";
		public const string SegRotation = "Rotation";

		public double X { get; set; }

		public double Y { get; set; }

		public double Rotation { get; set; }

		public override string ToString()
		{
			return string.Format("({0:F3},{1:F3}),{2:F3}", this.X, this.Y, this.Rotation);
		}

		protected override void DoSerialize(ref XElement xml)
		{
			// These literals match SegX and SegY, so renaming the constants alone does not change
			// the stored attribute names.
			xml.SetAttributeValue("X", X);
			xml.SetAttributeValue("Y", Y);
			xml.SetAttributeValue(SegRotation, Rotation);
		}

		protected override void DoDeserialize(XElement xml)
		{
			this.X = XmlHelper.GetAttributeValue(xml, "X", 0.0);
			this.Y = XmlHelper.GetAttributeValue(xml, "Y", 0.0);
			this.Rotation = XmlHelper.GetAttributeValue(xml, SegRotation, 0.0);
		}

		protected override VPGeometry DoClone()
		{
			return new VPLine(this.X, this.Y, this.Rotation);
		}

		public VPLine Transform(VPTransform transform)
		{
			double x0, y0;
			transform.Transform(this.X, this.Y, out x0, out y0);
			// The direction is built as the x unit vector (1, 0) rotated by Rotation, then mapped
			// by the caller's transform to get the new angle.
			VPTransform transform1 = VPTransform.Identity;
			transform1.Rotate(this.Rotation);

			var cloned = this.Clone() as VPLine;
			cloned.X = x0;
			cloned.Y = y0;
			cloned.Rotation = transform.Transform(transform1.Transform(new VPVector(1, 0))).Rotation;
			return cloned;
		}

		public override VPGeometry TransformAffine(VPTransform transform)
		{
			return this.Transform(transform);
		}

		public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
		{
			double centerX = rect.X + rect.Width / 2;
			double centerY = rect.Y + rect.Height / 2;
			double x0, y0;
			transformFormPixel.Transform(centerX, centerY, out x0, out y0);
			this.X = x0;
			this.Y = y0;
			// Rotation follows the mapped x axis, so the line runs along the rectangle's
			// horizontal direction after mapping.
			this.Rotation = transformFormPixel.Transform(new VPVector(1, 0)).Rotation;
		}

		public override VPRect GetBoundingBox()
		{
			// A line has no extent here, so the box is a zero-size rectangle at its stored point.
			return new VPRect(this.X, this.Y, 0, 0);
		}

		public override bool CheckIsValid()
		{
			// Only NaN is rejected; infinite coordinates pass.
			return !double.IsNaN(this.X) && !double.IsNaN(this.Y) && !double.IsNaN(this.Rotation);
		}
	}
}

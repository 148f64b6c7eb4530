/*
 * Extends the ellipse with StartAngle and AngleSpan in degrees, both measured from the major axis,
 * so the arc starts at Rotation + StartAngle and runs AngleSpan further. Serialization, cloning
 * and validation chain to VPEllipse and then add the two angles. Transform reuses the ellipse
 * mapping for centre, axes and rotation before recomputing the angles in the mapped frame.
 * GetBoundingBox builds the box from the two end points plus whichever axis end points fall inside
 * the swept range.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
	public class VPEllipticalArc : VPEllipse
	{
		public VPEllipticalArc()
		{
			StartAngle = 0;
			AngleSpan = 0;
		}

		public VPEllipticalArc(double centerX, double centerY, double majorAxis, double minorAxis, double rotation, double startAngle, double angleSpan)
			:base(centerX, centerY, majorAxis, minorAxis, rotation)
		{
			StartAngle = startAngle;
			AngleSpan = angleSpan;
		}

		public const string SegStartAngle = "StartAngle";
		public const string SegAngleSpan = "AngleSpan";

		public double StartAngle { get; set; }

		public double AngleSpan { get; set; }

		public override string ToString()
		{
			return string.Format("({0:F3} , {1:F3} ), {2:F3} , {3:F3} , {4:F3}", this.CenterX, this.CenterY, this.MajorAxis, this.MinorAxis, this.Rotation);
		}

		protected override void DoSerialize(ref XElement xml)
		{
			// Base attributes are written first, so the element carries the ellipse values plus
			// StartAngle and AngleSpan.
			base.DoSerialize(ref xml);
			xml.SetAttributeValue(SegStartAngle, this.StartAngle);
			xml.SetAttributeValue(SegAngleSpan, this.AngleSpan);
		}

		protected override void DoDeserialize(XElement xml)
		{
			base.DoDeserialize(xml);
			this.StartAngle = XmlHelper.GetAttributeValue(xml, SegStartAngle, 0.0);
			this.AngleSpan = XmlHelper.GetAttributeValue(xml, SegAngleSpan, 0.0);
		}

		protected override VPGeometry DoClone()
		{
			return new VPEllipticalArc(this.CenterX, this.CenterY, this.MajorAxis, this.MinorAxis, this.Rotation, this.StartAngle, this.AngleSpan);
		}

		public VPEllipticalArc Transform(VPTransform transform)
		{
			// base.Transform already maps centre, axes and rotation on a copy; only those ellipse
			// values are taken from it.
			var arc = base.Transform(transform);
			// Start and mid directions are mapped on their own because a non-uniform transform
			// changes angles, so the old StartAngle and AngleSpan cannot simply be kept.
			var startVector = transform.Transform(new VPVector(this.Rotation + this.StartAngle));
			var midVector = transform.Transform(new VPVector(this.Rotation + this.StartAngle + this.AngleSpan / 2));

			var cloned = this.Clone() as VPEllipticalArc;
			cloned.CenterX = arc.CenterX;
			cloned.CenterY = arc.CenterY;
			cloned.MajorAxis = arc.MajorAxis;
			cloned.MinorAxis = arc.MinorAxis;
			cloned.Rotation = arc.Rotation;
			// The new start angle is measured from the mapped major-axis direction, matching how
			// Rotation + StartAngle defines the start.
			cloned.StartAngle = VPVector.AngleBetween(transform.Transform(new VPVector(this.Rotation)), startVector);
			// Splitting at the midpoint means each AngleBetween call sees only half the span: a
			// 270-degree arc is measured as two 135-degree pieces.
			cloned.AngleSpan = VPVector.AngleBetween(startVector, midVector) + VPVector.AngleBetween(midVector, transform.Transform(new VPVector(this.Rotation + this.StartAngle + this.AngleSpan)));
			return cloned;
		}

		public override VPGeometry TransformAffine(VPTransform transform)
		{
			return this.Transform(transform);
		}

		public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
		{
			base.FitToRect(rect, transformFormPixel);
			// After the ellipse is fitted, StartAngle takes the same value as the fitted Rotation
			// and the span is fixed at 180, so the result covers half the ellipse.
			this.StartAngle = transformFormPixel.Transform(new VPVector(1, 0)).Rotation;
			this.AngleSpan = 180;
		}

		public override VPRect GetBoundingBox()
		{
			double rotationRadians = this.Rotation * Math.PI / 180.0;
			double minAngle = this.StartAngle * Math.PI / 180.0;
			double maxAngle = (this.StartAngle + this.AngleSpan) * Math.PI / 180.0;
			double halfMajorAxis = this.MajorAxis / 2;
			double halfMinorAxis = this.MinorAxis / 2;

			// End points are placed in the ellipse's own frame, x along the major half axis and y
			// along the minor, and rotated afterwards.
			double x0 = CenterX + halfMajorAxis * Math.Cos(minAngle);
			double y0 = CenterY + halfMinorAxis * Math.Sin(minAngle);
			double x1 = CenterX + halfMajorAxis * Math.Cos(maxAngle);
			double y1 = CenterY + halfMinorAxis * Math.Sin(maxAngle);

			// Rotate each point around the center ellipse
			double x2 = CenterX + (x0 - CenterX) * Math.Cos(rotationRadians) - (y0 - CenterY) * Math.Sin(rotationRadians);
			double y2 = CenterY + (x0 - CenterX) * Math.Sin(rotationRadians) + (y0 - CenterY) * Math.Cos(rotationRadians);
			double x3 = CenterX + (x1 - CenterX) * Math.Cos(rotationRadians) - (y1 - CenterY) * Math.Sin(rotationRadians);
			double y3 = CenterY + (x1 - CenterX) * Math.Sin(rotationRadians) + (y1 - CenterY) * Math.Cos(rotationRadians);

			double minX = Math.Min(x2, x3);
			double maxX = Math.Max(x2, x3);
			double minY = Math.Min(y2, y3);
			double maxY = Math.Max(y2, y3);

			// The extreme points at 0, 90, 180 and 270 degrees are added only when they lie on the arc.
			double arcStart = Math.Min(this.StartAngle, this.StartAngle + this.AngleSpan);
			double arcSpan = Math.Abs(this.AngleSpan);
			double[] cardinalAngles = { 0, 90, 180, 270 };
			foreach (var cardinalAngle in cardinalAngles)
			{
				// The double modulo keeps the offset in [0, 360) even when the difference is
				// negative; with start 300 and span 100, angle 0 gives offset 60 and is kept,
				// while angle 90 gives 150 and is skipped.
				double offset = ((cardinalAngle - arcStart) % 360 + 360) % 360;
				// Spans of 360 or more keep all four points.
				if (arcSpan < 360 && offset > arcSpan)
					continue;
				double cardinalRadians = cardinalAngle * Math.PI / 180.0;
				double cardinalX = CenterX + halfMajorAxis * Math.Cos(cardinalRadians);
				double cardinalY = CenterY + halfMinorAxis * Math.Sin(cardinalRadians);

				// Rotate the cardinal point
				double rotatedCardinalX = CenterX + (cardinalX - CenterX) * Math.Cos(rotationRadians) - (cardinalY - CenterY) * Math.Sin(rotationRadians);
				double rotatedCardinalY = CenterY + (cardinalX - CenterX) * Math.Sin(rotationRadians) + (cardinalY - CenterY) * Math.Cos(rotationRadians);

				minX = Math.Min(minX, rotatedCardinalX);
				maxX = Math.Max(maxX, rotatedCardinalX);
				minY = Math.Min(minY, rotatedCardinalY);
				maxY = Math.Max(maxY, rotatedCardinalY);
			}

			return new VPRect(minX, minY, maxX - minX, maxY - minY);
		}

		public override bool CheckIsValid()
		{
			// Angle NaN checks run before the ellipse checks; infinite angles still pass.
			return !double.IsNaN(this.StartAngle) && !double.IsNaN(this.AngleSpan) && base.CheckIsValid() ;
		}
	}
}

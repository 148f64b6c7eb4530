/*
 * Represents a rotated ellipse by its centre, two axis lengths and a rotation in degrees, and fits
 * it into the VPGeometry pattern, where the base Serialize, Deserialize and Clone call the Do*
 * overrides here for the shape values. Transform maps a copy through a VPTransform and leaves this
 * instance unchanged, whereas FitToRect overwrites this instance from a rectangle. GetBoundingBox
 * treats MajorAxis and MinorAxis as full lengths and halves them. VPEllipticalArc derives from
 * this class and reuses its serialization, Transform and validity check.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
	public class VPEllipse : VPGeometry
	{
		public VPEllipse()
		{
			CenterX = 0;
			CenterY = 0;
			MajorAxis = 0;
			MinorAxis = 0;
			Rotation = 0;
		}

		public VPEllipse(double centerX, double centerY, double majorAxis, double minorAxis, double rotation)
		{
			CenterX = centerX;
			CenterY = centerY;
			MajorAxis = majorAxis;
			MinorAxis = minorAxis;
			Rotation = rotation;
		}

		/// <summary>
		/// These strings are the XML attribute names, so changing one means DoSerialize and
		/// DoDeserialize no longer agree with data written under the old name.
		/// </summary>
		public const string SegCenterX = "CenterX";
		public const string SegCenterY = "CenterY";
		public const string SegMajorAxis = "MajorAxis";
		public const string SegMinorAxis = "MinorAxis";
		public const string SegRotation = "Rotation";

		public double CenterX { get; set; }

		public double CenterY { get; set; }

		public double MajorAxis { get; set; }

		public double MinorAxis { get; set; }

		public double Rotation { get; set; }

		public override string ToString()
		{
			return string.Format("({0:F3},{1:F3}),{2:F3},{3:F3},{4:F3}", CenterX, CenterY, MajorAxis, MinorAxis, Rotation);
		}

		/// <summary>
		/// Writes only the five shape values; the base Serialize has already added ID, colours,
		/// space name, type name and assembly name before calling this.
		/// </summary>
		protected override void DoSerialize(ref XElement xml)
		{
			xml.SetAttributeValue(SegCenterX, CenterX);
			xml.SetAttributeValue(SegCenterY, CenterY);
			xml.SetAttributeValue(SegMajorAxis, MajorAxis);
			xml.SetAttributeValue(SegMinorAxis, MinorAxis);
			xml.SetAttributeValue(SegRotation, Rotation);
		}

		/// <summary>
		/// Each value is read with 0.0 passed to XmlHelper as the default, and subclasses call this
		/// before reading their own attributes.
		/// </summary>
		protected override void DoDeserialize(XElement xml)
		{
			CenterX = XmlHelper.GetAttributeValue(xml, SegCenterX, 0.0);
			CenterY = XmlHelper.GetAttributeValue(xml, SegCenterY, 0.0);
			MajorAxis = XmlHelper.GetAttributeValue(xml, SegMajorAxis, 0.0);
			MinorAxis = XmlHelper.GetAttributeValue(xml, SegMinorAxis, 0.0);
			Rotation = XmlHelper.GetAttributeValue(xml, SegRotation, 0.0);
		}

		/// <summary>
		/// Only the shape values are set here; Clone copies the shared display properties
		/// afterwards, and ID is not copied, so the copy gets a fresh Guid.
		/// </summary>
		protected override VPGeometry DoClone()
		{
			return new VPEllipse(CenterX, CenterY, MajorAxis, MinorAxis, Rotation);
		}

		public VPEllipse Transform(VPTransform transform)
		{
			double x1, y1;
			// The centre is mapped as a point, while the axis and rotation lines below map
			// direction vectors instead.
			transform.Transform(this.CenterX, this.CenterY, out x1, out y1);

			// Cloning keeps the colours, space name and concrete type, so an arc comes back as an
			// arc with its angles intact for VPEllipticalArc.Transform to overwrite.
			VPEllipse cloned = this.Clone() as VPEllipse;
			cloned.CenterX = x1;
			cloned.CenterY = y1;
			// The axis lengths are measured along the ellipse's own axes, at Rotation and
			// Rotation + 90, so a rotated ellipse gets the scale of the direction it lies in.
			cloned.MajorAxis = transform.Transform(new VPVector(this.Rotation)).GetLength() * Math.Abs(this.MajorAxis);
			// Math.Abs makes both lengths non-negative: if the transform doubles the length of
			// both direction vectors, axes 4 and -2 become 8 and 4.
			cloned.MinorAxis = transform.Transform(new VPVector(this.Rotation + 90)).GetLength() * Math.Abs(this.MinorAxis);
			// The new rotation is the angle of the mapped major-axis direction, so rotation in the
			// transform carries over to the ellipse.
			cloned.Rotation = transform.Transform(new VPVector(this.Rotation)).Rotation;

			return cloned;
		}

		public override VPGeometry TransformAffine(VPTransform transform)
		{
			return this.Transform(transform);
		}

		public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
		{
			// The centre comes from the rectangle centre and the axes from half its width and half
			// its height; under a transform that leaves points and vectors unchanged, rect (0, 0,
			// 100, 40) gives centre (50, 20), MajorAxis 50 and MinorAxis 20.
			double centerX = rect.X + rect.Width / 2;
			double centerY = rect.Y + rect.Height / 2;
			double rx = rect.Width / 2;
			double ry = rect.Height / 2;
			double x0, y0;
			transformFormPixel.Transform(centerX, centerY, out x0, out y0);
			this.CenterX = x0;
			this.CenterY = y0;
			this.MajorAxis = transformFormPixel.Transform(new VPVector(rx, 0)).GetLength();
			// The minor axis uses a y-direction vector, so it gets the scale that the
			// transform applies along y.
			this.MinorAxis = transformFormPixel.Transform(new VPVector(0, ry)).GetLength();
			// Rotation follows the mapped x direction, so a pixel space that is rotated against
			// the target space passes that rotation to the ellipse.
			this.Rotation = transformFormPixel.Transform(new VPVector(1, 0)).Rotation;
		}

		/// <summary>
		/// The box encloses the whole rotated curve, not only the axis end points: with axes 4 and 2
		/// at 45 degrees the end points reach about 1.41 from the centre, while the box reaches
		/// about 1.58.
		/// </summary>
		public override VPRect GetBoundingBox()
		{
			double rotationRadians = this.Rotation * Math.PI / 180.0;
			double halfMajorAxis = this.MajorAxis / 2;
			double halfMinorAxis = this.MinorAxis / 2;

			double[] xArray = { CenterX - halfMajorAxis, CenterX + halfMajorAxis, CenterX, CenterX };
			double[] yArray = { CenterY, CenterY, CenterY + halfMinorAxis, CenterY - halfMinorAxis };

			// Rotate each point around the center ellipse
			for (int i = 0; i < 4; i++)
			{
				double x = xArray[i];
				double y = yArray[i];
				xArray[i] = CenterX + (x - CenterX) * Math.Cos(rotationRadians) - (y - CenterY) * Math.Sin(rotationRadians);
				yArray[i] = CenterY + (x - CenterX) * Math.Sin(rotationRadians) + (y - CenterY) * Math.Cos(rotationRadians);
			}

			double cos = Math.Cos(rotationRadians);
			double sin = Math.Sin(rotationRadians);
			// With Rotation 90, cos is 0 and sin is 1, so axes 4 and 2 give halfWidth 1 and
			// halfHeight 2 and the box is 2 wide and 4 high; squaring also makes negative axes
			// give the same box.
			double halfWidth = Math.Sqrt(Math.Pow(halfMajorAxis * cos, 2) + Math.Pow(halfMinorAxis * sin, 2));
			double halfHeight = Math.Sqrt(Math.Pow(halfMajorAxis * sin, 2) + Math.Pow(halfMinorAxis * cos, 2));
			double minX = CenterX - halfWidth;
			double maxX = CenterX + halfWidth;
			double minY = CenterY - halfHeight;
			double maxY = CenterY + halfHeight;

			return new VPRect(minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Only NaN is rejected; infinite values and zero or negative axes pass.
		/// </summary>
		public override bool CheckIsValid()
		{
			return !double.IsNaN(this.CenterX) && !double.IsNaN(this.CenterY) && !double.IsNaN(this.MinorAxis) && !double.IsNaN(this.MajorAxis) && !double.IsNaN(this.Rotation);
		}
	}
}

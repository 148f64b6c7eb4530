/*
 * A text label anchored at a point with a rotation, built on VPPointR, that adds text, alignment,
 * background colour and font settings. The Do* overrides chain to the base first and then handle
 * the label attributes. Transform returns a moved and turned copy whose text and font settings
 * stay as they were.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
	public class VPLabel : VPPointR
	{
		public VPLabel() { }

		public VPLabel(double x, double y, double r, string text)
			:base(x, y, r)
		{
			Text = text;
		}

		public const string SegText = "Text";
		public const string SegAlignment = "Alignment";
		public const string SegBackColor = "BackColor";
		public const string SegFontSize = "FontSize";
		public const string SegFontFamily = "FontFamily";

		public string Text { get; set; } = string.Empty;
		public LabelAlignment Alignment { get; set; }
		public string BackColor {get; set; } = "#00ffffff";

		public double FontSize { get; set; } = 12.0;

		public string FontFamily { get; set; } = "Microsoft YaHei UI";


		protected override void DoSerialize(ref XElement xml)
		{
			base.DoSerialize(ref xml);
			xml.SetAttributeValue(SegText, this.Text);
			// The enum is stored as an attribute value; on reading, a missing Alignment attribute
			// loads as LabelAlignment.Center.
			xml.SetAttributeValue(SegAlignment, this.Alignment);
			xml.SetAttributeValue(SegBackColor, this.BackColor);
			xml.SetAttributeValue(SegFontSize, this.FontSize);
			xml.SetAttributeValue(SegFontFamily, this.FontFamily);
		}

		protected override void DoDeserialize(XElement xml)
		{
			base.DoDeserialize(xml);
			this.Text = XmlHelper.GetAttributeValue(xml, SegText, string.Empty);
			this.Alignment = XmlHelper.GetAttributeValue(xml, SegAlignment, LabelAlignment.Center);
			this.BackColor = XmlHelper.GetAttributeValue(xml, SegBackColor, "#00ffffff");
			this.FontSize = XmlHelper.GetAttributeValue(xml, SegFontSize, 12.0);
			this.FontFamily = XmlHelper.GetAttributeValue(xml, SegFontFamily, "Microsoft YaHei UI");
		}

		protected override VPGeometry DoClone()
		{
			// Rotation is passed as the base constructor's r argument, and font, colour and
			// alignment are set after construction because the constructor takes only position, r
			// and text.
			return new VPLabel(this.X, this.Y, this.Rotation, this.Text)
			{
				BackColor = this.BackColor,
				FontSize = this.FontSize,
				FontFamily = this.FontFamily,
				Alignment = this.Alignment,
				SpaceName = this.SpaceName,
			};
		}

		public VPLabel Transform(VPTransform transform)
		{
			double x0, y0;
			transform.Transform(this.X, this.Y, out x0, out y0);

			var cloned = this.Clone() as VPLabel;
			cloned.X = x0;
			cloned.Y = y0;
			// Only the anchor and the angle change; FontSize is not scaled, so text keeps its size
			// under a zooming transform.
			cloned.Rotation = transform.Transform(new VPVector(this.Rotation)).Rotation;
			return cloned;
		}

		public override VPGeometry TransformAffine(VPTransform transform)
		{
			return this.Transform(transform);
		}

		public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
		{
			// Left as a pass-through to VPPointR.FitToRect, so the text and font settings are
			// untouched.
			base.FitToRect(rect, transformFormPixel);
		}

		public override string ToString()
		{
			return string.Format("({0:F3},{1:F3},{2:F3},{3})", this.X, this.Y, this.Rotation, this.Text);
		}


		public override bool CheckIsValid()
		{
			// Text may be empty; a NaN FontSize or an empty or whitespace-only FontFamily makes
			// the label invalid.
			return base.CheckIsValid() && !double.IsNaN(this.FontSize) && !string.IsNullOrWhiteSpace(this.FontFamily);
		}
	}
}

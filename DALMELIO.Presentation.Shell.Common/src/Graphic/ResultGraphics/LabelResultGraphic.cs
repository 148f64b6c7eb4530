/*
 * Draws a text label at a point with a background box, rotated about that point and shifted so the
 * chosen LabelAlignment anchor of the text box lands on it. OnRender converts the geometry's
 * FontSize from pixels to geometry units via TransformToPixel and Zoom. It also turns the
 * BackColor string into a frozen brush, then calls the static DrawLabel. CoordinateResultGraphic
 * calls DrawLabel for its axis labels, so its signature and alignment behaviour are shared.
 * Nothing renders until TransformToPixel is set.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;
using StringFormat = System.Drawing.StringFormat;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    class LabelResultGraphic : ResultGraphicBase<VPLabel>
    {
        /// <summary>
        /// These properties use the PropertyChanged callback. OnRender takes text, position,
        /// colour, size and alignment from Geometry, not from them.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.
            Register("X", typeof(double), typeof(LabelResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty YProperty = DependencyProperty.
            Register("Y", typeof(double), typeof(LabelResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty RotationProperty = DependencyProperty.
            Register("Rotation", typeof(double), typeof(LabelResultGraphic),
            new PropertyMetadata(0.0, PropertyChanged));

        public static readonly DependencyProperty TextProperty = DependencyProperty.
            Register("Text", typeof(string), typeof(LabelResultGraphic),
            new PropertyMetadata(string.Empty, PropertyChanged));

        /// <summary>
        /// The default is a #AARRGGBB colour string with zero alpha, which is fully transparent.
        /// </summary>
        public static readonly DependencyProperty BackColorProperty = DependencyProperty.
            Register("BackColor", typeof(string), typeof(LabelResultGraphic),
            new PropertyMetadata("#00ffffff", PropertyChanged));

        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.
            Register("FontSize", typeof(double), typeof(LabelResultGraphic),
            new PropertyMetadata(12.0, PropertyChanged));

        public static readonly DependencyProperty AlignmentProperty = DependencyProperty.
            Register("Alignment", typeof(LabelAlignment), typeof(LabelResultGraphic),
            new PropertyMetadata(LabelAlignment.TopLeft, PropertyChanged));

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public double Rotation
        {
            get { return (double)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string BackColor
        {
            get { return (string)GetValue(BackColorProperty); }
            set { SetValue(BackColorProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public LabelAlignment Alignment
        {
            get { return (LabelAlignment)GetValue(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (TransformToPixel == null)
                return;

            base.OnRender(drawingContext);

            var geometry = Geometry;

            var thickness = GetThickness();

            var brush = GetBrush();

            var pen = new Pen(brush, thickness);
            pen.Freeze();

            // The cast expects the converter to yield a Brush for the geometry's colour string.
            // Freezing it lets WPF use it without change tracking.
            var backBrush = (Brush)Convertor.ConvertFromString(Geometry.BackColor);
            backBrush.Freeze();

            // FontSize squared over its transformed length equals FontSize times the
            // geometry-per-pixel ratio. Example: FontSize 12, a transform that doubles lengths and
            // Zoom 1 give 144 / 24 = 6 units, which render back at 12 pixels.
            var fontSize = System.Math.Pow(geometry.FontSize, 2) / TransformToPixel.Transform(new VPVector(geometry.FontSize, 0)).GetLength() / Zoom;
            DrawLabel(this, drawingContext, geometry.Text, geometry.X, geometry.Y, geometry.Rotation, geometry.Alignment, fontSize, brush, backBrush, geometry.FontFamily);
        }

        /// <summary>
        /// The text is built at the status-bar size, then fontSize replaces that size. A non-null
        /// fontFamily replaces the family. control is used only for its DPI in the text layout.
        /// </summary>
        public static void DrawLabel(Visual control, DrawingContext drawingContext, string text, double x, double y, double rotation, LabelAlignment alignment, double fontSize,
            Brush brush, Brush backBrush, string fontFamily = null)
        {
            var format = new StringFormat
            {
                FormatFlags = System.Drawing.StringFormatFlags.MeasureTrailingSpaces
            };

            // Style and weight stay those of the system status font, since only size and family
            // are overridden below.
            var typeface = new Typeface(
                SystemFonts.StatusFontFamily,
                SystemFonts.StatusFontStyle,
                SystemFonts.StatusFontWeight,
                new FontStretch());
            var formattedText = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                typeface,
                SystemFonts.StatusFontSize,
                brush, VisualTreeHelper.GetDpi(control).PixelsPerDip);
            formattedText.SetFontSize(fontSize);
            if (fontFamily != null)
                formattedText.SetFontFamily(fontFamily);

            // The shift puts the named anchor of the text box on (x, y). Example: Middle with text
            // 40 wide and 10 high shifts by (−20, −5), centring the box there. Any alignment not
            // matched below keeps a zero shift, as TopLeft does.
            var transformToCenter = new TranslateTransform();
            switch (alignment)
            {
                case LabelAlignment.TopLeft:
                    transformToCenter.X = 0;
                    transformToCenter.Y = 0;
                    break;
                case LabelAlignment.TopCenter:
                    transformToCenter.X = -formattedText.Width / 2;
                    transformToCenter.Y = 0;
                    break;
                case LabelAlignment.TopRight:
                    transformToCenter.X = -formattedText.Width;
                    transformToCenter.Y = 0;
                    break;
                case LabelAlignment.MiddleRight:
                    transformToCenter.X = -formattedText.Width;
                    transformToCenter.Y = -formattedText.Height / 2;
                    break;
                case LabelAlignment.BottomRight:
                    transformToCenter.X = -formattedText.Width;
                    transformToCenter.Y = -formattedText.Height;
                    break;
                case LabelAlignment.BottomCenter:
                    transformToCenter.X = -formattedText.Width / 2;
                    transformToCenter.Y = -formattedText.Height;
                    break;
                case LabelAlignment.BottomLeft:
                    transformToCenter.X = 0;
                    transformToCenter.Y = -formattedText.Height;
                    break;
                case LabelAlignment.MiddleLeft:
                    transformToCenter.X = 0;
                    transformToCenter.Y = -formattedText.Height / 2;
                    break;
                case LabelAlignment.Middle:
                    transformToCenter.X = -formattedText.Width / 2;
                    transformToCenter.Y = -formattedText.Height / 2;
                    break;
            }

            // Rotation is pushed before the alignment shift, so the shift applies inside the
            // rotated frame. The shifted text box therefore turns as a whole about the anchor (x,
            // y).
            drawingContext.PushTransform(new RotateTransform()
            {
                Angle = rotation,
                CenterX = x,
                CenterY = y
            });
            drawingContext.PushTransform(transformToCenter);

            // The background is drawn first so the text paints over it, and it covers exactly the
            // measured text box.
            drawingContext.DrawRectangle(backBrush, null, new Rect(x, y, formattedText.Width, formattedText.Height));
            drawingContext.DrawText(formattedText, new Point(x, y));
            drawingContext.Pop();
        }
    }
}

// Stand-in for the OpenGL image display that the native display library (VP.ImageControl.dll,
// bound in Wrapper/ImageControlEx.cs) draws into; that renderer is not here. The control holds
// the image and its colour map settings and reports the pixel under the mouse at one unit per
// pixel, but draws nothing.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Procedure;

namespace BrasaVik.DisplayControl
{
    public class ImageDisplayControl : Border
    {
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            nameof(Image), typeof(IVPImage), typeof(ImageDisplayControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ColorMapModeProperty = DependencyProperty.Register(
            nameof(ColorMapMode), typeof(ColorMapMode), typeof(ImageDisplayControl), new PropertyMetadata(ColorMapMode.Height));

        public static readonly DependencyProperty MinRangeProperty = DependencyProperty.Register(
            nameof(MinRange), typeof(int), typeof(ImageDisplayControl), new PropertyMetadata(0));

        public static readonly DependencyProperty MaxRangeProperty = DependencyProperty.Register(
            nameof(MaxRange), typeof(int), typeof(ImageDisplayControl), new PropertyMetadata(0));

        public ImageDisplayControl()
        {
            Background = Brushes.Transparent;
        }

        public IVPImage Image
        {
            get { return (IVPImage)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public ColorMapMode ColorMapMode
        {
            get { return (ColorMapMode)GetValue(ColorMapModeProperty); }
            set { SetValue(ColorMapModeProperty, value); }
        }

        public int MinRange
        {
            get { return (int)GetValue(MinRangeProperty); }
            set { SetValue(MinRangeProperty, value); }
        }

        public int MaxRange
        {
            get { return (int)GetValue(MaxRangeProperty); }
            set { SetValue(MaxRangeProperty, value); }
        }

        /// <summary>Image column under the mouse, updated before MouseMove handlers run.</summary>
        public double PixelX { get; private set; }

        /// <summary>Image row under the mouse, updated before MouseMove handlers run.</summary>
        public double PixelY { get; private set; }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            var position = e.GetPosition(this);
            PixelX = position.X;
            PixelY = position.Y;
            base.OnPreviewMouseMove(e);
        }
    }
}

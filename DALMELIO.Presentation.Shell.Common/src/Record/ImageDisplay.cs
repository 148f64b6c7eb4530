/*
 * Renders an IVPImage as a WPF Image by filling a reusable image source through the registered
 * IImageService and sizing the control to the result. A change to Image, MinRange, MaxRange or
 * ColorMapMode runs the shared DataChanged callback, which first picks a palette and then refills
 * the bitmap. 8-bit gray images get the 256-step gray palette, and 24- and 32-bit color images
 * keep the current palette. Other images get a height palette, rebuilt from MinRange and MaxRange
 * when those differ from the last build. Gray mode overrides all of these with the gray palette.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Windows.Infrastructure.WPFContainers;
using Color = System.Windows.Media.Color;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    /// <summary>
    /// 支持用户自定义灰度图范围和调色板的配置
    /// </summary>
    public class ImageDisplay : System.Windows.Controls.Image
    {
        #region 依赖属性

        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            nameof(Image), typeof(IVPImage), typeof(ImageDisplay),
            new PropertyMetadata(null,DataChanged));

        /// <summary>
        /// Lower bound of the mapped range. DataChanged divides it by 255 to get the palette index
        /// where the height colors start, so the default 0 starts at index 0.
        /// </summary>
        public static readonly DependencyProperty MinRangeProperty = DependencyProperty.Register(
            nameof(MinRange), typeof(int), typeof(ImageDisplay), new PropertyMetadata(0, DataChanged));

        /// <summary>
        /// Upper bound, default 65535. Divided by 255 it becomes index 257, so with the defaults
        /// all 256 palette entries fall inside the color ramp.
        /// </summary>
        public static readonly DependencyProperty MaxRangeProperty = DependencyProperty.Register(
            nameof(MaxRange), typeof(int), typeof(ImageDisplay), new PropertyMetadata(65535,DataChanged));

        public static readonly DependencyProperty ColorMapModeProperty = DependencyProperty.Register(
            nameof(ColorMapMode), typeof(ColorMapMode), typeof(ImageDisplay), new PropertyMetadata(ColorMapMode.Height,DataChanged));

        #endregion

        #region DataChanged控制优化

        /// <summary>
        /// These are the range values the height palette was last built from. The initial pair
        /// matches the property defaults, so the default ranges alone do not count as a change.
        /// </summary>
        private int _lastMinRange;
        private int _lastMaxRange = 65535;
        private Type? _lastImageType;
        #endregion

        /// <summary>
        /// This palette persists between callbacks and starts as gray, so color images reuse
        /// whatever palette was chosen last. Only a copy of it is handed to the image service.
        /// </summary>
        private BitmapPalette _palette = BitmapPalettes.Gray256;


        IImageSource _imageSource = new ImageSourceContainer(null);
        public ImageDisplay()
        {
            // Nearest-neighbour scaling keeps pixels as sharp blocks when the image is zoomed,
            // instead of blending neighbours.
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetClearTypeHint(this, ClearTypeHint.Enabled);
        }

        #region 依赖属性

        public IVPImage Image
        {
            get { return (IVPImage)GetValue(ImageProperty); }
            set
            {
                SetValue(ImageProperty, value);
            }
        }

        public int MinRange
        {
            get { return (int)GetValue(MinRangeProperty); }
            set
            {
                SetValue(MinRangeProperty, value);
            }
        }

        public int MaxRange
        {
            get { return (int)GetValue(MaxRangeProperty); }
            set
            {
                SetValue(MaxRangeProperty, value);
            }
        }

        public ColorMapMode ColorMapMode
        {
            get { return (ColorMapMode)GetValue(ColorMapModeProperty); }
            set
            {
                SetValue(ColorMapModeProperty, value);
            }
        }

        /// <summary>
        /// This is the shared change callback: it picks the palette, then refills the bitmap. It
        /// runs once per property change, so setting range and mode together refills several times.
        /// </summary>
        private static void DataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ss = new System.Diagnostics.StackTrace(true).GetFrames();
            System.Console.WriteLine("ImageDisplay.DataChanged " + DateTime.Now.ToString("HH:mm:ss.fff"));
            var control = d as ImageDisplay;
            bool isRangeChanged = false;
            IVPImage? image = control.Image;

            if (image is VPImage8Gray)
            {
                control._palette = BitmapPalettes.Gray256;
            }
            else if (image is VPImage24Color || image is VPImage32Color)
            {

            }
            else
            {
                // The palette is rebuilt only when the range or image type differs from the last
                // build, and isRangeChanged tells the image service about the rebuild. In Gray
                // mode nothing is rebuilt, and the stored range is not updated.
                if (control.MinRange != control._lastMinRange || control.MaxRange != control._lastMaxRange || (image != null && image.GetType() != control._lastImageType))
                {
                    if (control.ColorMapMode == ColorMapMode.Height)
                    {
                        // Dividing by 255 before the ushort cast maps 16-bit values onto 8-bit
                        // palette indexes. For example, MinRange 0 and MaxRange 25500 give indexes
                        // 0 to 100.
                        control._palette = control.GetHeightPalette((ushort)(control.MinRange / 255), (ushort)(control.MaxRange / 255));

                        control._lastMinRange = control.MinRange;
                        control._lastMaxRange = control.MaxRange;
                        isRangeChanged = true;
                    }
                }
            }

            // This runs after the type checks, so Gray mode wins for every image type.
            if (control.ColorMapMode == ColorMapMode.Gray)
            {
                control._palette = BitmapPalettes.Gray256;
            }

            // A null image clears Source but leaves Width and Height at their last values.
            if (image != null)
            {
                ServiceManager.Instance.GetService<IImageService>().FillWriteableBitmap(control._imageSource, image, control.CopyPalette(control._palette), isRangeChanged, out _);
                control.Source = control._imageSource.Control as ImageSource;
                if (control.Width != control._imageSource.Width)
                {
                    control.Width = control._imageSource.Width;
                }
                if (control.Height != control._imageSource.Height)
                {
                    control.Height = control._imageSource.Height;
                }
            }
            else
            {
                control.Source = null;
            }
        }

        #endregion

        /// <summary>
        /// Index i maps to (i - minValue) / range, and that fraction picks one of four linear
        /// segments split at 0.3, 0.5 and 0.7. Fractions below 0 or above 1 become black. With
        /// minValue 0 and maxValue 100, index 15 gives 0.15, the first segment, so G = 0.15 / 0.3 *
        /// 255 = 127; index 120 gives 1.2 and is black. If minValue equals maxValue, the division
        /// yields infinity or NaN, and every entry falls through to black.
        /// </summary>
        private BitmapPalette GetHeightPalette(ushort minValue, ushort maxValue)
        {
            //高度图调色板 蓝 - 紫 - 红 - 橙 - 黄
            double position1 = 0.3;
            double position2 = 0.5;
            double position3 = 0.7;

            List<Color> list = new List<Color>();

            double range = maxValue - minValue;
            for (int i = 0; i < 256; i++)
            {
                double value = (i - minValue) / range;
                byte B;
                byte G;
                byte R;
                if (value < 0.0)
                {
                    B = 0;
                    G = 0;
                    R = 0;
                }
                else if (value < position1)
                {
                    B = 0;
                    G = (byte)((1 / position1) * value * 255);
                    R = 255;
                }
                else if (value < position2)
                {
                    B = 0;
                    G = 255;
                    R = (byte)(255 - (1 / (position2 - position1)) * (value - position1) * 255);
                }
                else if (value < position3)
                {
                    B = (byte)((1 / (position3 - position2)) * (value - position2) * 255);
                    G = 255;
                    R = 0;
                }
                else if (value <= 1.0)
                {
                    B = 255;
                    G = (byte)(255 - (1 / (1.0 - position3)) * (value - position3) * 255);
                    R = 0;
                }
                else
                {
                    B = 0;
                    G = 0;
                    R = 0;
                }

                // Color.FromArgb takes alpha, red, green, blue, so the B variable fills the red
                // channel and R fills the blue one. As a result the ramp runs blue, cyan, green,
                // yellow, red from low to high.
                list.Add(Color.FromArgb(255, B, G, R));
            }

            return new BitmapPalette(list);
        }

        /// <summary>
        /// Builds a new palette from the same colors, so each FillWriteableBitmap call receives its
        /// own instance rather than _palette itself.
        /// </summary>
        private BitmapPalette CopyPalette(BitmapPalette palette)
        {
            List<Color> list = new List<Color>();
            foreach (Color color in palette.Colors)
            {
                list.Add(color);
            }
            return new BitmapPalette(list);
        }
    }
}

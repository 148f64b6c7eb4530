/*
 * Copies a WPF element's pixels into a NativeBitmap in one of two ways, chosen once by a
 * configuration flag read in the static constructor. One way copies the screen area under the
 * element; the other renders the element offscreen. Both paths run element access on the element's
 * dispatcher thread when called from another thread. Failures are logged rather than thrown: a
 * screen copy returns a shared 10x10 error image when the element's screen region can't be found,
 * and a render returns a zero-size image.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using DALMELIO.Core;
using DALMELIO.Core.Render;

namespace DALMELIO.Windows.Infrastructure.Capture
{
    public class ScreenCapture
    {
        private delegate Rect BoundsToScreen(FrameworkElement element);

        private delegate NativeBitmap CaptureByRender(FrameworkElement element);

        /// <summary>
        /// The same instance is returned on every failed screen capture, so callers get a shared
        /// object rather than a fresh bitmap.
        /// </summary>
        private static readonly NativeBitmap ErrorImage;

        private static bool _initialized = false;

        private static bool _mockCaptureScreenByRender;

        static ScreenCapture()
        {
            ErrorImage = new NativeBitmap(10, 10, NativeBitmap.PixelFormat.Format24bppRgb, true);

            // Defaults to false, which selects copying from the screen.
            _mockCaptureScreenByRender = ResourceManager.GetValue("Product-GeneralSpecification", "MockCaptureScreenByRender", false);
        }

        public static void Setup(Int32Rect screenBounds)
        {

        }

        public static void Release()
        {

        }

        public static void Start()
        {
            // Repeated Start calls are no-ops until Stop clears the flag.
            if (_initialized)
            {
                return;
            }

            _initialized = true;
        }

        public static void Stop()
        {
            if (!_initialized)
            {
                return;
            }

            _initialized = false;
        }

        /// <summary>
        /// Maps the element's local corners (0,0) and (ActualWidth, ActualHeight) to screen
        /// coordinates; for example, an element whose top-left sits at screen (100,50) and is
        /// 200x80 yields Rect(100,50,200,80). PointToScreen throws when the element is not
        /// connected to a presentation source, and that case is logged and turned into Rect.Empty.
        /// </summary>
        private static Rect GetScreenRegion(FrameworkElement element)
        {
            try
            {
                Point topLeft = new Point();
                topLeft = element.PointToScreen(topLeft);

                Point bottomRight = new Point(element.ActualWidth, element.ActualHeight);
                bottomRight = element.PointToScreen(bottomRight);

                return new Rect(topLeft, bottomRight);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("GetScreenRegion failed, ex:{0}.", ex);
            }

            return Rect.Empty;
        }

        public static NativeBitmap Capture(FrameworkElement element)
        {
            NativeBitmap image;
            if (!_mockCaptureScreenByRender)
            {
                image = CaptureFromScreen(element);
            }
            else
            {
                image = CaptureFromRender(element);
            }

            return image;
        }

        private static NativeBitmap CaptureFromScreen(FrameworkElement element)
        {
            Rect screenRegion = Rect.Empty;
            try
            {
                FrameworkElement target = element;
                // PointToScreen must run on the element's owner thread; Send priority makes the
                // marshalled call run ahead of other queued work while this thread blocks.
                if (target.Dispatcher.CheckAccess())
                {
                    screenRegion = GetScreenRegion(target);
                }
                else
                {
                    screenRegion = (Rect)target.Dispatcher.Invoke(new BoundsToScreen(GetScreenRegion), System.Windows.Threading.DispatcherPriority.Send, target);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ScreenCapture.Capture fail:{0}.", ex);
            }

            // Rect.Empty is the failure signal from GetScreenRegion or from the catch above.
            if (screenRegion.IsEmpty)
            {
                return ErrorImage;
            }

            // The casts truncate toward zero, so Left 10.7 becomes 10 and Width 99.6 becomes 99.
            Int32Rect capturedRegion = new Int32Rect((int)screenRegion.Left, (int)screenRegion.Top, (int)screenRegion.Width, (int)screenRegion.Height);

            NativeBitmap result = new NativeBitmap(capturedRegion.Width, capturedRegion.Height, NativeBitmap.PixelFormat.Format24bppRgb, true);
            // This GDI+ bitmap wraps result's own pixel buffer instead of allocating one, so
            // CopyFromScreen writes straight into result and disposing the wrapper leaves those
            // pixels in place.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(result.Width, result.Height, result.Stride, (System.Drawing.Imaging.PixelFormat)result.Format, result.Data);
            System.Drawing.Graphics graphics = null;
            try
            {
                graphics = System.Drawing.Graphics.FromImage(bitmap);
                graphics.CopyFromScreen(
                    capturedRegion.X,
                    capturedRegion.Y,
                    0,
                    0,
                    new System.Drawing.Size(capturedRegion.Width, capturedRegion.Height),
                    System.Drawing.CopyPixelOperation.SourceCopy);
            }
            catch (Exception ex)
            {
                // On a failed copy the bitmap is still returned, holding whatever its buffer
                // already contained.
                Logger.WriteLineError("Graphics.CopyFromScreen error:{0}.", ex);
            }
            finally
            {
                bitmap.Dispose();

                if (graphics != null)
                    graphics.Dispose();
            }

            return result;
        }

        private static NativeBitmap CaptureFromRender(FrameworkElement element)
        {
            NativeBitmap result = null;
            try
            {
                FrameworkElement target = element;
                if (target.Dispatcher.CheckAccess())
                {
                    result = CaptureRender(target);
                }
                else
                {
                    // Background priority lets pending higher-priority work such as layout and
                    // rendering run before the element is drawn.
                    result = (NativeBitmap)target.Dispatcher.Invoke(new CaptureByRender(CaptureRender), System.Windows.Threading.DispatcherPriority.Background, target);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("ScreenCapture.Capture fail:{0}.", ex);

                // Unlike the screen path, a failed render yields a 0x0 image rather than the
                // shared error image.
                result = new NativeBitmap(0, 0, NativeBitmap.PixelFormat.Format24bppRgb, true);
            }

            return result;
        }

        private static NativeBitmap CaptureRender(FrameworkElement element)
        {
            // The size is ActualWidth and ActualHeight truncated to whole pixels at 96 DPI, in
            // premultiplied BGRA.
            RenderTargetBitmap bitmap = new RenderTargetBitmap
    ((int)element.ActualWidth, (int)element.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bitmap.Clear();

            bitmap.Render(element);
            // Pbgra32 maps to Format32bppPArgb in ParseFormat, so the render path always yields
            // 32-bit premultiplied pixels.
            return FromBitmapSource(BitmapFrame.Create(bitmap));
        }

        public static NativeBitmap FromBitmapSource(BitmapSource source)
        {
            NativeBitmap.PixelFormat format = ParseFormat(source.Format);

            NativeBitmap result = new NativeBitmap(source.PixelWidth, source.PixelHeight, format, true);
            // Int32Rect.Empty copies the whole source, and the buffer length and stride come from
            // the NativeBitmap allocated for the same size and format.
            source.CopyPixels(Int32Rect.Empty, result.Data, (int)result.Length, result.Stride);

            return result;
        }

        /// <summary>
        /// Supports four WPF formats, for example Bgra32 becomes Format32bppArgb; any other format
        /// throws ArgumentException.
        /// </summary>
        public static NativeBitmap.PixelFormat ParseFormat(System.Windows.Media.PixelFormat format)
        {
            NativeBitmap.PixelFormat result;
            if (format == System.Windows.Media.PixelFormats.Bgr24)
            {
                result = NativeBitmap.PixelFormat.Format24bppRgb;
            }
            else if (format == System.Windows.Media.PixelFormats.Bgra32)
            {
                result = NativeBitmap.PixelFormat.Format32bppArgb;
            }
            else if (format == System.Windows.Media.PixelFormats.Bgr32)
            {
                result = NativeBitmap.PixelFormat.Format32bppRgb;
            }
            else if (format == System.Windows.Media.PixelFormats.Pbgra32)
            {
                result = NativeBitmap.PixelFormat.Format32bppPArgb;
            }
            else
            {
                throw new ArgumentException(string.Format("Not supported pixel format:{0}.", format));
            }

            return result;
        }
    }
}

/*
 * Renders WPF elements into bitmaps on a solid backing. A rectangle filled with the background
 * brush is rendered first and the element drawn on top of it, so transparent parts of the element
 * show the background. CreateScreenshot then crops the bitmap to the requested pixel region,
 * clipped to the element's rendered size.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace DALMELIO.Presentation.Shell.Common.Graphic.Helpers
{
	public static class ScreenshotHelper
	{
		/// <summary>
		/// 创建指定区域的截图
		/// </summary>
		/// <param name="uiElement"></param>
		/// <param name="screenshotSource"></param>
		/// <param name="backBrush"></param>
		/// <returns></returns>
		public static BitmapSource CreateScreenshot(UIElement uiElement, Int32Rect screenshotSource, Brush backBrush)
		{
			// Regions lying wholly left of or above the element, or with no area, are rejected
			// before any rendering.
			if (screenshotSource.X + screenshotSource.Width <= 0
				|| screenshotSource.Y + screenshotSource.Height <= 0
				|| screenshotSource.Height <= 0
				|| screenshotSource.Width <= 0)
			{
				return null;
			}
			Size uiElementSize = uiElement.RenderSize;
			const double scaleFactor = 1.0;
			const int dpi = 96;
			// The bitmap size comes from RenderSize, so the element must already have been laid
			// out. Fractional sizes are truncated.
			RenderTargetBitmap fullBitmap = new RenderTargetBitmap(
				(int)(uiElementSize.Width * scaleFactor),
				(int)(uiElementSize.Height * scaleFactor),
				dpi,
				dpi,
				PixelFormats.Default);
			Rectangle rectangle=new Rectangle()
			{
				Width = uiElementSize.Width,
				Height = uiElementSize.Height,
				Fill = backBrush,
			};
			rectangle.Measure(uiElementSize);
			rectangle.Arrange(new Rect(uiElementSize));
			fullBitmap.Render(rectangle);
			fullBitmap.Render(uiElement);
			var newSize = uiElement.RenderSize;
			// A negative X or Y shrinks the size by the overhang and moves that edge to 0, and the
			// far edges are cut back to the rendered size. Example: X -10 with Width 50 becomes X
			// 0 with Width 40.
			if (screenshotSource.X < 0)
			{
				screenshotSource.Width = screenshotSource.Width + screenshotSource.X;
				screenshotSource.X = 0;
			}

			if (screenshotSource.Y < 0)
			{
				screenshotSource.Height = screenshotSource.Height + screenshotSource.Y;
				screenshotSource.Y = 0;
			}

			if (screenshotSource.X + screenshotSource.Width > (int)newSize.Width)
			{
				screenshotSource.Width = (int)newSize.Width - screenshotSource.X;
			}

			if (screenshotSource.Y + screenshotSource.Height > (int)newSize.Height)
			{
				screenshotSource.Height = (int)newSize.Height - screenshotSource.Y;
			}
			// Clipping can leave nothing, for example when the region starts beyond the right
			// edge; null is returned then.
			if (screenshotSource.Width <= 0 || screenshotSource.Height <= 0)
			{
				return null;
			}
			CroppedBitmap singleFrame = new CroppedBitmap(fullBitmap, screenshotSource);
			// Frozen so the cropped image can be used from other threads.
			singleFrame.Freeze();
			return singleFrame;
		}

		private static BitmapSource CreateElementScreenshot(UIElement uiElement)
		{
			// An element without valid layout is measured and arranged at its explicit Width and
			// Height, using 300 for either one that is not set.
			if (!uiElement.IsMeasureValid)
			{
				double width = 300;
				double height = 300;
				if (uiElement is FrameworkElement frameworkElement)
				{
					if (!double.IsNaN(frameworkElement.Width))
					{
						width = frameworkElement.Width;
					}
					if (!double.IsNaN(frameworkElement.Height))
					{
						height = frameworkElement.Height;
					}
				}
				Size size = new Size(width, height);
				uiElement.Measure(size);
				uiElement.Arrange(new Rect(size));
			}
			var renderTargetBitmap = new RenderTargetBitmap(
				(int)uiElement.RenderSize.Width,
				(int)uiElement.RenderSize.Height, 96, 96,
				PixelFormats.Default);
			// Invoking an empty action at Background priority makes the dispatcher first finish
			// work queued at higher priorities, such as layout and rendering.
			uiElement.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Background);
			// The background rectangle is sized from DesiredSize, while the bitmap uses
			// RenderSize.
			var uiElementSize = uiElement.DesiredSize;
			var rectangle = new Rectangle()
			{
				Width = uiElementSize.Width,
				Height = uiElementSize.Height,
				Fill = Brushes.White,
			};
			rectangle.Measure(uiElementSize);
			rectangle.Arrange(new Rect(uiElementSize));
			renderTargetBitmap.Render(rectangle);
			renderTargetBitmap.Render(uiElement);
			return renderTargetBitmap;
		}
	}
}

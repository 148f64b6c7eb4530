using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace ThridLibray {
	internal class ImageOptSet {
		/// <summary>
		/// Scales the whole bitmap by rate and keeps the source pixel format, except that an indexed
		/// format becomes 24-bit RGB. Example: 640x480 at
		/// 1.25 gives 800x600. Returns null for a null source, a rate of zero or less, or a drawing
		/// failure, which is reported first.
		/// </summary>
		static public Bitmap ZoomIn(Bitmap src, double rate) {
			if(src == null || rate <= 0) {
				return null;
			}

			int NewWidth  = Convert.ToInt32(src.Width * rate);
			int NewHeight = Convert.ToInt32(src.Height * rate);

			Rectangle rgScale = new Rectangle(0, 0, src.Width, src.Height);
			Rectangle rgDest = new Rectangle(0, 0, NewWidth, NewHeight);
			try {
				PixelFormat fmt = (src.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format24bppRgb : src.PixelFormat;
				Bitmap dest = new Bitmap(NewWidth, NewHeight, fmt);
				using(Graphics grap = Graphics.FromImage(dest)) {
					grap.Clear(Color.Black);
					grap.InterpolationMode = InterpolationMode.HighQualityBicubic;
					grap.SmoothingMode     = SmoothingMode.HighQuality;
					grap.DrawImage(src, rgDest, rgScale, GraphicsUnit.Pixel);
				}
				return dest;
			}
			catch (Exception e) {
				Catcher.Show(e);
			}
			return null;
		}

		static public Bitmap ReduceDomain(Bitmap src, Rectangle rt) {
			if(src == null || rt.IsEmpty) {
				return null;
			}
			// 看看整体，如果都不在范围，说明可能这次生成的图像与原来的一点关系都没有
			if(rt.X >= src.Width || rt.Y >= src.Height) {
				return null;
			}
			// 首先，先看看会不会它会满足全部要素，用于匹配
			if(rt.X == 0 && rt.Y == 0 && rt.Width >= src.Width && rt.Height >= src.Height) {
				// When the rectangle covers the whole image, the caller gets the same instance
				// back, not a copy.
				return src;
			}
			// 如果会超了
			int nWidth  = (rt.X + rt.Width) > src.Width ? src.Width - rt.X : rt.Width;
			int nHeight = (rt.Y + rt.Height) > src.Height ? src.Height - rt.Y : rt.Height;

			Rectangle rtSource = new Rectangle(rt.X, rt.Y, nWidth, nHeight); // 找出原图像的范围
			Rectangle rtDest = new Rectangle(0, 0, nWidth, nHeight); // 找出目标图像的范围
			try {
				Bitmap dest = new Bitmap(nWidth, nHeight); // 创建一个和指定大小一样的位图
				using(Graphics grap = Graphics.FromImage(dest)) { // 创建GDI+的画布
					grap.Clear(Color.White);
					grap.InterpolationMode = InterpolationMode.HighQualityBicubic;
					grap.SmoothingMode = SmoothingMode.HighQuality;
					grap.DrawImage(src, rtDest, rtSource, GraphicsUnit.Pixel); // 在该画布上，把原始图像相应的区域输出到目标图像中
				}

				return dest;
			}
			catch (Exception e) {
				Catcher.Show(e);
			}

			return null;
		}

		static public Bitmap ReduceDomain(Bitmap src, Point center, int width, int height) {
			// Near the top or left edge, the window shrinks to twice the center's distance from
			// that edge, so it never starts below zero. Example: center.X=100 and width=400 give
			// width 200 and left 0.
			int nWidth  = center.X > (width >> 1)  ? width : (center.X << 1);
			int nHeight = center.Y > (height >> 1) ? height : (center.Y << 1);
			int nLeft = center.X - (nWidth >> 1);
			int nTop  = center.Y - (nHeight >> 1);
			return ReduceDomain(src, new Rectangle(nLeft, nTop, nWidth, nHeight));
		}
	}
}

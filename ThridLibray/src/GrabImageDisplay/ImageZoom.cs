/*
 * Tracks which part of a source image is visible in a display box and how large it is drawn, so
 * that zooming keeps the image pixel under the cursor in place and dragging pans the view.
 * InitImageGrabRect must run first: it stores the image and box sizes and calls Reset, which fits
 * the whole image into the box. ZoomIn, ZoomOut and Offset then update the shared crop rectangle
 * rgReduce, the panoramic size and the display size. ReduceImage crops each frame with rgReduce,
 * and DisplayWidth and DisplayHeight give the size to draw it at.
 */
using System;
using System.Drawing;

namespace ThridLibray.GrabImageDisplay {
	internal class ImageZoom : IImageZoom, IDisposable
    {
		private const double g_RatePerZoom = 1.25;  // 每次放大和缩小的比率

		private int nImageWidth = 0;                          // 图像宽度
		private int nImageHeight = 0;                          // 图像高度

		private int nMaxDisplayRectWidth = 0;    // 显示框的宽度 
		private int nMaxDisplayRectHeight = 0;    // 显示框的高度

		/// <summary>
		/// Size actually drawn: the panoramic size clamped to the maximum box size in each
		/// direction.
		/// </summary>
		private int nDisplayRectWidth = 0;    // 显示器的宽度 
		private int nDisplayRectHeight = 0;    // 显示器的高度

		/// <summary>
		/// Size the whole image would have at the current zoom; image size divided by this gives
		/// image pixels per display pixel.
		/// </summary>
		private int nPanoramicDisplayWidth = 0; // 全景显示框的宽度
		private int nPanoramicDisplayHeight = 0; // 全景显示框的高度

		private double nZoomRate = 1;             // 整体放大倍数
		/// <summary>
		/// Part of the source image shown, in image pixels.
		/// </summary>
		private Rectangle rgReduce = new Rectangle();   // 缩放区域

		// Implement function needed by IImageZoom
		virtual public void InitImageGrabRect(int ImageWidth, int ImageHeight, int MaxDisplayRectWidth, int MaxDisplayRectHeight)
		{
			nImageWidth = ImageWidth;
			nImageHeight = ImageHeight;
			nMaxDisplayRectWidth = MaxDisplayRectWidth;
			nMaxDisplayRectHeight = MaxDisplayRectHeight;

			Reset();
		}

		// Implement properties needed by IImageZoom
		virtual public int DisplayWidth
		{
			get {
				return nDisplayRectWidth;
			}
		}

		virtual public int DisplayHeight
		{
			get {
				return nDisplayRectHeight;
			}
		}

		private void InternalZoom(Point p, double rate)
		{
			// All six sizes must be non-zero, which holds only after InitImageGrabRect with
			// non-zero sizes, because several of them are used as divisors below.
			if (nImageHeight == 0 || nImageWidth == 0 || nPanoramicDisplayHeight == 0 || nPanoramicDisplayWidth == 0 || nDisplayRectHeight == 0 || nDisplayRectWidth == 0) {
				return;
			}
			double nNewRectWidth = this.nPanoramicDisplayWidth * rate;  // 全景图宽度
			double nNewRectheight = this.nPanoramicDisplayHeight * rate;  // 全景图高度
			// 这个是放大到极限了
			if (nNewRectWidth < 1.0 || nNewRectheight < 1.0) {
				return;
			}
			// 这个是 缩小到极限了
			if (nNewRectWidth < this.nMaxDisplayRectWidth && nNewRectheight < this.nMaxDisplayRectHeight) {
				return;
			}

			// Image coordinate under the point, found with the old scale; the point is in
			// display-box pixels.
			int nPosx1 = this.rgReduce.X + Convert.ToInt32(p.X * ((double)this.nImageWidth / this.nPanoramicDisplayWidth));
			int nPoxy1 = this.rgReduce.Y + Convert.ToInt32(p.Y * ((double)this.nImageHeight / this.nPanoramicDisplayHeight));

			this.nPanoramicDisplayWidth = Convert.ToInt32(nNewRectWidth);
			this.nPanoramicDisplayHeight = Convert.ToInt32(nNewRectheight);

			int nDisplayRectWidthOld = this.nDisplayRectWidth;
			int nDisplayRectHeightOld = this.nDisplayRectHeight;

			this.nDisplayRectWidth = (this.nPanoramicDisplayWidth > this.nMaxDisplayRectWidth) ? this.nMaxDisplayRectWidth : this.nPanoramicDisplayWidth;
			this.nDisplayRectHeight = (this.nPanoramicDisplayHeight > this.nMaxDisplayRectHeight) ? this.nMaxDisplayRectHeight : this.nPanoramicDisplayHeight;

			// The display box is centred, so when it grows the point's offset inside it grows by
			// half the change.
			int dx = p.X + ((this.nDisplayRectWidth - nDisplayRectWidthOld) >> 1);  // 在显示框中的位置
			int dy = p.Y + ((this.nDisplayRectHeight - nDisplayRectHeightOld) >> 1);
			double nRateImageVsRect_Width = Convert.ToDouble(this.nImageWidth) / nNewRectWidth;
			double nRateImageVsRect_Height = Convert.ToDouble(this.nImageHeight) / nNewRectheight;

			// 放大后缩放框的位置
			this.rgReduce.X = Convert.ToInt32((nPosx1 - (nRateImageVsRect_Width * dx)));
			this.rgReduce.Y = Convert.ToInt32((nPoxy1 - (nRateImageVsRect_Height * dy)));
			if (this.rgReduce.X <= 0) {
				this.rgReduce.X = 0;
			}
			if (this.rgReduce.Y <= 0) {
				this.rgReduce.Y = 0;
			}

			// Crop size is the display size in image pixels; the checks below slide the crop back
			// inside the image, stopping at 0 if the crop is larger than the image.
			this.rgReduce.Width = Convert.ToInt32(this.nDisplayRectWidth * nRateImageVsRect_Width);
			this.rgReduce.Height = Convert.ToInt32(this.nDisplayRectHeight * nRateImageVsRect_Height);
			if ((this.rgReduce.X + this.rgReduce.Width) > this.nImageWidth) {
				this.rgReduce.X = Math.Max(0, this.nImageWidth - this.rgReduce.Width);
			}
			if ((this.rgReduce.Y + this.rgReduce.Height) > this.nImageHeight) {
				this.rgReduce.Y = Math.Max(0, this.nImageHeight - this.rgReduce.Height);
			}
			// The cumulative rate changes only when a step was actually applied.
			this.nZoomRate *= rate;
		}

		virtual public void ZoomIn(Point CenterPoint)
		{
			try {
                // Steps stop once the cumulative rate reaches 5; from 1, seven steps give about
                // 4.77, so an eighth is still allowed and the top is about 5.96.
                if (nZoomRate < 5) {
					this.InternalZoom(CenterPoint, g_RatePerZoom);
				}
			} catch (Exception e) {
				Catcher.Show(e);
			}

		}

		virtual public void ZoomOut(Point CenterPoint)
		{

			try {
				// Steps of 0.8 run only while the cumulative rate is above 0.4, and InternalZoom
				// also refuses any step below the fitted size.
				if (nZoomRate > 0.4) {
					this.InternalZoom(CenterPoint, 0.8);
				}
			} catch (Exception e) {
				Catcher.Show( e);
			}

		}

		/// <summary>
		/// Drag deltas are display pixels, converted to image pixels by image size over panoramic
		/// size and subtracted, so dragging right or down moves the crop left or up; a positive
		/// delta changes the crop only when it is not already at the left or top edge.
		/// </summary>
		virtual public void Offset(int dx, int dy)
		{
			if (dx > 0)  // 右移
			{
				if (this.rgReduce.X != 0) {
					this.rgReduce.X -= Convert.ToInt32(Convert.ToDouble(this.nImageWidth) / this.nPanoramicDisplayWidth * dx);
				}
			} else {
				this.rgReduce.X -= Convert.ToInt32(Convert.ToDouble(this.nImageWidth) / this.nPanoramicDisplayWidth * dx);
			}
			if (dy > 0)  // 下移
			{
				if (this.rgReduce.Y != 0) {
					this.rgReduce.Y -= Convert.ToInt32(Convert.ToDouble(this.nImageHeight) / (double)this.nPanoramicDisplayHeight * dy);
				}
			} else {
				this.rgReduce.Y -= Convert.ToInt32(Convert.ToDouble(this.nImageHeight) / this.nPanoramicDisplayHeight * dy);
			}

			if (this.rgReduce.X <= 0) {
				this.rgReduce.X = 0;
			}
			if (this.rgReduce.Y < 0) {
				this.rgReduce.Y = 0;
			}
			if ((this.rgReduce.X + this.rgReduce.Width) > this.nImageWidth) {
				this.rgReduce.X = this.nImageWidth - this.rgReduce.Width;
			}
			if ((this.rgReduce.Y + this.rgReduce.Height) > this.nImageHeight) {
				this.rgReduce.Y = this.nImageHeight - this.rgReduce.Height;
			}
		}

		virtual public void Reset()
		{
			// Fits the image aspect ratio into the box. Example: image 2000x1000 (ratio 2) in an
			// 800x600 box: 800 is not more than 2 * 600, so the display becomes 800x400 and the
			// crop covers the whole image at rate 1.
			double nImageRate = Convert.ToDouble(this.nImageWidth) / this.nImageHeight; // 以原始图像计算纵横比
			if (this.nMaxDisplayRectWidth > nImageRate * this.nMaxDisplayRectHeight) // 最低限度长宽比大于图像的长宽比
			{
				this.nDisplayRectWidth = Convert.ToInt32(nImageRate * this.nMaxDisplayRectHeight);
				this.nDisplayRectHeight = this.nMaxDisplayRectHeight;
			} else {
				this.nDisplayRectWidth = this.nMaxDisplayRectWidth;
				this.nDisplayRectHeight = Convert.ToInt32(this.nMaxDisplayRectWidth / nImageRate);
			}
			this.nPanoramicDisplayWidth = this.nDisplayRectWidth;
			this.nPanoramicDisplayHeight = this.nDisplayRectHeight;
			this.rgReduce.X = 0;  // 缩放区域的初始位置
			this.rgReduce.Y = 0;  // 缩放区域的初始位置
			this.rgReduce.Width = this.nImageWidth;
			this.rgReduce.Height = this.nImageHeight;
			this.nZoomRate = 1;
		}

		virtual public Bitmap ReduceImage(Bitmap OriBmp)
		{
			// When rgReduce covers the whole image from the origin, as after Reset, ReduceDomain
			// returns the same bitmap rather than a copy; otherwise it returns a new cropped
			// bitmap, or null if the crop starts outside the image.
			return ImageOptSet.ReduceDomain(OriBmp, rgReduce);
		}

		public void Dispose()
		{

		}
	}
}

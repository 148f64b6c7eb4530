/*
 * Builds WPF geometries for rings, ring segments, arcs and text outlines, and fills a bitmap from
 * a set of points. The arc methods get their endpoints from GeometryHelper.GetPointOnCircle, which
 * takes angles in degrees. Because WPF's Y axis points down, those angles grow clockwise on
 * screen, which matches the SweepDirection.Clockwise used for every outer arc here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DALMELIO.Presentation.Shell.Common.Graphic.Helpers
{
	/// <summary>
	/// 绘图助手
	/// </summary>
	public class DrawingHelper
	{
		/// <summary>
		/// 创建环
		/// </summary>
		/// <param name="centerPoint">中心点</param>
		/// <param name="bigCircleRadius">大圆半径</param>
		/// <param name="smallCircleRadius">小圆半径</param>
		/// <returns></returns>
		public static Geometry CreateRing(Point centerPoint, double bigCircleRadius, double smallCircleRadius)
		{
			// A GeometryGroup fills with the EvenOdd rule by default, so the area covered by both
			// circles is left empty and the pair renders as a ring; this works whichever radius is
			// larger.
			var group = new GeometryGroup
			{
				Children ={
					new EllipseGeometry(centerPoint,bigCircleRadius,bigCircleRadius),
					new EllipseGeometry(centerPoint,smallCircleRadius,smallCircleRadius),
				}
			};
			// Freezing makes the group immutable, so it can be shared and used from other threads.
			group.Freeze();
			return group;
		}
		
		/// <summary>
		/// 创建弓形
		/// </summary>
		/// <param name="bigCirclefirstPoint"></param>
		/// <param name="bigCirclesecondPoint"></param>
		/// <param name="smallCirclefirstPoint"></param>
		/// <param name="smallCirclesecondPoint"></param>
		/// <param name="bigCircleRadius"></param>
		/// <param name="smallCircleRadius"></param>
		/// <param name="isLargeArc"></param>
		/// <returns></returns>
		public static Geometry CreateAnnulus(Point bigCirclefirstPoint, Point bigCirclesecondPoint, Point smallCirclefirstPoint, Point smallCirclesecondPoint, double bigCircleRadius, double smallCircleRadius, bool isLargeArc)
		{
			// Traces one closed outline. It runs clockwise along the big circle from
			// bigCirclefirstPoint to bigCirclesecondPoint, straight in to smallCirclesecondPoint,
			// then counterclockwise along the small circle back to smallCirclefirstPoint; IsClosed
			// adds the last straight edge back to the start. The same isLargeArc is used for both
			// arcs, so both arcs must fall on the same side of 180 degrees.
			var pathFigure = new PathFigure()
			{
				IsClosed = true,
				StartPoint = bigCirclefirstPoint,
			};
			var arc1 = new ArcSegment
			{
				Point = bigCirclesecondPoint,
				IsLargeArc = isLargeArc,
				Size = new Size(bigCircleRadius, bigCircleRadius),
				SweepDirection = SweepDirection.Clockwise,
			};
			pathFigure.Segments.Add(arc1);

			var line = new LineSegment
			{
				Point = smallCirclesecondPoint,
			};
			pathFigure.Segments.Add(line);

			var arc2 = new ArcSegment
			{
				Point = smallCirclefirstPoint,
				IsLargeArc = isLargeArc,
				Size = new Size(smallCircleRadius, smallCircleRadius),
				SweepDirection = SweepDirection.Counterclockwise,
			};
			pathFigure.Segments.Add(arc2);
			return new PathGeometry()
			{
				Figures = { pathFigure }
			};
		}
		
		/// <summary>
		/// 创建弧形
		/// </summary>
		/// <param name="firstPoint"></param>
		/// <param name="secondPoint"></param>
		/// <param name="radiusX"></param>
		/// <param name="radiusY"></param>
		/// <param name="isLargeArc"></param>
		/// <returns></returns>
		public static Geometry CreateArc(Point firstPoint, Point secondPoint, double radiusX, double radiusY, bool isLargeArc)
		{
			// The figure is open, so no line joins the ends. The arc always runs clockwise, and
			// isLargeArc picks which of the two possible clockwise arcs between the points is
			// drawn.
			var pathFigure = new PathFigure()
			{
				IsClosed = false,
				StartPoint = firstPoint,
			};

			pathFigure.Segments.Add(new ArcSegment
			{
				Point = secondPoint,
				IsLargeArc = isLargeArc,
				Size = new Size(radiusX, radiusY),
				SweepDirection = SweepDirection.Clockwise,
			});

			return new PathGeometry()
			{
				Figures = { pathFigure }
			};
		}

		public static Geometry CreateArc(Point centerPoint, double radius, double startAngle, double endAngle, bool isLargeArc)
		{
			// isLargeArc is not derived from the angles. Callers must pass true when the clockwise
			// sweep from startAngle to endAngle exceeds 180 degrees, for example 0 to 270.
			var pathFigure = new PathFigure()
			{
				IsClosed = false,
				StartPoint = GeometryHelper.GetPointOnCircle(centerPoint, radius, startAngle),
			};

			pathFigure.Segments.Add(new ArcSegment
			{
				Point = GeometryHelper.GetPointOnCircle(centerPoint, radius, endAngle),
				IsLargeArc = isLargeArc,
				Size = new Size(radius, radius),
				SweepDirection = SweepDirection.Clockwise,
			});

			return new PathGeometry()
			{
				Figures = { pathFigure }
			};
		}

		/// <summary>
		/// 高速填充位图
		/// </summary>
		/// <param name="_color">画笔颜色</param>
		/// <param name="bmpWidth">位图宽度</param>
		/// <param name="bmpHeight">位图高度</param>
		/// <param name="points">需要绘制的点集</param>
		/// <returns></returns>
		public static WriteableBitmap CreateWriteableBitmap(Color _color, int bmpWidth, int bmpHeight, IEnumerable<Point> points)
		{
			if (points == null)
				throw new ArgumentNullException("points");

			// Bgra32 gives four bytes per pixel in B, G, R, A order, matching the writes below.
			// Pixels that no point hits keep zero bytes and stay fully transparent.
			WriteableBitmap wb = new WriteableBitmap(bmpWidth, bmpHeight, 72d, 72d, PixelFormats.Bgra32, null);
			int backBufferLength = wb.BackBufferStride * wb.PixelHeight;
			int pixelStride = wb.BackBufferStride / wb.PixelWidth;
			int backBufferStride = wb.BackBufferStride;
			byte[] byteArr = new byte[backBufferLength];
			Rect viewPort = new Rect(new Size(bmpWidth, bmpHeight));
			// Points are handled in parallel. Each one writes only the four bytes of its own
			// pixel, and points landing on the same pixel write identical values.
			Parallel.ForEach(points, point =>
			{
				if (viewPort.Contains(point))
				{
					// Example: in a bitmap 10 pixels wide with stride 40 and pixelStride 4, the
					// point (3.7, 2.2) floors to column 3, row 2, giving index 3*4 + 2*40 = 92.
					int index = (int)(Math.Floor(point.X) * pixelStride + Math.Floor(point.Y) * backBufferStride);
					if (index >= 0 && index + 3 < byteArr.Length)
					{
						byteArr[index] = _color.B;
						byteArr[index + 1] = _color.G;
						byteArr[index + 2] = _color.R;
						// Alpha is always 0xff, so _color.A is ignored and every hit pixel is
						// opaque.
						byteArr[index + 3] = 0xff;
					}
				}
			});
			wb.Lock();  // 将 WriteableBitmap 对象锁定在内存中

			Marshal.Copy(byteArr, 0, wb.BackBuffer, byteArr.Length);  // 直接操作指针 相当于悬空指针，需要锁定内存后操作

			// 设置显示 PixRect 为整个 WriteableBitmap
			wb.AddDirtyRect(new Int32Rect(0, 0, wb.PixelWidth, wb.PixelHeight));
			// The copy and the dirty rect over the whole bitmap must both happen between Lock and
			// Unlock so that WPF redraws from the updated back buffer.
			wb.Unlock();
			return wb;
		}

		/// <summary>
		/// 创建文本路径
		/// </summary>
		/// <param name="txt">文本</param>
		/// <param name="origin">文本左上角位置</param>
		/// <param name="pixeldPerDip">DIP和像素的转换值</param>
		/// <param name="emSize">字体大小</param>
		/// <returns></returns>
		public static Geometry CreateGeometryFromText(string txt, Point origin, double pixeldPerDip, double emSize = 12d)
		{
			// Text is laid out left to right with the en-us culture, in the default font family at
			// Medium weight. The brush does not affect the returned outline, and pixeldPerDip must
			// come from the caller's display.
			var fontStyle = System.Windows.FontStyles.Normal;
			var fontWeight = System.Windows.FontWeights.Medium;
			var text = new FormattedText(
				txt,
				System.Globalization.CultureInfo.GetCultureInfo("en-us"),
				FlowDirection.LeftToRight,
				new Typeface(new FontFamily(), fontStyle, fontWeight, System.Windows.FontStretches.Normal),
				emSize,
				Brushes.Black,
				pixeldPerDip);
			return text.BuildGeometry(origin);
		}
	}
}

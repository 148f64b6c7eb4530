/*
 * Small factories for WPF pieces: shape templates as FrameworkElementFactory objects, brushes
 * built from path markup, and Thumb controls with a given size, alignment and cursor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DALMELIO.Presentation.Shell.Common.Graphic.Helpers
{
	public class ThumbHelper
	{
		/// <summary>
		/// 创建形状元素
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="fill">填充</param>
		/// <param name="stroke">边框</param>
		/// <param name="thickness">边框厚度</param>
		/// <returns></returns>
		public static FrameworkElementFactory CreateShapeElementFactory<T>(System.Windows.Media.Brush fill, System.Windows.Media.Brush stroke, double thickness = 2.0) where T : Shape
		{
			// Works for any Shape type T despite the variable name. Every element later created
			// from this factory gets these fill, stroke and thickness values.
			FrameworkElementFactory rectangleFactory = new FrameworkElementFactory(typeof(T));
			rectangleFactory.SetValue(Shape.FillProperty, fill);
			rectangleFactory.SetValue(Shape.StrokeProperty, stroke);
			rectangleFactory.SetValue(Shape.StrokeThicknessProperty, thickness);
			return rectangleFactory;
		}

		/// <summary>
		/// 从Xaml路径创建Geometry并且用drawingBrush包装，把drawingBrush当作Brush返回
		/// </summary>
		/// <param name="lan"></param>
		/// <param name="geometryBrush"></param>
		/// <returns></returns>
		public static Brush CreateBrushFromString(string lan, Brush geometryBrush)
		{
			var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Geometry));
			// The Geometry type converter parses path markup such as "M0,0 L10,0 L5,8 Z" and
			// throws if the string is not valid markup.
			var geometry = (Geometry)converter.ConvertFrom(lan);
			// The pen is transparent, so only the fill shows. Stretch.Fill scales the drawing to
			// fill the target area without keeping its proportions.
			return new DrawingBrush(new GeometryDrawing(geometryBrush, new Pen(new SolidColorBrush(Colors.Transparent), 2), geometry)) { Stretch = Stretch.Fill };
		}

		/// <summary>
		/// 创建
		/// </summary>
		/// <param name="horizontalAlignment"></param>
		/// <param name="verticalAlignment"></param>
		/// <param name="cursor"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <returns></returns>
		public static Thumb CreateThumb(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, System.Windows.Input.Cursor cursor, double width, double height)
		{
			return new Thumb()
			{
				Width = width,
				Height = height,
				HorizontalAlignment = horizontalAlignment,
				VerticalAlignment = verticalAlignment,
				Cursor = cursor,
			};
		}
	}
}

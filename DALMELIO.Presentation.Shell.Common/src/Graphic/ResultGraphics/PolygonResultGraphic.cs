/*
 * Draws a polygon result in one of two ways: as an outline through its points or, in
 * PolygonMode.Point, as a separate marker at every point. OnRender multiplies the fixed pixel
 * sizes by the inverse of the TransformToPixel scale and divides them by Zoom, then passes a
 * frozen pen to the static DrawPolygon. DrawPolygon puts all figures into one StreamGeometry,
 * freezes it and strokes it with a single DrawGeometry call, so all markers or the outline share
 * one pen. In Point mode the marker shape follows PointMode, and a PointMode that no branch
 * matches leaves the geometry empty.
 */
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    internal class PolygonResultGraphic : ResultGraphicBase<VPPolygon>
    {
        /// <summary>
        /// Marker half-size and inner circle radius in pixels, turned into drawing units in
        /// OnRender.
        /// </summary>
        private readonly double _radius = 6.0;
        private readonly double _innerCircleRadius = 3.0;

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The ratio below needs TransformToPixel; with none, nothing is drawn.
            if (TransformToPixel == null)
            {
                return;
            }

            base.OnRender(drawingContext);

            VPPolygon geometry = Geometry;

            double thickness = GetThickness();
            // The ratio is 1/s for a transform scaling lengths by s. With s = 4 and Zoom 2, the
            // marker radius becomes 6 × 0.25 / 2 = 0.75.
            double thicknessRatio = Thickness / this.TransformToPixel.Transform(new VPVector(Thickness, 0)).GetLength();
            double radius = _radius * thicknessRatio / Zoom;
            double circleRadius = _innerCircleRadius * thicknessRatio / Zoom;

            // One frozen pen strokes every figure in the geometry.
            Pen pen = new Pen(GetBrush(), thickness);
            pen.Freeze();

            DrawPolygon(drawingContext, geometry, thickness, radius, circleRadius, pen);
        }

        /// <summary>
        /// The thickness parameter only sizes SmallPlusSquare markers; the stroke width of every
        /// figure comes from pen.
        /// </summary>
        public static void DrawPolygon(DrawingContext drawingContext, VPPolygon geometry, double thickness, double radius, double innerCircleRadius, Pen pen)
        {
            // All figures are collected in this one geometry and stroked together at the end.
            StreamGeometry streamGeometry = new StreamGeometry();
            if (geometry.Mode == PolygonMode.Point)
            {
                // The using block closes the context before the geometry is frozen and drawn
                // below.
                using (StreamGeometryContext context = streamGeometry.Open())
                {
                    if (geometry.PointMode == PointMode.SmallPlusSquare)
                    {
                        // Thickness is halved to a half-side, so each small square is as wide as
                        // the pen. Example: thickness 2 gives a square from (x − 1, y − 1) to (x +
                        // 1, y + 1). Only this local copy changes, not the pen.
                        thickness = thickness / 2.0;
                        for (int i = 0; i < geometry.Points.Length; i++)
                        {
                            // The figure starts at the first corner and is closed, so all four
                            // sides of the square are stroked.
                            context.BeginFigure(
                            new Point(geometry.Points[i].X - thickness, geometry.Points[i].Y - thickness), true, true);
                            context.LineTo(new Point(geometry.Points[i].X - thickness, geometry.Points[i].Y - thickness), true, false);
                            context.LineTo(new Point(geometry.Points[i].X + thickness, geometry.Points[i].Y - thickness), true, false);
                            context.LineTo(new Point(geometry.Points[i].X + thickness, geometry.Points[i].Y + thickness), true, false);
                            context.LineTo(new Point(geometry.Points[i].X - thickness, geometry.Points[i].Y + thickness), true, false);
                        }
                    }
                    else if (geometry.PointMode == PointMode.Cross)
                    {
                        for (int i = 0; i < geometry.Points.Length; i++)
                        {
                            // Each point gets two open figures, forming a cross of half-length
                            // radius. isClosed false keeps their ends from being joined.
                            context.BeginFigure(
                                new Point(geometry.Points[i].X - radius, geometry.Points[i].Y), true, false);
                            context.LineTo(new Point(geometry.Points[i].X + radius, geometry.Points[i].Y), true, false);
                            context.BeginFigure(
                                new Point(geometry.Points[i].X, geometry.Points[i].Y - radius), true, false);
                            context.LineTo(new Point(geometry.Points[i].X, geometry.Points[i].Y + radius), true, false);
                        }
                    }
                    else if (geometry.PointMode == PointMode.PlusCircle)
                    {
                        for (int i = 0; i < geometry.Points.Length; i++)
                        {
                            // The full circle is built from two 180-degree arcs, from the right
                            // point to the left and back. WPF draws nothing for a single arc whose
                            // end equals its start.
                            context.BeginFigure(
                                new Point(geometry.Points[i].X + radius, geometry.Points[i].Y), false, true);
                            context.ArcTo(
                                new Point(geometry.Points[i].X - radius, geometry.Points[i].Y),
                                new Size(radius, radius), 0, false, SweepDirection.Clockwise, true, true);
                            context.ArcTo(
                                new Point(geometry.Points[i].X + radius, geometry.Points[i].Y),
                                new Size(radius, radius), 0, false, SweepDirection.Clockwise, true, true);
                        }
                    }
                    else if (geometry.PointMode == PointMode.PlusFilledCircle)
                    {
                        for (int i = 0; i < geometry.Points.Length; i++)
                        {
                            // This is the same two-arc circle as PlusCircle, started with isFilled
                            // true.
                            context.BeginFigure(
                                new Point(geometry.Points[i].X + radius, geometry.Points[i].Y), true, true);
                            context.ArcTo(
                                new Point(geometry.Points[i].X - radius, geometry.Points[i].Y),
                                new Size(radius, radius), 0, false, SweepDirection.Clockwise, true, true);
                            context.ArcTo(
                                new Point(geometry.Points[i].X + radius, geometry.Points[i].Y),
                                new Size(radius, radius), 0, false, SweepDirection.Clockwise, true, true);
                        }
                    }
                    else if (geometry.PointMode == PointMode.PlusCircleInnerCross)
                    {
                        for (int i = 0; i < geometry.Points.Length; i++)
                        {
                            // Cross lines of half-length radius come first, then a closed circle
                            // of innerCircleRadius, again made of two half-arcs.
                            context.BeginFigure(
                                new Point(geometry.Points[i].X - radius, geometry.Points[i].Y), true, false);
                            context.LineTo(new Point(geometry.Points[i].X + radius, geometry.Points[i].Y), true, false);
                            context.BeginFigure(
                                new Point(geometry.Points[i].X, geometry.Points[i].Y - radius), true, false);
                            context.LineTo(new Point(geometry.Points[i].X, geometry.Points[i].Y + radius), true, false);
                            context.BeginFigure(
                                new Point(geometry.Points[i].X + innerCircleRadius, geometry.Points[i].Y), true, true);
                            context.ArcTo(
                                new Point(geometry.Points[i].X - innerCircleRadius, geometry.Points[i].Y),
                                new Size(innerCircleRadius, innerCircleRadius), 0, false, SweepDirection.Clockwise, true, true);
                            context.ArcTo(
                                new Point(geometry.Points[i].X + innerCircleRadius, geometry.Points[i].Y),
                                new Size(innerCircleRadius, innerCircleRadius), 0, false, SweepDirection.Clockwise, true, true);
                        }
                    }
                    else if (geometry.PointMode == PointMode.PlusSquare)
                    {
                        for (int i = 0; i < geometry.Points.Length; i++)
                        {
                            // Each figure begins at the first corner, with no stroke from the
                            // centre, and is closed, so all four sides of the square are stroked.
                            context.BeginFigure(
                                new Point(geometry.Points[i].X - radius, geometry.Points[i].Y - radius), false, true);
                            context.LineTo(new Point(geometry.Points[i].X - radius, geometry.Points[i].Y - radius), false, false);
                            // The corners run (x − r, y − r), (x + r, y − r), (x + r, y + r), (x −
                            // r, y + r), a square of side 2 × radius.
                            context.LineTo(new Point(geometry.Points[i].X + radius, geometry.Points[i].Y - radius), true, false);
                            context.LineTo(new Point(geometry.Points[i].X + radius, geometry.Points[i].Y + radius), true, false);
                            context.LineTo(new Point(geometry.Points[i].X - radius, geometry.Points[i].Y + radius), true, false);
                        }
                    }
                    else if (geometry.PointMode == PointMode.PlusFilledSquare)
                    {
                        for (int i = 0; i < geometry.Points.Length; i++)
                        {
                            // As for PlusSquare, the closed figure starts at the first corner.
                            context.BeginFigure(
                                new Point(geometry.Points[i].X - radius, geometry.Points[i].Y - radius), true, true);
                            context.LineTo(new Point(geometry.Points[i].X - radius, geometry.Points[i].Y - radius), true, false);
                            // Same corner order as PlusSquare, but every segment here is stroked.
                            context.LineTo(new Point(geometry.Points[i].X + radius, geometry.Points[i].Y - radius), true, false);
                            context.LineTo(new Point(geometry.Points[i].X + radius, geometry.Points[i].Y + radius), true, false);
                            context.LineTo(new Point(geometry.Points[i].X - radius, geometry.Points[i].Y + radius), true, false);
                        }
                    }
                }
            }
            else
            {
                // Outline mode draws one figure through the points in array order. Points[0] is
                // read unconditionally, so Points must hold at least one point.
                using (StreamGeometryContext context = streamGeometry.Open())
                {
                    // IsClosed decides whether the last point is joined back to the first. With
                    // three points, a closed figure strokes a triangle and an open one only two
                    // sides.
                    context.BeginFigure(
                        new Point(geometry.Points[0].X, geometry.Points[0].Y), true, geometry.IsClosed);

                    // The loop starts at 1 because point 0 is already the figure's start.
                    for (int i = 1; i < geometry.Points.Length; i++)
                    {
                        context.LineTo(new Point(geometry.Points[i].X, geometry.Points[i].Y), true, false);
                    }
                }
            }
            // Freezing makes the finished geometry read-only, so WPF can render it without
            // tracking changes.
            streamGeometry.Freeze();
            // With a null brush only the pen strokes are painted, whatever each figure's isFilled
            // flag says.
            drawingContext.DrawGeometry(null, pen, streamGeometry);
        }
    }
}

/*
 * Hosts one pooled drawing visual per supported result graphic of a record view model and draws
 * each one in pixel coordinates, with pen widths scaled by Zoom. Setting RecordVM subscribes to
 * the record's change events and rebuilds the visuals, and adding or removing a result graphic
 * queues a rebuild on the main dispatcher. Update detaches handlers and returns the current
 * visuals to a static pool shared by all hosts, then takes fresh visuals and draws each through a
 * type dispatch to a per-shape draw method. A change of Zoom redraws the existing visuals in
 * place. A click selects the visual under the pointer and reports it to the record, and mouse
 * movement shows the graphic's tip in a tooltip. No visuals are built while RecordVM is null or
 * Zoom is NaN.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using System.Runtime.CompilerServices;
using System.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics;


namespace DALMELIO.Presentation.Shell.Common.Graphic.ResultGraphics
{
    public class VisualHost : FrameworkElement
    {
        /// <summary>
        /// Changing it moves the RecordChanged subscription from the old record to the new one and
        /// rebuilds all visuals; setting it to null leaves the host with no children.
        /// </summary>
        public static readonly DependencyProperty RecordVMProperty = DependencyProperty.Register("RecordVM", typeof(VPRecordViewModel), typeof(VisualHost), 
            new PropertyMetadata(null, new PropertyChangedCallback(RecordVMChanged)));

        /// <summary>
        /// NaN is the unset default: ZoomChanged, Update and CreateDrawingVisuals build nothing
        /// while Zoom is NaN, and every derived pen width, size and offset is divided by it.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(VisualHost),
           new PropertyMetadata(double.NaN, new PropertyChangedCallback(ZoomChanged)));

        #region Dependency Properties

        public VPRecordViewModel RecordVM
        {
            get { return (VPRecordViewModel)GetValue(RecordVMProperty); }
            set { SetValue(RecordVMProperty, value); }
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        #endregion 

        /// <summary>
        /// Child visuals of this element, one per drawn result graphic, in ResultGraphicsVMs order;
        /// VisualChildrenCount and GetVisualChild expose it to WPF, and its entries are cast to
        /// VPDrawingVisual throughout.
        /// </summary>
        private VisualCollection _visuals;

        /// <summary>
        /// Static, so one pool serves every VisualHost: Update returns visuals to it and
        /// CreateDrawingVisual takes them back out for a view model.
        /// </summary>
        private static VPDrawingVisualPool DrawingVisualPool = new VPDrawingVisualPool(9999999);

        private ToolTip _toolTip = new ToolTip();

        /// <summary>
        /// Width factor for the transparent second pen passed to the shape drawers; with a
        /// thickness of 0.4 that pen is 2 wide but paints nothing visible.
        /// </summary>
        protected double _backgroundThicknessRatio = 5;

        public VisualHost()
        {
            _visuals = new VisualCollection(this);
            this.IsHitTestVisible = true;
            // Replaces the tooltip from the field initializer with one that stays open until
            // MouseLeave closes it.
            _toolTip = new ToolTip { StaysOpen = true };
            this.MouseDown += VisualHost_MouseDown;
            this.MouseMove += VisualHost_MouseMove;
            // The tooltip closes only when the leave position hits nothing in this host; MouseMove
            // itself never closes it.
            this.MouseLeave += (sender, e) =>
            {
                var pt = e.GetPosition(this);
                var hitResultTest = VisualTreeHelper.HitTest(this, pt);
                if (hitResultTest == null)
                {
                    _toolTip.IsOpen = false;
                }
            };
        }

        /// <summary>
        /// Redraws the existing visuals with the new zoom. When the zoom had no value before, the
        /// visuals are built instead.
        /// </summary>
        private static void ZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is VisualHost graph))
                return;

            // Both values are read from the element, not from e, so the check uses the zoom value
            // that was just set.
            if (graph.RecordVM == null || double.IsNaN(graph.Zoom))
                return;

            // Update and CreateDrawingVisuals skip building while Zoom is NaN, so the set may be
            // empty or stale; a full Update brings it back in line with the record.
            if (double.IsNaN((double)e.OldValue))
            {
                graph.Update();
                return;
            }

            // In every other case the existing visuals are kept and each one is redrawn, and Draw
            // fetches a new thickness from the new Zoom. Graphics that were added or removed are
            // not picked up here.
            foreach (VPDrawingVisual visual in graph._visuals)
            {
                graph.Draw(visual);
            }
        }

        private static void RecordVMChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is VisualHost graph))
                return;

            //移除
            if (e.OldValue is VPRecordViewModel oldRecordVM)
            {
                // Detaching means a record that is no longer shown stops queuing rebuilds on this
                // host.
                oldRecordVM.RecordChanged -= graph.RecordVM_RecordChanged;
            }

            //添加
            if (e.NewValue is VPRecordViewModel recordVM)
            {
                recordVM.RecordChanged += graph.RecordVM_RecordChanged;
            }

            //更新
            graph.Update();
        }

        /// <summary>
        /// Only adding or removing a result graphic changes which visuals exist, so every other
        /// change mode is ignored here; IsSelected changes arrive through Vm_PropertyChanged
        /// instead.
        /// </summary>
        private void RecordVM_RecordChanged(VPRecord record, RecordChangeMode mode, object oldValue, object newValue)
        {
            if (mode == RecordChangeMode.AddResultGraphic || mode == RecordChangeMode.RemoveResultGraphic)
            {
                // Queued on the main dispatcher at render priority instead of running inline, so
                // the rebuild runs on that thread once the current work is done. Each event queues
                // its own Update.
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Render, new Action(() =>
                {
                    Update();
                }));
            }
        }

        /// <summary>
        /// Rebuilds the whole set. It detaches handlers from every current visual and returns each
        /// one to the pool. Then, when RecordVM is set and Zoom is not NaN, it takes and draws new
        /// visuals and subscribes to the PropertyChanged event of every result graphic.
        /// </summary>
        private void Update()
        {
            // The visuals are copied out first because the collection is cleared before they go
            // back to the pool.
            var removedDrawingVisuals = new List<VPDrawingVisual>();

            foreach (VPDrawingVisual visual in _visuals)
            {
                visual.Geometry.PropertyChanged -= Vm_PropertyChanged;
                removedDrawingVisuals.Add(visual);
            }

            // Clearing before Return detaches each visual from this host. A WPF visual can have
            // only one visual parent, and a pooled visual may next be handed to another host.
            _visuals.Clear();

            foreach (VPDrawingVisual visual in removedDrawingVisuals)
            {
                DrawingVisualPool.Return(visual);
            }

            // This check comes after the clear, so a null record or an unset zoom leaves the host
            // empty.
            if (RecordVM == null || double.IsNaN(Zoom))
                return;

            CreateDrawingVisuals();
            // Subscribes every result graphic, including types that CreateDrawingVisual skips; for
            // those, Vm_PropertyChanged finds no visual and draws nothing.
            foreach (VPGeometryViewModel vm in RecordVM.ResultGraphicsVMs)
            {

                vm.PropertyChanged += Vm_PropertyChanged;
            }
        }

        /// <summary>
        /// Redraws one visual when its view model's IsSelected changes, so its brush switches
        /// between Color and SelectedColor; other property names are ignored.
        /// </summary>
        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is VPGeometryViewModel vm)
            {
                if (e.PropertyName == "IsSelected")
                {
                    VPDrawingVisual tempVisual = null;

                    foreach (VPDrawingVisual visual in _visuals)
                    {
                        // Matches on ID and exact runtime type together, so a graphic of another
                        // type that shares the ID is not redrawn; only the first match is used.
                        if (visual?.Geometry?.ID == vm.ID && visual?.Geometry?.GetType() == vm.GetType())
                        {
                            tempVisual = visual;
                            break;
                        }
                    }

                    if (tempVisual != null)
                    {
                        Draw(tempVisual);
                    }
                }
            }
        }

        private void CreateDrawingVisuals()
        {
            // The same guard as in Update, for a call made on its own.
            if (RecordVM == null || double.IsNaN(Zoom))
                return;

            // Visuals are added in list order, and WPF renders later children above earlier ones.
            foreach (VPGeometryViewModel vm in RecordVM.ResultGraphicsVMs)
            {
                VPDrawingVisual visual = CreateDrawingVisual(vm);

                if (visual != null)
                {
                    _visuals.Add(visual);
                }
            }
        }

        /// <summary>
        /// Takes a pooled visual for supported view model types and draws it before it is added, so
        /// it already has content when it joins the tree. Returns null for other types or when the
        /// pool gives null.
        /// </summary>
        private VPDrawingVisual CreateDrawingVisual(VPGeometryViewModel vm)
        {
            VPDrawingVisual drawingVisual = null;

            // Twelve types are accepted, and `is` also accepts subclasses of each. A view model of
            // any other type gets no visual and is skipped by CreateDrawingVisuals.
            if (vm is VPCoordinateViewModel 
                || vm is VPArrowViewModel
                || vm is VPCaliperCircularArcViewModel 
                || vm is VPCaliperLineSegmentViewModel 
                || vm is VPCircularArcViewModel 
                || vm is VPCircleViewModel
                || vm is VPRectAffineViewModel
                || vm is VPPolygonViewModel
                || vm is VPPointViewModel
                || vm is VPEllipseViewModel
                || vm is VPLineSegmentViewModel
                || vm is VPLineViewModel
            )
            {
                drawingVisual = DrawingVisualPool.Get(vm);
            }

            if (drawingVisual != null)
            {
                Draw(drawingVisual);
            }

            return drawingVisual;
        }

        /// <summary>
        /// The first matching branch wins and `is` also matches subclasses, so if one of these
        /// types derives from another, the derived type must stay above it. A geometry that matches
        /// no branch keeps its old drawing.
        /// </summary>
        private void Draw(VPDrawingVisual visual)
        {
            VPGeometryViewModel vm = visual.Geometry;

            if (vm is VPLabelViewModel)
            {
                DrawLabel(visual);
            }
            else if (vm is VPCoordinateViewModel)
            {
                DrawCoordinate(visual);
            }
            else if (vm is VPCaliperCircularArcViewModel)
            {
                DrawCaliperCircularArc(visual);
            }
            else if (vm is VPCaliperLineSegmentViewModel)
            {
                DrawCaliperLineSegment(visual);
            }
            else if (vm is VPCircularArcViewModel)
            {
                DrawCircularArc(visual);
            }
            else if (vm is VPArrowViewModel)
            {
                DrawArrow(visual);
            }
            else if (vm is VPEllipseViewModel)
            {
                DrawEllipse(visual);
            }
            else if (vm is VPCircleViewModel)
            {
                DrawCircle(visual);
            }
            else if (vm is VPRectAffineViewModel)
            {
                DrawRectangle(visual);
            }
            else if (vm is VPLineSegmentViewModel)
            {
                DrawLineSegment(visual);
            }
            else if(vm is VPLineViewModel)
            {
                DrawLine(visual);
            }
            else if (vm is VPPolygonViewModel)
            {
                DrawPolygon(visual);
            }
            else if (vm is VPPointRViewModel)
            {
                DrawPointR(visual);
            }
            else if (vm is VPPointViewModel)
            {
                DrawPoint(visual);
            }
        }

        /// <summary>
        /// Sets the visual's transform and replaces its content with the circle, drawn with a
        /// visible pen, a transparent wide pen and an optional fill; DrawEllipse and DrawRectangle
        /// follow the same steps.
        /// </summary>
        private void DrawCircle(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPCircleViewModel vm))
                return;
            // The transform maps the graphic's space to pixels, and thickness is the pen width in
            // the graphic's own units; see GetTransformAndThickness.
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;
            // RenderOpen discards the previous drawing, so each Draw fully replaces the visual's
            // content.
            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(GetBrush(vm), thickness);
                // Frozen pens and brushes are immutable, and WPF can render them without tracking
                // changes.
                pen.Freeze();

                //转换后的画笔比较
                var pen2 = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
                pen2.Freeze();

                Brush brushInner = null;
                // No fill is drawn when FillColor is null or is a nine-character #AARRGGBB string
                // with alpha 00, such as "#00FF0000". A value like "#80FF0000" or a named color is
                // parsed, and a string the converter cannot parse makes it throw.
                if (vm.FillColor != null && !(vm.FillColor.Length == 9 && vm.FillColor.StartsWith("#00")))
                {
                    // Fill brushes are parsed on every draw and are not cached the way GetBrush
                    // results are.
                    brushInner = (Brush)_convertor.ConvertFromString(vm.FillColor);
                    brushInner.Freeze();
                }

                CircleResultGraphic.DrawCircle(dc, vm.Circle, pen, pen2, brushInner);
            }
        }

        /// <summary>
        /// The same steps as DrawCircle, drawing vm.Ellipse through EllipseResultGraphic.
        /// </summary>
        private void DrawEllipse(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPEllipseViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;
            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(GetBrush(vm), thickness);
                pen.Freeze();

                //转换后的画笔比较
                var pen2 = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
                pen2.Freeze();

                Brush brushInner = null;
                if (vm.FillColor != null && !(vm.FillColor.Length == 9 && vm.FillColor.StartsWith("#00")))
                {
                    brushInner = (Brush)_convertor.ConvertFromString(vm.FillColor);
                    brushInner.Freeze();
                }
                EllipseResultGraphic.DrawEllipse(dc, vm.Ellipse, pen, pen2, brushInner);
            }
        }

        /// <summary>
        /// The same steps as DrawCircle, drawing vm.RectAffine through RectAffineResultGraphic.
        /// </summary>
        private void DrawRectangle(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPRectAffineViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;
            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(GetBrush(vm), thickness);
                pen.Freeze();

                //转换后的画笔比较
                var pen2 = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
                pen2.Freeze();

                Brush brushInner = null;
                if (vm.FillColor != null && !(vm.FillColor.Length == 9 && vm.FillColor.StartsWith("#00")))
                {
                    brushInner = (Brush)_convertor.ConvertFromString(vm.FillColor);
                    brushInner.Freeze();
                }

                RectAffineResultGraphic.DrawRectAffine(dc, vm.RectAffine, pen, pen2, brushInner);
            }
        }

        /// <summary>
        /// Uses only the visible pen, with no transparent pen and no fill.
        /// </summary>
        private void DrawPolygon(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPPolygonViewModel vm))
                return;

            var (transform, thickness) = GetTransformAndThickness(vm);

            // P and Q scale with the pen at 6 and 3 times thickness over Geometry.Thickness; with
            // Geometry.Thickness 2 and thickness 0.5, P is 1.5 and Q is 0.75.
            var P = 6 * thickness / vm.Geometry.Thickness;
            var Q = 3 * thickness / vm.Geometry.Thickness;

            visual.Transform = transform;
            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(GetBrush(vm), thickness);
                pen.Freeze();
                PolygonResultGraphic.DrawPolygon(dc, vm.Polygon, thickness, P, Q, pen);
            }
        }

        /// <summary>
        /// Passes the pen together with its brush, plus P and Q computed as in DrawPolygon.
        /// </summary>
        private void DrawPoint(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPPointViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;
            var P = 6 * thickness / vm.Geometry.Thickness;
            var Q = 3 * thickness / vm.Geometry.Thickness;
            using (DrawingContext dc = visual.RenderOpen())
            {
                //画笔比例
                var brush = GetBrush(vm);
                var pen = new Pen(brush, thickness);
                pen.Freeze();
                
                PointResultGraphic.DrawPoint(dc, vm.Point, pen, brush, P, Q, thickness);
            }
        }

        /// <summary>
        /// Like DrawPoint, and it also passes a fixed shadow offset and a delta derived from the
        /// pixel scale.
        /// </summary>
        private void DrawPointR(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPPointRViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;
            var P = 6 * thickness / vm.Geometry.Thickness;
            var Q = 3 * thickness / vm.Geometry.Thickness;

            #region 计算方向的偏移量

            //points world
            double length = vm.Geometry.Thickness / transform.Matrix.Transform(new Vector(vm.Geometry.Thickness, 0)).Length;

            //一个像素下Alpha的值
            double delta = 8 * length / Zoom;

            //偏移量，沿着扫描方向的阴影偏移
            double shadowOffsetLentgh = 30;

            #endregion
            
            // length is T divided by the length of the vector (T, 0) after the matrix, which is
            // world units per pixel; the WPF vector transform ignores the offset. delta is 8
            // pixels in world units at the current zoom, so with (2, 0) mapping to length 8 and
            // Zoom 2, length is 0.25 and delta is 1. The shadow offset of 30 is passed unscaled.
            using (DrawingContext dc = visual.RenderOpen())
            {
                //画笔比例
                var brush = GetBrush(vm);
                var pen = new Pen(brush, thickness);
                pen.Freeze();

                PointRResultGraphic.DrawPoint(dc, vm.Point, pen, brush, P, Q, thickness, shadowOffsetLentgh, delta);
            }
        }

        /// <summary>
        /// Text, position, rotation, alignment and font family come straight from the view model;
        /// only the font size is scaled.
        /// </summary>
        private void DrawLabel(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPLabelViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm); 
            visual.Transform = transform;
            using (DrawingContext dc = visual.RenderOpen())
            {
                var brush = GetBrush(vm);

                // BackColor is parsed on every draw without caching, and a value the converter
                // cannot parse makes it throw.
                var backBrush = (Brush)_convertor.ConvertFromString(vm.BackColor);
                backBrush.Freeze();

                var pen = new Pen(brush, thickness);
                pen.Freeze();


                // The font size scales like the pen: FontSize 12, Geometry.Thickness 2 and
                // thickness 0.5 give 3.
                var fontSize = vm.FontSize * thickness / vm.Geometry.Thickness;

                LabelResultGraphic.DrawLabel(visual, dc, vm.Text, vm.X, vm.Y, vm.Rotation, 
                    vm.Alignment, fontSize, brush, backBrush, vm.FontFamily);
            }
        }

        /// <summary>
        /// Computes length and delta the same way as DrawPointR, then hands the VPArrow geometry to
        /// ArrowResultGraphic.
        /// </summary>
        private void DrawArrow(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPArrowViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm); 
            visual.Transform = transform;

            #region 计算方向的偏移量

            //points world
            double length = vm.Geometry.Thickness / transform.Matrix.Transform(new Vector(vm.Geometry.Thickness, 0)).Length;

            //一个像素下Alpha的值
            double delta = 8 * length / Zoom;

            //偏移量，沿着扫描方向的阴影偏移
            double shadowOffsetLentgh = 30;

            #endregion

            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(GetBrush(vm), thickness);
                pen.Freeze();
                // The `as` cast gives null when vm.Geometry is not a VPArrow.
                ArrowResultGraphic.DrawArrow(dc, vm.Geometry as VPArrow, pen, shadowOffsetLentgh, delta);
            }
        }

        private void DrawLine(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPLineViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;
            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(GetBrush(vm), thickness);
                pen.Freeze();
                //转换后的画笔比较
                var pen2 = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
                pen2.Freeze();

                //points world
                double length = 99999 * vm.Geometry.Thickness / transform.Matrix.Transform(new Vector(vm.Geometry.Thickness, 0)).Length;

                // length is the fixed factor times world units per pixel, and dividing by Zoom
                // puts it in the same per-screen-pixel units as delta elsewhere;
                // LineResultGraphic.DrawLine receives it as given.
                length = length / Zoom;

                LineResultGraphic.DrawLine(dc, vm.Line, pen, pen2, length);
            }
        }

        /// <summary>
        /// Computes length and delta the same way as DrawPointR, then draws with both pens.
        /// </summary>
        private void DrawLineSegment(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPLineSegmentViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;

            #region 计算方向的偏移量

            //points world
            double length = vm.Geometry.Thickness / transform.Matrix.Transform(new Vector(vm.Geometry.Thickness, 0)).Length;

            //一个像素下Alpha的值
            double delta = 8 * length / Zoom;

            //偏移量，沿着扫描方向的阴影偏移
            double shadowOffsetLentgh = 30;

            #endregion

            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(GetBrush(vm), thickness);
                pen.Freeze();

                //转换后的画笔比较
                var pen2 = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
                pen2.Freeze();

                LineSegmentResultGraphic.DrawLineSegment(dc, vm.LineSegment, pen, pen2, shadowOffsetLentgh, delta);
            }
        }

        private void DrawCaliperLineSegment(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPCaliperLineSegmentViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;
            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(GetBrush(vm), thickness);
                pen.Freeze();

                //转换后的画笔比较
                var pen2 = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
                pen2.Freeze();

                var rotation = (new VPVector(vm.EndX - vm.StartX, vm.EndY - vm.StartY) / vm.Count / 2).Rotation;

                //偏移量，沿着扫描方向的阴影偏移
                double shadowOffsetLentgh = 30;

                //points world
                double length = vm.Geometry.Thickness / transform.Matrix.Transform(new Vector(vm.Geometry.Thickness, 0)).Length;

                //一个像素下Alpha的值
                double delta = 8 * length / Zoom;

                // Here delta comes before the shadow offset, which is the reverse of the order
                // used in DrawLineSegment's call.
                CaliperLineSegmentResultGraphic.DrawCaliperLineSegment(dc, vm.CaliperLine, pen, pen2, delta, shadowOffsetLentgh);
            }
        }

        private void DrawCircularArc(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPCircularArcViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;
            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(GetBrush(vm), thickness);
                pen.Freeze();

                //转换后的画笔比较
                var pen2 = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
                pen2.Freeze();

                CircularArcResultGraphic.DrawCircularArc(dc, vm.CircularArc, pen, pen2);
            }
        }

        /// <summary>
        /// The same steps as DrawCaliperLineSegment, drawing vm.CaliperCircular through
        /// CaliperCircularArcResultGraphic with delta before the shadow offset.
        /// </summary>
        private void DrawCaliperCircularArc(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPCaliperCircularArcViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;
            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(GetBrush(vm), thickness);
                pen.Freeze();

                //转换后的画笔比较
                var pen2 = new Pen(Brushes.Transparent, thickness * _backgroundThicknessRatio);
                pen2.Freeze();

                var rotation = (vm.AngleSpan / vm.Count) / 2;

                //偏移量，沿着扫描方向的阴影偏移
                double shadowOffsetLentgh = 30;

                //points world
                double length = vm.Geometry.Thickness / transform.Matrix.Transform(new Vector(vm.Geometry.Thickness, 0)).Length;

                //一个像素下Alpha的值
                double delta = 8 * length / Zoom;

                CaliperCircularArcResultGraphic.DrawCaliperCircularArc(dc, vm.CaliperCircular, pen, pen2, delta, shadowOffsetLentgh);
            }
        }

        private void DrawCoordinate(VPDrawingVisual visual)
        {
            if (!(visual.Geometry is VPCoordinateViewModel vm))
                return;
            var (transform, thickness) = GetTransformAndThickness(vm);
            visual.Transform = transform;
            using (DrawingContext dc = visual.RenderOpen())
            {
                var brush = GetBrush(vm);
                var pen = new Pen(brush, thickness);
                pen.Freeze();

                // length is world units per pixel, as in DrawPointR, and each size below is a
                // pixel count times length over Zoom.
                var length = vm.Geometry.Thickness / transform.Matrix.Transform(new Vector(vm.Geometry.Thickness, 0)).Length;
                var radius = 30;

                var arrowHeight = 8 * length / Zoom;
                var arrowShadowOffsetHeight = radius * length / Zoom;

                // scaleLength is (30 + 8) × length / Zoom. With length 0.25 and Zoom 1,
                // arrowHeight is 2, arrowShadowOffsetHeight is 7.5, scaleLength is 9.5 and
                // scaleShadowOffsetLength is 3.
                var scaleLength = arrowShadowOffsetHeight + 8 * length / Zoom;

                var scaleShadowOffsetLength = 12 * length / Zoom;

                // radius is passed as the raw 30 alongside the scaled values.
                CoordinateResultGraphic.DrawCoordinate(visual, dc, vm.Coordinate, pen, brush,
                    arrowHeight, radius, arrowShadowOffsetHeight, scaleLength, scaleShadowOffsetLength);
            }
        }

        /// <summary>
        /// Gets the transform from the graphic's SpaceName to "Pixel" through the record's image,
        /// plus a pen width in that graphic's units. It is reached only through existing visuals,
        /// and Update creates those only when RecordVM is set.
        /// </summary>
        private (MatrixTransform transform, double thickness) GetTransformAndThickness(VPGeometryViewModel vm)
        {
            var ps2wcsTransform = RecordVM.Image.GetTransform(vm.SpaceName, "Pixel");
            // Copied element by element into a WPF MatrixTransform that is assigned to the visual.
            var transform = new MatrixTransform(
                 ps2wcsTransform.M11, ps2wcsTransform.M12,
                 ps2wcsTransform.M21, ps2wcsTransform.M22,
                 ps2wcsTransform.OffsetX, ps2wcsTransform.OffsetY);

            // T² / |M·(T,0)| / Zoom equals T divided by (pixels per unit × Zoom). With T = 2, (2,
            // 0) mapping to length 8 and Zoom 0.5, this gives 4 / 8 / 0.5 = 1, which the visual's
            // transform widens to 4 pixels, and a view scaled by 0.5 shows it as 2, which is T.
            var thickness = Math.Pow(vm.Geometry.Thickness, 2) / ps2wcsTransform.Transform(new VPVector(vm.Geometry.Thickness, 0.0)).GetLength() / Zoom;

            return (transform, thickness);
        }

        /// <summary>
        /// A shared parser for color strings, used by GetBrush and by the fill and background
        /// brushes.
        /// </summary>
        readonly System.Windows.Media.BrushConverter _convertor = new System.Windows.Media.BrushConverter();

        /// <summary>
        /// A per-host cache of frozen brushes keyed by color string; entries are never removed.
        /// </summary>
        readonly Dictionary<string, Brush> _brushDic = new Dictionary<string, Brush>();

        /// <summary>
        /// Returns the brush for SelectedColor when the view model is selected and for Color
        /// otherwise, parsing each distinct string only once. A null color string throws from the
        /// dictionary lookup.
        /// </summary>
        public Brush GetBrush(VPGeometryViewModel vm)
        {
            Brush brush = null;

            var color = vm.IsSelected ? vm.SelectedColor : vm.Color;

            if (!_brushDic.ContainsKey(color))
            {
                brush = (Brush)_convertor.ConvertFromString(color);

                // Frozen before caching, so the same instance can be shared by every pen and
                // visual.
                brush.Freeze();

                _brushDic.Add(color, brush);
            }
            else
            {
                brush = _brushDic[color];
            }

            return brush;
        }

        /// <summary>
        /// HitTest returns the topmost visual under the point. A hit on a drawing visual is
        /// selected locally first, redrawing all visuals, and is then reported to the record
        /// through SelectResultGraphic.
        /// </summary>
        private void VisualHost_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(this);

            if (VisualTreeHelper.HitTest(this, p).VisualHit is VPDrawingVisual visual)
            {
                SelectVisual(visual);
                RecordVM.SelectResultGraphic(visual.Geometry);
            }
        }

        /// <summary>
        /// Only opens or updates the tooltip; moving off a graphic leaves it open until MouseLeave.
        /// </summary>
        private void VisualHost_MouseMove(object sender, MouseEventArgs e)
        {
            var p = e.GetPosition(this);

            if (VisualTreeHelper.HitTest(this, p).VisualHit is VPDrawingVisual visual)
            {
                // A null Geometry leaves the tooltip with null content.
                _toolTip.Content = visual.Geometry?.Tip;
                _toolTip.IsOpen = true;
            }
        }

        /// <summary>
        /// Selects each visual whose Geometry.ID equals the clicked one, deselects all others, and
        /// redraws every visual; with IDs 1, 2 and 3 and a click on 2, only 2 stays selected.
        /// Unlike Vm_PropertyChanged, it compares the ID only and not the type.
        /// </summary>
        private void SelectVisual(VPDrawingVisual visual)
        {
            if (visual == null)
                return;
            foreach (VPDrawingVisual drawingVisual in _visuals)
            {
                if (visual != null)
                {
                    if (drawingVisual.Geometry.ID == visual.Geometry.ID)
                    {
                        drawingVisual.Geometry.IsSelected = true;
                        Draw(drawingVisual);
                        continue;
                    }
                    else
                    {
                        drawingVisual.Geometry.IsSelected = false;
                        Draw(drawingVisual);
                    }
                }
                else
                {
                    if (drawingVisual.Geometry.IsSelected)
                    {
                        drawingVisual.Geometry.IsSelected = false;
                        Draw(drawingVisual);
                    }
                }
            }
        }

        /// <summary>
        /// Clears and redraws only the visuals that share the ID and are currently selected; all
        /// others are left untouched.
        /// </summary>
        private void UnselectVisual(VPDrawingVisual visual)
        {
            if (visual == null)
                return;
            foreach (VPDrawingVisual drawingVisual in _visuals)
            {
                if (drawingVisual.Geometry.ID == visual.Geometry.ID && drawingVisual.Geometry.IsSelected)
                {
                    drawingVisual.Geometry.IsSelected = false;
                    Draw(drawingVisual);
                }
            }
        }

        /// <summary>
        /// Deselects and redraws every visual, including those already unselected; with no visuals
        /// it does nothing.
        /// </summary>
        public void ClearSelection()
        {
            foreach (VPDrawingVisual drawingVisual in _visuals)
            {
                drawingVisual.Geometry.IsSelected = false;
                Draw(drawingVisual);
            }
        }

        /// <summary>
        /// Together with GetVisualChild, this lets WPF render and hit test the children held in
        /// _visuals.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return _visuals.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            // An index outside 0 to Count − 1 throws.
            if (index < 0 || index >= _visuals.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            return _visuals[index];
        }
    }
}

/*
 * Draws a curve from a start point on an atom thumbnail to the mouse while the user drags, and on
 * release may connect two atoms. The constructor adds the adorner to the canvas's adorner layer
 * and captures the mouse, so the adorner receives the moves and the release. OnMouseMove records
 * the end point and invalidates, so OnRender redraws a Bezier curve. OnMouseUp releases capture,
 * removes the adorner and hit-tests the canvas at the release point. The hit-test filter does the
 * connecting: a thumbnail other than the start one becomes the target, and the source atom comes
 * from the start view model or, for a branch, from the matching sub-atom.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Windows.Infrastructure.Utilities;
using IAtom = DALMELIO.Models.Base.Specific.Procedure.IAtom;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    public class ManualConnectorAdorner : Adorner
    {
        private Canvas _canvas;

        private AtomThumbnail _startAtomThumbnail;

        private AdornerLayer _adorner;

        private Point? _startPoint;

        /// <summary>
        /// Stays null until the first mouse move, so nothing is drawn before then.
        /// </summary>
        private Point? _endPoint;

        private Pen _pen;
        public ManualConnectorAdorner(Canvas adornedElement, AtomThumbnail startAtomThumbnail, Point startPoint) : base(adornedElement)
        {
            _canvas = adornedElement;
            _startAtomThumbnail = startAtomThumbnail;
            _startPoint = startPoint;
            _adorner = AdornerLayer.GetAdornerLayer(_canvas);
            // A 2-pixel pen whose brush is parsed from a hex colour string.
            _pen = new Pen(new BrushConverter().ConvertFromString("#808489") as SolidColorBrush, 2);
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this._canvas);
            // Without an adorner layer the adorner is neither shown nor given mouse capture, so it
            // gets no moves or release.
            if (adornerLayer != null)
            {
                adornerLayer.Add(this);
                // 鼠标捕获
                this.CaptureMouse();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Capture is taken again if it was lost, so the drag keeps tracking the pointer.
            if (!this.IsMouseCaptured)
            {
                this.CaptureMouse();
            }
            _endPoint = e.GetPosition(_canvas);
            this.InvalidateVisual();
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();
            }
            // Removing the adorner ends the drawn curve whether or not a connection results.
            _adorner?.Remove(this);
            System.Windows.Point hitPoint = e.GetPosition(_canvas);
            // All the work happens in the filter callback; the result callback only continues the
            // walk.
            VisualTreeHelper.HitTest(_canvas, new HitTestFilterCallback(HitTestFilterHandler),
                new HitTestResultCallback(HitTestResultHandler), new PointHitTestParameters(hitPoint)
            );
        }
        private  HitTestFilterBehavior HitTestFilterHandler(DependencyObject potentialHitTestTarget)
        {
            // For the canvas, ContinueSkipSelf tests its children but not the canvas itself.
            if (!(potentialHitTestTarget is Canvas))
            {
                if (potentialHitTestTarget is AtomThumbnail potentialHitTestAtomThumbnail)
                {
                    // Releasing over the start thumbnail creates no connector.
                    if (_startAtomThumbnail != potentialHitTestAtomThumbnail)
                    {
                        if (_startAtomThumbnail.DataContext is AtomThumbnailViewModel startAtomThumbnailViewModel)
                        {
                            if (potentialHitTestAtomThumbnail.DataContext is AtomThumbnailViewModel atomThumbnailViewModel)
                            {
                                // Targets whose AtomType is None are not connected.
                                if (atomThumbnailViewModel.AtomType != AtomType.None)
                                {
                                    IAtom? sourceAtom = null;
                                    if (startAtomThumbnailViewModel.AtomType == AtomType.Branch)
                                    {
                                        if (startAtomThumbnailViewModel is BranchAtomThumbnailViewModel branchAtomThumbnailViewModel)
                                        {
                                            // The drag's start point, converted with
                                            // GeomTools.ToDPoint, selects the sub-atom whose
                                            // connector start point is equal to it. If none
                                            // matches, the source stays null and nothing is
                                            // connected.
                                            var subAtomThumbnail = branchAtomThumbnailViewModel.SubAtoms.FirstOrDefault(a => a.AdornerConnectorStartPoint.Equals(GeomTools.ToDPoint(_startPoint!.Value)))!;
                                            if (subAtomThumbnail != null)
                                            {
                                                sourceAtom = subAtomThumbnail.Atom;
                                            }
                                        }
                                    }
                                    else
                                        sourceAtom = startAtomThumbnailViewModel.Atom;
                                    // The connector has SignalTypeEnum.None and goes on the page
                                    // that owns the source atom. If no owner page is found,
                                    // nothing is added.
                                    if (sourceAtom != null)
                                    {
                                        var flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
                                        var currentPage = flowPageService.FlowPageSet.GetOwnerPage(sourceAtom);
                                        currentPage?.AddConnector(sourceAtom, atomThumbnailViewModel.Atom, DALMELIO.Models.Base.Specific.Procedure.SignalTypeEnum.None);
                                    }
                                }
                            }
                        }


                    }

                    // Any AtomThumbnail reached stops the whole hit test, connected or not, so at
                    // most one thumbnail is handled per release.
                    return HitTestFilterBehavior.Stop;

                }

            }
            else
                return HitTestFilterBehavior.ContinueSkipSelf;
            // Other elements return Continue, so their children are still visited.
            return HitTestFilterBehavior.Continue;
        }

        private HitTestResultBehavior HitTestResultHandler(HitTestResult result)
        {
            return HitTestResultBehavior.Continue;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // Both points must be set, so the curve appears only after the first mouse move.
            if (_startPoint != null && _endPoint != null)
            {
                dc.DrawGeometry(Brushes.Transparent, _pen, GetGeometry(_startPoint!.Value, _endPoint!.Value));
            }
        }

        private Geometry GetGeometry(Point startPoint, Point endPoint)
        {
            var pathGeometry = new PathGeometry();
            var pathFigure = new PathFigure();
            var segment = new BezierSegment();
            pathFigure.StartPoint = startPoint;

            // Control points sit a quarter of the horizontal distance in from each end. Example:
            // start (0,0) and end (100,40) give hrz 25, with control points (25,0) and (75,40).
            // Because of Abs, a leftward drag from (100,0) to (0,40) puts them at (125,0) and
            // (-25,40).
            double hrz = Math.Abs(endPoint.X - startPoint.X) * 0.25f;
            var p2 = new Point(startPoint.X + hrz, startPoint.Y);
            var p3 = new Point(endPoint.X - hrz, endPoint.Y);
            segment.Point1 = p2;
            segment.Point2 = p3;
            segment.Point3 = endPoint;
            pathFigure.Segments.Add(segment);
            pathGeometry.Figures.Add(pathFigure);
            return pathGeometry;
        }
    }
}

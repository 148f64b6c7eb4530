/*
 * Lets the user edit a polygon region of interest by dragging one thumb per vertex. The vertices
 * live in an observable Points collection, and each change rebuilds the drawn Polygon and, unless
 * turned off, moves and resizes the ROI so the points' bounding box sits at the local origin. A
 * vertex drag calls UpdatePoint, which accepts a new position only if the bounding box stays
 * larger than ROIMinimalSize in both directions. Vertex thumbs are created once per adorner, so
 * any collection change other than a replacement removes the adorner. Setting PolygonBound scales
 * every vertex from the origin.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    public class PolygonAdorner : ResizableAdorner
    {
        /// <summary>
        /// One thumb is created per vertex present at construction, and this count never changes
        /// afterwards. Each thumb rotates about its own center so it can follow the ROI angle.
        /// </summary>
        public PolygonAdorner( PolygonROI adorned ) : base( adorned )
        {
            foreach( var pt in adorned.Points )
            {
                polygonPointThumbs.Add( CreateAndRegistResizeThumb(
                    Cursors.SizeAll, HorizontalAlignment.Center, VerticalAlignment.Center ) );
            }
            DoSomethingForAllResizeThumbs( t =>
            {
                t.RenderTransform = new RotateTransform( 0.0, ThumbSize / 2, ThumbSize / 2 );
            } );
        }

        protected override void ArrangeResizeThumb()
        {
            // The thumb angle is the ROI's own rotation plus the rotation in its DomainTransform.
            // Each vertex thumb is then placed on the point at the same index, so Points must hold
            // at least as many entries as there are thumbs.
            DoSomethingForAllResizeThumbs( t =>
                ( ( RotateTransform )t.RenderTransform ).Angle =
                    ( ( RotateROIBase )mROIBase ).RotateAngle + GeometryHelper.GetAngleFromMatrix( mROIBase.DomainTransform.Matrix ) );
            for( int i = 0; i < polygonPointThumbs.Count; i++ )
            {
                ArrangeThumb( polygonPointThumbs[ i ], mPolygonROI.Points[ i ] );
            }
        }

        protected override void OnResizeDragDelta( Thumb thumb, DragDeltaEventArgs e )
        {
            double deltH = 0;
            double deltV = 0;

            // Moves no larger than MinimalDelt are dropped and the rest are rounded to whole
            // units. For example, a change of 2.6 becomes 3, and when both axes round to nothing
            // the drag is ignored.
            if( Math.Abs( e.HorizontalChange ) > MinimalDelt )
            {
                deltH = Math.Round( e.HorizontalChange );
            }
            if( Math.Abs( e.VerticalChange ) > MinimalDelt )
            {
                deltV = Math.Round( e.VerticalChange );
            }

            if( deltH == 0 && deltV == 0 )
            {
                return;
            }
            // A thumb that is not a vertex thumb gives -1 and is left alone.
            int index = polygonPointThumbs.IndexOf( thumb );

            if( index >= 0 )
            {
                Point pt = mPolygonROI.Points[ index ];
                mPolygonROI.UpdatePoint( index, new Point( pt.X + deltH, pt.Y + deltV ) );
                // Update runs even when UpdatePoint rejected the move, so the thumbs snap back to
                // the stored point.
                Update();
            }
        }

        protected override FrameworkElementFactory CreateMoveThumbShape()
        {
            var ret = ThumbHelper.CreateShapeElementFactory<Polygon>( Brushes.Transparent, MoveThumbColor );
            ret.SetValue( Shape.StrokeDashArrayProperty, new DoubleCollection( new double[]{ 2, 2 } ) );
            // The dashed outline reads the PointCollection the polygon has right now. The ROI
            // replaces that collection on every change, which is why Update rebuilds the template.
            ret.SetValue( Polygon.PointsProperty, ( ( Polygon )mPolygonROI.ROIElement ).Points );
            return ret;
        }
        protected internal override void Update()
        {
            mMoveThumb.Template = CreateThumbTemplate();
            base.Update();
        }

        private PolygonROI mPolygonROI => mROIBase as PolygonROI;
        protected readonly List<Thumb> polygonPointThumbs = new List<Thumb>();
    }

    public class PolygonROI: RotateROIBase
    {
        public PolygonROI()
        {
            // Each instance gets its own point collection instead of the shared metadata default.
            SetCurrentValue( PointsProperty, new ObservableCollection<Point>() );
        }

        #region
        private static void OnRotateAnglePropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var polygonROI = ( PolygonROI )d;

            if( e.OldValue is ObservableCollection<Point> points )
            {
                WeakEventManager<ObservableCollection<Point>, NotifyCollectionChangedEventArgs>.RemoveHandler( points, "CollectionChanged", polygonROI.OnPolygonPointsChanged );
            }
            if( e.NewValue is ObservableCollection<Point> points2 )
            {
                WeakEventManager<ObservableCollection<Point>, NotifyCollectionChangedEventArgs>.AddHandler( points2, "CollectionChanged", polygonROI.OnPolygonPointsChanged );
                if( polygonROI.mPolygon != null )
                {
                    polygonROI.mPolygon.Points = new PointCollection( points2 );
                }
            }
        }

        private static void OnPolygonBoundPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var polygonROI = ( PolygonROI )d;
            if( polygonROI.mPolygon == null )
            {
                return;
            }

            // Ignored until the polygon exists and for sizes not larger than ROIMinimalSize. Only
            // the width and height are used: the points are scaled from (0,0), and the rect's
            // position has no effect.
            if( e.NewValue is Rect rect && rect.Height > polygonROI.ROIMinimalSize && rect.Width > polygonROI.ROIMinimalSize )
            {
                polygonROI.RemoveAdorner();
                polygonROI.FillToRect( rect );
            }
        }
        #endregion

        #region override
        protected override Shape CreateROI()
        {
            if( mPolygon == null )
            {
                // The polygon receives a copy of the points, and OnPolygonPointsChanged replaces
                // that copy on each change.
                mPolygon = new Polygon
                {
                    Points = new PointCollection( Points )
                };
            }

            return mPolygon;
        }

        protected override AdornerBase CreateAdorner()
        {
            return new PolygonAdorner( this );
        }

        public override void RemoveAdorner()
        {
            // Drops the reference after the base removes the adorner, because a PolygonAdorner's
            // vertex thumbs are fixed when it is built.
            base.RemoveAdorner();
            Adorner = null;
        }
        #endregion

        /// <summary>
        /// Checks the candidate on a copy and commits it only if the bounding box stays larger than
        /// ROIMinimalSize on both axes. For example, (0,0),(40,0),(40,30) with the last point moved
        /// to (40,2) gives a 40×2 box, which is kept only if 2 exceeds ROIMinimalSize. The commit
        /// is a Replace, so the adorner survives.
        /// </summary>
        public void UpdatePoint( int index, Point pt )
        {
            if( index < 0 || index >= Points.Count )
            {
                return;
            }

            var newSource = new List<Point>( Points );
            newSource[ index ] = pt;
            if( TryGetPointsBound( newSource, out Rect bound ) && bound.Width > ROIMinimalSize && bound.Height > ROIMinimalSize )
            {
                Points[ index ] = pt;
            }
        }

        private void OnPolygonPointsChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            if( mPolygon == null )
            {
                return;
            }
            // A Replace keeps the adorner during vertex drags. Adding, removing or resetting
            // points changes the vertex count, so the adorner is removed.
            if( e.Action != NotifyCollectionChangedAction.Replace )
            {
                RemoveAdorner();
            }
            mPolygon.Points = new PointCollection( Points );

            if( mIsAutoUpdatePolygonRect )
            {
                UpdatePolygonRect();
            }
        }

        /// <summary>
        /// Moves the ROI edges onto the points' bounding box and shifts the points so the box
        /// starts at (0,0). For example, a box from (5,3) to (50,40) in a 60×40 shape leaves the
        /// bottom alone, calls ResizeROITop(3) and moves the points up by 3, then moves them left
        /// by 5 with ResizeROILeft(5), and finally calls ResizeROIRight(-10). Both the box and the
        /// rect are captured before any resize.
        /// </summary>
        protected internal void UpdatePolygonRect()
        {
            if( !TryGetPointsBound( Points.ToList(), out Rect bound ) )
            {
                return;
            }

            var rect = new Rect( 0, 0, ShapeWidth, ShapeHeight );
            var bottomDelt = bound.Bottom - rect.Bottom;
            var topDelt = bound.Top - rect.Top;
            var leftDelt = bound.Left - rect.Left;
            var rightDelt = bound.Right - rect.Right;
            if( bottomDelt != 0 )
            {
                ResizeROIBottom( bottomDelt );
            }
            if( topDelt != 0 )
            {
                // The shift loop writes to Points, and each write raises CollectionChanged. The
                // flag stops those events from calling this method again partway through.
                mIsAutoUpdatePolygonRect = false;
                ResizeROITop( topDelt );
                for( int i = 0; i < Points.Count; i++ )
                {
                    Points[ i ] = new Point( Points[ i ].X, Points[ i ].Y + ( rect.Top - bound.Top ) );
                }
                mIsAutoUpdatePolygonRect = true;
            }
            if( leftDelt != 0 )
            {
                mIsAutoUpdatePolygonRect = false;
                for( int i = 0; i < Points.Count; i++ )
                {
                    Points[ i ] = new Point( Points[ i ].X - bound.Left + rect.Left, Points[ i ].Y );
                }
                mIsAutoUpdatePolygonRect = true;
                ResizeROILeft( leftDelt );
            }
            if( rightDelt != 0 )
            {
                ResizeROIRight( rightDelt );
            }
        }

        /// <summary>
        /// Returns false for a null or empty list. A single point gives a rect of zero size at that
        /// point.
        /// </summary>
        internal bool TryGetPointsBound( List<Point> points, out Rect rect )
        {
            if( points == null || points.Count() == 0 )
            {
                rect = default;
                return false;
            }

            double left = points[ 0 ].X;
            double top = points[ 0 ].Y;
            double right = points[ 0 ].X;
            double bottom = points[ 0 ].Y;
            foreach( var pt in points )
            {
                if( pt.X > right )
                {
                    right = pt.X;
                }
                if( pt.Y > bottom )
                {
                    bottom = pt.Y;
                }
                if( pt.X < left )
                {
                    left = pt.X;
                }
                if( pt.Y < top )
                {
                    top = pt.Y;
                }
            }
            rect = new Rect( new Point( left, top ), new Point( right, bottom ) );
            return true;
        }

        internal void FillToRect( Rect rect )
        {
            // The scale factor is the target size divided by the current shape size. For example,
            // a ShapeWidth of 100 and a rect width of 150 give 1.5.
            double zoomX = rect.Width / ShapeWidth;
            double zoomY = rect.Height / ShapeHeight;
            ZoomPolygon( zoomX, zoomY, new Point( 0.0, 0.0 ) );
        }

        /// <summary>
        /// Each point goes through UpdatePoint one at a time, so each check already sees the points
        /// scaled before it. For example, (20,10) scaled by 1.5 and 2 about (0,0) becomes (30,20).
        /// </summary>
        internal void ZoomPolygon( double zoomX, double zoomY, Point zoomOrign )
        {
            for( int i = 0; i < Points.Count; i++ )
            {
                UpdatePoint( i, new Point( ( Points[ i ].X - zoomOrign.X ) * zoomX + zoomOrign.X,
                    ( Points[ i ].Y - zoomOrign.Y ) * zoomY + zoomOrign.Y ) );
            }
        }

        public ObservableCollection<Point> Points
        {
            get => ( ObservableCollection<Point> )GetValue( PointsProperty );
            set => SetValue( PointsProperty, value );
        }

        public Rect PolygonBound
        {
            get => ( Rect )GetValue( PolygonBoundProperty );
            set => SetValue( PolygonBoundProperty, value );
        }

        /// <summary>
        /// The default collection in the metadata is shared by all instances, which is why the
        /// constructor assigns a fresh one. OnRotateAnglePropertyChanged is the callback that
        /// reacts to Points being replaced.
        /// </summary>
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register( "Points", typeof( ObservableCollection<Point> ), typeof( PolygonROI ),
                new FrameworkPropertyMetadata( new ObservableCollection<Point>(), FrameworkPropertyMetadataOptions.Inherits, OnRotateAnglePropertyChanged ) );

        public static readonly DependencyProperty PolygonBoundProperty =
            DependencyProperty.Register( "PolygonBound", typeof( Rect ), typeof( PolygonROI ),
                new FrameworkPropertyMetadata( new Rect( new Size( 100, 100 ) ), FrameworkPropertyMetadataOptions.Inherits, OnPolygonBoundPropertyChanged ) );
        /// <summary>
        /// Set to false while UpdatePolygonRect shifts points itself, so those writes do not start
        /// another bound update.
        /// </summary>
        private bool mIsAutoUpdatePolygonRect = true;

        private Polygon mPolygon;
    }
}

/*
 * Draws a line region of interest between a start and an end point, with caliper rectangles whose
 * width, height and hidden indices are passed to an RLine shape. Dependency-property callbacks
 * keep that shape, the center point and the ROI width in step when a value changes, and each
 * callback skips the shape while it is still null. CreateROI has to run before RefreshROI, because
 * RefreshROI writes to the shape without a null check. Handle drags from the adorner come back
 * through the resize and move methods, which set the dependency properties and so go through the
 * same callbacks.
 */
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using System.Windows;
using DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Collections.Generic;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
	public class LineROI: ROIBase
	{
		/// <summary>
		/// Forwards the new start point to the shape, then sets the ROI width to the line length.
		/// For example, a start of (0,0) with an end of (30,40) gives a width of 50.
		/// </summary>
		private static void OnStartPointPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			if( e.NewValue is Point value )
			{
				var lineROI = ( LineROI )d;
				lineROI.SetStartPoint( value );

				lineROI.UpdateCenterPoint();
				lineROI.SetROIWidth( GeometryHelper.GetDistance( value, lineROI.EndPoint ) );
			}
		}

		private static void OnEndPointPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			if( e.NewValue is Point value )
			{
				var lineROI = ( LineROI )d;
				lineROI.SetEndPoint( value );
				lineROI.UpdateCenterPoint();
				// Mirrors the start-point callback, so the width always equals the current segment
				// length, whichever end moved.
				lineROI.SetROIWidth( GeometryHelper.GetDistance( ( Point )e.NewValue, lineROI.StartPoint ) );
			}
		}

		private static void OnCaliperCountPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			// Only an int value triggers a rebuild, because the adorner's height thumbs depend on
			// the caliper count.
			if( e.NewValue is int )
			{
				var lineROI = ( LineROI )d;
				lineROI.UpdateAfterCaliperCountChanged();
			}
		}

		/// <summary>
		/// The value is stored even when the shape does not exist yet, and RefreshROI passes it on
		/// later. The adorner is refreshed in either case so its thumbs follow the new rectangle
		/// size.
		/// </summary>
		private static void OnRectangleWidthPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			if( e.NewValue is double value )
			{
				var lineROI = ( LineROI )d;
				if( lineROI.mShape != null )
				{
					lineROI.mShape.RectangleWidth = value;
				}
				lineROI.Adorner?.Update();
			}
		}

		private static void OnRectangleHeightPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			if( e.NewValue is double value )
			{
				var lineROI = ( LineROI )d;
				if( lineROI.mShape != null )
				{
					lineROI.mShape.RectangleHeight = value;
				}
				lineROI.Adorner?.Update();
			}
		}

		private static void OnHideRectanglesPropertyPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			// Only a List<int> value is forwarded to the shape and the adorner. Any other
			// IEnumerable<int> is still stored in the property but causes no update here.
			if( e.NewValue is List<int> value )
			{
				var lineROI = ( LineROI )d;
				if( lineROI.mShape != null )
				{
					lineROI.mShape.HideRectangles = value;
				}
				lineROI.Adorner?.Update();
			}
		}

		public Point StartPoint
		{
			get => ( Point )GetValue( StartPointProperty );
			set => SetValue( StartPointProperty, value );
		}

		public Point EndPoint
		{
			get => ( Point )GetValue( EndPointProperty );
			set => SetValue( EndPointProperty, value );
		}

		public int CaliperCount
		{
			get => ( int )GetValue( CaliperCountProperty );
			set => SetValue( CaliperCountProperty, value );
		}

		public double RectangleWidth
		{
			get => ( double )GetValue( RectangleWidthProperty );
			set => SetValue( RectangleWidthProperty, value );
		}

		public double RectangleHeight
		{
			get => ( double )GetValue( RectangleHeightProperty );
			set => SetValue( RectangleHeightProperty, value );
		}

		public IEnumerable<int> HideRectangles
		{
			get => ( IEnumerable<int> )GetValue( HideRectanglesProperty );
			set => SetValue( HideRectanglesProperty, value );
		}

		public Point ArrowPoint0
		{
			get => ( Point )GetValue( ArrowPoint0Property );
			set => SetValue( ArrowPoint0Property, value );
		}

		public Point ArrowPoint1
		{
			get => ( Point )GetValue( ArrowPoint1Property );
			set => SetValue( ArrowPoint1Property, value );
		}

		#region overrides
		/// <summary>
		/// Creates the shape only once. Its Height and Width are bound to ShapeHeight and
		/// ShapeWidth of this ROI, which is used as the DataContext, so later calls return the same
		/// instance.
		/// </summary>
		protected override Shape CreateROI()
		{
			if( mShape == null )
			{
				mShape = new RLine();
				var slWidthBinding = new Binding( "ShapeHeight" );
				mShape.SetBinding( HeightProperty, slWidthBinding );
				var slHightBinding = new Binding( "ShapeWidth" );
				mShape.SetBinding( WidthProperty, slHightBinding );
				mShape.DataContext = this;
			}

			return mShape;
		}

		public override void RemoveShape()
		{
			base.RemoveShape();
		}

		protected override AdornerBase CreateAdorner()
		{
			return new LineAdorner( this );
		}

		public override void AddAdorner()
		{
			base.AddAdorner();
			// Refreshes the adorner right after it is attached, so the thumbs are placed from the
			// current geometry and not from defaults.
			Adorner?.Update();
		}

		/// <summary>
		/// Copies every geometric value into the shape before the base refresh. It assumes mShape
		/// already exists.
		/// </summary>
		protected internal override void RefreshROI()
		{
			mShape.StartPoint = StartPoint;
			mShape.EndPoint = EndPoint;
			mShape.RectangleHeight = RectangleHeight;
			mShape.RectangleWidth = RectangleWidth;
			base.RefreshROI();
		}

		/// <summary>
		/// Returns the midpoint of the segment. For example, (0,0) and (10,4) give (5,2).
		/// </summary>
		protected override Point GetCenterPoint()
		{
			return new Point( ( StartPoint.X + EndPoint.X ) / 2, ( StartPoint.Y + EndPoint.Y ) / 2 );
		}

		/// <summary>
		/// Moves only the start point, and only horizontally. The move is dropped when the new
		/// length would not exceed ROIMinimalSize, so the line cannot collapse below the minimum.
		/// </summary>
		public override void ResizeROILeft( double deltH )
		{
			var location = new Point( StartPoint.X + deltH, StartPoint.Y );

			if( GeometryHelper.GetDistance( location, EndPoint ) > ROIMinimalSize )
			{
				StartPoint = location;
			}
		}

		public override void ResizeROIRight( double deltH )
		{
			var location = new Point( EndPoint.X + deltH, EndPoint.Y );

			if( GeometryHelper.GetDistance( StartPoint, location ) > ROIMinimalSize )
			{
				EndPoint = location;
			}
		}
		#endregion overrides

		#region IManipulable
		/// <summary>
		/// Setting the property here runs OnStartPointPropertyChanged, which updates the shape, the
		/// center and the width.
		/// </summary>
		public void MoveStartPoint( Point newLocation )
		{
			StartPoint = newLocation;
		}

		public void MoveEndPoint( Point newLocation )
		{
			EndPoint = newLocation;
		}

		/// <summary>
		/// The left handle shrinks the width by deltH and the height by deltV. Each axis is applied
		/// only when the result stays above its zoom-derived minimum, so one axis can change while
		/// the other is refused.
		/// </summary>
		public void ResizeRectangleLeft( double deltH, double deltV )
		{
			if( RectangleWidth - deltH > MinRectangleWidth )
			{
				RectangleWidth -= deltH;
			}
			if( deltV != 0 && RectangleHeight - deltV > MinRectangleHeight )
			{
				RectangleHeight -= deltV;
			}
		}

		/// <summary>
		/// Unlike the left handle, a positive deltH widens the rectangle here. The height rule is
		/// the same as for the left handle: deltV is subtracted from it.
		/// </summary>
		public void ResizeRectangleRight( double deltH, double deltV )
		{
			if( RectangleWidth + deltH > MinRectangleWidth )
			{
				RectangleWidth += deltH;
			}
			if( deltV != 0 && RectangleHeight - deltV > MinRectangleHeight )
			{
				RectangleHeight -= deltV;
			}
		}
		#endregion IManipulable

		private void SetStartPoint( Point pt )
		{
			if( mShape == null )
			{
				return;
			}
			mShape.StartPoint = pt;
		}

		private void SetEndPoint( Point pt )
		{
			if( mShape == null )
			{
				return;
			}
			mShape.EndPoint = pt;
		}

		private void UpdateAfterCaliperCountChanged()
		{
			// The adorner is removed here and, if it was shown, added again; its height thumbs
			// are regenerated for the new count.
			var hadAdorner = mIsAddAdorner;
			RemoveAdorner();

			if( hadAdorner )
			{
				AddAdorner();
			}

			if( Adorner == null )
			{
				// There is no adorner to update when it was not shown before the count changed.
				return;
			}

			( ( LineAdorner )Adorner ).UpdateResizeHeightThumbs();
		}

		/// <summary>
		/// The minimum rectangle size is derived from the zoom factors, so the limit on screen
		/// follows the current zoom.
		/// </summary>
		internal double MinRectangleHeight => ( double )( 2 / TransformZoomY );
		internal double MinRectangleWidth => ( double )( 2 / TransformZoomX );

		public static readonly DependencyProperty StartPointProperty =
			DependencyProperty.Register( nameof( StartPoint ),
										 typeof( Point ),
										 typeof( LineROI ),
										 new FrameworkPropertyMetadata(
											 new Point(),
											 FrameworkPropertyMetadataOptions.Inherits,
											 OnStartPointPropertyChanged ) );

		public static readonly DependencyProperty EndPointProperty =
			DependencyProperty.Register( nameof( EndPoint ),
										 typeof( Point ),
										 typeof( LineROI ),
										 new FrameworkPropertyMetadata(
											 new Point(),
											 FrameworkPropertyMetadataOptions.Inherits,
											 OnEndPointPropertyChanged ) );

		public static readonly DependencyProperty CaliperCountProperty =
			DependencyProperty.Register( nameof( CaliperCount ),
										 typeof( int ),
										 typeof( LineROI ),
										 new FrameworkPropertyMetadata(
											 0,
											 FrameworkPropertyMetadataOptions.Inherits,
											 OnCaliperCountPropertyChanged ) );

		/// <summary>
		/// RectangleWidth and RectangleHeight both default to 10.
		/// </summary>
		public static readonly DependencyProperty RectangleWidthProperty =
			DependencyProperty.Register( nameof( RectangleWidth ),
										 typeof( double ),
										 typeof( LineROI ),
										 new FrameworkPropertyMetadata(
											 10.0,
											 FrameworkPropertyMetadataOptions.Inherits,
											 OnRectangleWidthPropertyChanged ) );
		public static readonly DependencyProperty RectangleHeightProperty =
			DependencyProperty.Register( nameof( RectangleHeight ),
										 typeof( double ),
										 typeof( LineROI ),
										 new FrameworkPropertyMetadata(
											 10.0,
											 FrameworkPropertyMetadataOptions.Inherits,
											 OnRectangleHeightPropertyChanged ) );
		public static readonly DependencyProperty HideRectanglesProperty =
			DependencyProperty.Register( nameof( HideRectangles ),
										 typeof( IEnumerable<int> ),
										 typeof( LineROI ),
										 new FrameworkPropertyMetadata(
											 new List<int>(),
											 FrameworkPropertyMetadataOptions.Inherits,
											 OnHideRectanglesPropertyPropertyChanged ) );
		/// <summary>
		/// The arrow points have no change callback, so setting them has no effect on the shape or
		/// the adorner in this class.
		/// </summary>
		public static readonly DependencyProperty ArrowPoint0Property =
			DependencyProperty.Register( nameof( ArrowPoint0 ), typeof( Point ), typeof( LineROI ), new PropertyMetadata( new Point() ) );
		public static readonly DependencyProperty ArrowPoint1Property =
			DependencyProperty.Register( nameof( ArrowPoint1 ), typeof( Point ), typeof( LineROI ), new PropertyMetadata( new Point() ) );

		/// <summary>
		/// Stays null until CreateROI runs, and every callback that touches it checks for that.
		/// </summary>
		internal RLine mShape;
	}
}

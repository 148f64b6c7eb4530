/*
 * Rectangle ROI drawn as one lazily created CaliperRectangle, with corner handles from
 * RectangleAdorner. The size setters push width or height into that shape; RefreshROI pushes both
 * and translates the ROI back when its shape center has drifted from CenterPoint. The inheritable
 * IsShowArrow property is forwarded to the shape.
 */
using System.Windows;
using System.Windows.Shapes;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    public class RectangleROI : RotateROIBase
    {
        #region Property

        public bool IsShowArrow
        {
            get { return (bool)GetValue(IsShowArrowProperty); }
            set { SetValue(IsShowArrowProperty, value); }
        }
        #endregion

        #region Dependency Property

        //数据依赖属性
        public static readonly DependencyProperty IsShowArrowProperty =
            DependencyProperty.Register("IsShowArrow", typeof(bool), typeof(RectangleROI),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, OnRotateAnglePropertyChanged));
        #endregion

        #region Member Fields
        private CaliperRectangle mPath;

        #endregion

        /// <summary>
        /// Despite its name, this is the IsShowArrow change callback; it writes the new value onto
        /// mPath, so the shape must already exist.
        /// </summary>
        private static void OnRotateAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RectangleROI roi = (RectangleROI)d;
            if (e.NewValue is bool b)
            {
                roi.mPath.IsShowArrow = b;
            }
        }

        protected override Shape CreateROI()
        {
            // Repeated calls return the same shape, so mPath and what the base class draws stay
            // one object.
            if (mPath == null)
            {
                mPath = new CaliperRectangle();
            }
            return mPath;
        }

        protected override AdornerBase CreateAdorner()
        {
            return new RectangleAdorner(this);
        }

        protected internal override void RefreshROI()
        {
            mPath.RectangleWidth = ShapeWidth;
            mPath.RectangleHeight = ShapeHeight;

            Point currentPoint = GetCenterPoint();
            // Exact Point comparison; CenterPoint (50,50) with current center (48,53) gives
            // Translate(2,-3), moving the ROI back onto CenterPoint.
            if (CenterPoint != currentPoint)      //中心有所变化需要移动规则
            {
                Translate(CenterPoint.X - currentPoint.X, CenterPoint.Y - currentPoint.Y, true);
            }
        }

        protected override void SetROIHeight(double height)
        {
            // Heights at or below ROIMinimalSize are ignored, keeping the previous value;
            // otherwise the adorner is refreshed so its thumbs follow.
            if (height <= ROIMinimalSize) return;
            mPath.RectangleHeight = height;
            Adorner?.Update();
        }

        protected override void SetROIWidth(double width)
        {
            if (width <= ROIMinimalSize) return;
            mPath.RectangleWidth = width;
            Adorner?.Update();
        }

        public override void SetInLimitRect()
        {
        }

        public RectangleROI()
        {

        }

    }
}

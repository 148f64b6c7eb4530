/*
 * Draws a blue coordinate-axis ROI whose displayed size is tied to the zoom, while its rotation
 * and skew live in the base Transform matrix. CreateROI builds the single CoordinateAxis shape
 * once, with lengths and font size derived from the current zoom. The refresh methods re-derive
 * those values whenever the matrix or view changes. Changing Skew rebuilds the matrix so the X
 * axis keeps its rotation and the Y axis leans by the extra skew angle. GetCenterPoint and both
 * refresh methods dereference mAxisPath, so CreateROI must have run before any of them.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    /// 坐标系ROI
    /// </summary>
    public class CoordinateAxisROI : RotateROIBase
    {
        /// <summary>
        /// Created once by CreateROI and reused by GetCenterPoint and the refresh methods.
        /// </summary>
        private CoordinateAxis mAxisPath;

        public double Skew
        {
            get { return (double)GetValue(SkewProperty); }
            set { SetValue(SkewProperty, value); }
        }

        public static readonly DependencyProperty SkewProperty =
            DependencyProperty.Register("Skew", typeof(double), typeof(CoordinateAxisROI),
                new PropertyMetadata(default(double), OnSkewPropertyChanged));

        /// <summary>
        /// Splits the current matrix into scales and an X-axis rotation in degrees. It then writes
        /// a new matrix whose first row is the X axis at that rotation and whose second row is the
        /// Y axis at rotation plus skew. With rotation 0 and skew 30, M21 = -0.5 sy and M22 is
        /// about 0.866 sy, so only the Y axis tilts. The offsets are carried over unchanged.
        /// </summary>
        private static void OnSkewPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var roi = (CoordinateAxisROI)d;
            double skew = (double)e.NewValue;
            // Wraps the stored value into (-360, 360); C# % keeps the sign, so 370 becomes 10 and
            // -370 becomes -10. The matrix below is built from the new value read above, not from
            // this wrapped one.
            roi.Skew = roi.Skew % 360;
            VPTransform trans = new VPTransform(roi.Transform.Matrix.M11, roi.Transform.Matrix.M12, roi.Transform.Matrix.M21, roi.Transform.Matrix.M22, roi.Transform.Matrix.OffsetX, roi.Transform.Matrix.OffsetY);
            double sx = trans.ScaleX;
            double sy = trans.ScaleY;
            double rotation = trans.RotationX;
            double rotation2 = trans.RotationX + skew;
            roi.Transform.Matrix = new Matrix(sx * Math.Cos(rotation / 180.0 * Math.PI), sx * Math.Sin(rotation / 180.0 * Math.PI), -sy * Math.Sin(rotation2 / 180.0 * Math.PI), sy * Math.Cos(rotation2 / 180.0 * Math.PI), roi.Transform.Matrix.OffsetX, roi.Transform.Matrix.OffsetY);
        }

        protected override Shape CreateROI()
        {
            if (mAxisPath == null)
            {
                mAxisPath = new CoordinateAxis
                {
                    FontSize = FontSize,
                    XAxisLength = AxisLengthX,
                    YAxisLength = AxisLengthY,
                    XAxisRotationAngle = 0,
                    YAxisRotationAngle = 90
                };
                mAxisPath.Stroke = Brushes.Blue;
            }
            return mAxisPath;
        }

        protected override AdornerBase CreateAdorner()
        {
            return new CoordinateAxisAdorner(this);
        }

        /// <summary>
        /// Divided by the zoom so a higher zoom gives a smaller value, e.g. zoom 2 gives 6. The
        /// axis lengths below follow the same rule with 95.
        /// </summary>
        private double FontSize
        {
            get
            {
                return 12 / TransformZoomX;
            }
        }
        public double OriginOffsetX
        {
            get
            {
                return 0 / TransformZoomX;
            }
        }

        public double OriginOffsetY
        {
            get
            {
                return 0 / TransformZoomY;
            }
        }

        public double AxisLengthX
        {
            get
            {
                return 95 / TransformZoomX;
            }
        }
        public double AxisLengthY
        {
            get
            {
                return 95 / TransformZoomY;
            }
        }

        /// <summary>
        /// The axis origin in shape coordinates, mapped through Transform to where it lands on the
        /// canvas.
        /// </summary>
        protected override Point GetCenterPoint()
        {
            return Transform.Transform(mAxisPath.OriginPoint);
        }

        protected override void RefreshROIOnMatrixChanged()
        {
            mAxisPath.FontSize = FontSize;
            mAxisPath.XAxisLength = AxisLengthX;
            mAxisPath.YAxisLength = AxisLengthY;
        }
        /// <summary>
        /// Resizes the axis for the current zoom, then only shifts the ROI so its mapped origin
        /// matches CenterPoint. For example, an origin mapped to (12,8) with CenterPoint (10,10)
        /// gives a translation of (-2, 2).
        /// </summary>
        protected internal override void RefreshROI()
        {

            mAxisPath.FontSize = FontSize;
            mAxisPath.XAxisLength = AxisLengthX;
            mAxisPath.YAxisLength = AxisLengthY;

            //覆盖基类,不要旋转和缩放, 因为本模块已经在别处实现了旋转和缩放
            Point point = GetCenterPoint();

            //坐标系固定, 不跟随图片刷新而需要改变ShapeWidth和ShapeHeight, 原图刷新ShapeWidth和ShapeHeight要跟随图片改变
            if (CenterPoint != point)
                Translate(CenterPoint.X - point.X, CenterPoint.Y - point.Y, true);
        }

        /// <summary>
        /// Left empty, so width and height requests from the base class never change the axis.
        /// </summary>
        protected override void SetROIHeight(double height)
        {

        }

        protected override void SetROIWidth(double width)
        {

        }

        /// <summary>
        /// Parses path-markup text into a Geometry through the type converter registered for
        /// Geometry.
        /// </summary>
        private Geometry CreateGeometryFromString(string lan)
        {
            return (Geometry)System.ComponentModel.TypeDescriptor.GetConverter(typeof(Geometry)).ConvertFrom(lan);
        }
    }
}

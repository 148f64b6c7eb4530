/*
 * Supplies an ellipse ROI whose shape is a single Path, built lazily from the shared
 * "ellipseStyle" resource, with EllipseAdorner providing its editing thumbs.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.Adorners;
using DALMELIO.Presentation.Shell.Common.Graphic.ControlBases.ROI;
using DALMELIO.Presentation.Shell.Common.Graphic.Common;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    /// 椭圆ROI
    /// </summary>
    public class EllipseROI : RotateROIBase
    {
        private Path mPath;

        /// <summary>
        /// 创建椭圆形状
        /// </summary>
        /// <returns></returns>
        protected override Shape CreateROI()
        {
            if (mPath == null)
            {
                // The style must exist; without it creation throws instead of returning an
                // unstyled shape, and mPath stays null so the next call tries again.
                if (GeometryResourceManager.Instance.TryGetStyle("ellipseStyle",out var style))
                {
                    // Fill makes the ellipse geometry fill ShapeWidth and ShapeHeight.
                    mPath = new Path { Style = style,Stretch = Stretch.Fill };
                }
                else
                {
                    throw new Exception("缺少必要的Style");
                }
            }
            // Repeat calls return the same Path instance.
            return mPath;
        }

        /// <summary>
        /// 创建椭圆Adorner
        /// </summary>
        /// <returns></returns>
        protected override AdornerBase CreateAdorner()
        {
            return new EllipseAdorner(this);
        }
    }
}

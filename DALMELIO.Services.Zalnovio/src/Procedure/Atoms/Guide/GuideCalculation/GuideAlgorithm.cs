/*
 * Planar pose math for guiding a robot by vision. Rotate turns one point about another by an angle
 * in degrees. Grab uses Rotate to carry a taught grab pose over to a newly detected part. Place
 * and Assemble reduce their cases to Grab by choosing which poses act as the current and the
 * taught ones, and each also reports, through relative, the difference from the pose passed as
 * Grab's taught grab position.
 */
using System;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation
{
    public class GuideAlgorithm
    {
        #region Public Methods

        /// <summary>
        /// 将坐标点绕指定坐标旋转指定角度
        /// </summary>
        public static Point Rotate(Point ccdPoint, Point motionPoint, double angle, CoordinateLocation coordinateLocation)
        {
            var point = new Point();
            //计算弧度
            var radian = angle / 180 * Math.PI;
            point.X = ((ccdPoint.X - motionPoint.X) * Math.Cos(radian))
                           - ((ccdPoint.Y - motionPoint.Y) * Math.Sin(radian));
            point.Y = ((ccdPoint.Y - motionPoint.Y) * Math.Cos(radian))
                           + ((ccdPoint.X - motionPoint.X) * Math.Sin(radian));
            point.Rotation = angle;
            //计算绝对坐标
            if (coordinateLocation == CoordinateLocation.Absolute)
            {
                point.X += motionPoint.X;
                point.Y = point.Y + motionPoint.Y;
            }
            return point;
        }

        /// <summary>
        /// The angle is the change in detected rotation, with offset.Rotation added for CCW and
        /// subtracted otherwise. The taught grab position's vector from the taught image point is
        /// rotated by that angle with the same formula in both directions, then added to the
        /// current image point plus the offset. Example, CW: current R 30, taught R 10 and offset R
        /// 5 give an angle of 15 and a target rotation of the taught grab R minus 15. relative is
        /// the target minus the taught grab position, component by component.
        /// </summary>
        public static Point Grab(Point currentImagePoint, Point templateImagePoint,
         Point templateGrabPosition, Point offset, RotateDirection robotRotationDirection,
         out Point relative)
        {
            var point = new Point();
            double angle = 0;
            if (robotRotationDirection == RotateDirection.CCW)
            {
                angle = currentImagePoint.Rotation - templateImagePoint.Rotation + offset.Rotation;
            }
            else
            {
                angle = currentImagePoint.Rotation - templateImagePoint.Rotation - offset.Rotation;
            }
            var rotation = Rotate(templateGrabPosition,
                                  templateImagePoint,
                                  angle,
                                  CoordinateLocation.Relative
                                 );
            point.X = currentImagePoint.X + rotation.X + offset.X;
            point.Y = currentImagePoint.Y + rotation.Y + offset.Y;
            if (robotRotationDirection == RotateDirection.CCW)
            {
                point.Rotation = templateGrabPosition.Rotation + angle;
            }
            else
            {
                point.Rotation = templateGrabPosition.Rotation - angle;
            }
            relative.X = point.X - templateGrabPosition.X;
            relative.Y = point.Y - templateGrabPosition.Y;
            relative.Rotation = point.Rotation - templateGrabPosition.Rotation;
            return point;
        }

        /// <summary>
        /// First builds the image pose the part would show at the taught place position. The taught
        /// image point is rotated about the taught photograph position by the rotation difference
        /// between the place and photograph positions, with the sign set by the direction, and the
        /// result is added to the taught place position. Grab then treats that assumed pose as
        /// current, currentImagePoint as taught and currentPhotographPosition as the taught grab
        /// position, so relative is measured from currentPhotographPosition.
        /// </summary>
        public static Point Place(Point currentImagePoint, Point currentPhotographPosition,
                           Point templateImagePoint, Point templatePhotographPosition,
                           Point templatePlacePosition, Point offset,
                           RotateDirection robotRotationDirection, out Point relative)
        {
            //计算占位理论值
            double angle;
            if (robotRotationDirection == RotateDirection.CCW)
            {
                angle = templatePlacePosition.Rotation - templatePhotographPosition.Rotation;
            }
            else
            {
                angle = templatePhotographPosition.Rotation - templatePlacePosition.Rotation;
            }
            var rotation = Rotate(templateImagePoint,
                                  templatePhotographPosition,
                                  angle,
                                  CoordinateLocation.Relative
                                 );
            var assumePoint = new Point
            {
                X = templatePlacePosition.X + rotation.X,
                Y = templatePlacePosition.Y + rotation.Y,
                Rotation = templateImagePoint.Rotation + angle
            };
            return GuideAlgorithm.Grab(assumePoint,
                                       currentImagePoint,
                                       currentPhotographPosition,
                                       offset, robotRotationDirection, out relative);
        }

        /// <summary>
        /// Equivalent to Grab with the place image as the current pose and the grab image as the
        /// taught pose. grabPosition is therefore shifted by how the place feature differs from the
        /// grab feature.
        /// </summary>
        public static Point Assemble(Point grabImagePoint, Point placeImagePoint,
                              Point grabPosition, Point offset,
                              RotateDirection robotRotationDirection, out Point relative)
        {
            return Grab(placeImagePoint, grabImagePoint,
                        grabPosition, offset, robotRotationDirection, out relative);
        }

        #endregion Public Methods
    }
}

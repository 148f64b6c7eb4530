/*
 * Computes the mapped point set and single point for the tool. After a license feature check,
 * Execute builds one rigid 2D transform (a rotation plus a translation) from the template and
 * target base poses and applies it to each input point and to the single point. With
 * changeCoordinate false, the results are then mapped through the image's linear transform between
 * the two named spaces. Output comes back as comma-joined strings plus two doubles. A license
 * failure is returned as a message, while other errors are thrown.
 */
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;
using System;
using System.Collections.Generic;

namespace ELLEVEL
{
    /// <summary>
    /// 算法功能实现
    /// </summary>
    public class MapPoints_Process : CogSerializableChangedEventBase, ICloneable
    {
        
    // Event identifiers
    protected const long SfNextSf = 4L;

    /// <summary>
    /// The feature code checked with the license service on every Execute; any answer other than 1
    /// stops the run.
    /// </summary>
    private int _featureCode = 581;

    private LicenseService _licenseManager = LicenseService.Instance;

    /// <summary>
    /// 构造函数
    /// </summary>
    public MapPoints_Process() : base()
    {
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    public MapPoints_Process(MapPoints_Process other)
    {
    }

    // Cortex - Serialization Constructor
    private MapPoints_Process(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }

    // ICloneable Members
    public object Clone()
    {
        return new MapPoints_Process(this);
    }

    /// <summary>
    /// 执行函数
    /// </summary>
    public MapPoints_Results Execute(ICogImage image, List<double> xs, List<double> ys, double x, double y, double templateBaseX, double templateBaseY, double templateBaseR, double targetBaseX, double targetBaseY, double targetBaseR, bool changeCoordinate, string baseSpace, string outputSpace)
    {
        MapPoints_Results results = new MapPoints_Results();
        results.Message = "";
        // A failed check is reported through Message and returns without points instead of
        // throwing, so InternalRun turns it into an Error.
        if (1 != _licenseManager.GetFeatureData(this._featureCode))
        {
            string msg = "该功能未授权，请联系软件供应商。";
            results.Message = msg;
            return results;
        }

        // Operator execution code
        try
        {
            // Calculation
            // calculate transform matrix
            CogTransform2DLinear inverseTransform = new CogTransform2DLinear();
            // With changeCoordinate off, the image's transform from baseSpace into outputSpace
            // replaces the newly constructed one. If that transform is not linear, the cast gives
            // null and the first MapPoint throws, which reaches the caller as
            // MapPointsToolException.
            if (!changeCoordinate)
                inverseTransform = image.GetTransform(outputSpace, baseSpace) as CogTransform2DLinear;

            double s = 1,
                r = 0,
                tx = 0,
                ry = 0,
                sy = 1,
                bx = 0;

            if (changeCoordinate)
            {
                // calculate transform matrix
                double cosA = Math.Cos(targetBaseR);
                double sinA = Math.Sin(targetBaseR);
                double cosB = Math.Cos(templateBaseR);
                double sinB = Math.Sin(templateBaseR);

                // Rotates by templateBaseR − targetBaseR and translates by the template base minus
                // the target base, rotated by −targetBaseR. For example, template (10,0,0) and
                // target (0,0,0) give s=1, r=0, tx=10, bx=0, so (1,2) maps to (11,2).
                s = sy = cosA * cosB + sinA * sinB;
                r = sinA * cosB - cosA * sinB;
                ry = -r;
                tx = cosA * templateBaseX + sinA * templateBaseY - cosA * targetBaseX - sinA * targetBaseY;
                bx = -sinA * templateBaseX + cosA * templateBaseY + sinA * targetBaseX - cosA * targetBaseY;
            }
            else
            {
                // Rotates each point about the template base by targetBaseR − templateBaseR and
                // moves it to the target base. For example, template (1,1,0) and target (5,5,π/2)
                // take (2,1) to (5,6).
                double xt = -templateBaseX;
                double yt = -templateBaseY;
                double xp = targetBaseX;
                double yp = targetBaseY;
                double res = targetBaseR - templateBaseR;
                double cos = Math.Cos(res);
                double sin = Math.Sin(res);

                s = cos;
                r = -sin;
                tx = xt * cos - yt * sin + xp;
                ry = sin;
                sy = cos;
                bx = xt * sin + yt * cos + yp;
            }

            int pointCount = xs.Count;
            double px = 0;
            double py = 0;
            double mx = 0;
            double my = 0;
            string resultX = "";
            string resultY = "";

            int i = 0;
            // All points but the last go through inverseTransform in both modes; the comma after
            // each keeps the output in the same "x1,x2,..." shape the input used.
            for (i = 0; i < pointCount - 1; i++)
            {
                px = s * xs[i] + r * ys[i] + tx;
                py = ry * xs[i] + sy * ys[i] + bx;

                inverseTransform.MapPoint(px, py, out mx, out my);
                resultX += mx.ToString() + ",";
                resultY += my.ToString() + ",";
            }

            // The last point is appended without a trailing comma; with changeCoordinate on, it
            // skips inverseTransform, like the single point below.
            if (pointCount > 0)
            {
                px = s * xs[i] + r * ys[i] + tx;
                py = ry * xs[i] + sy * ys[i] + bx;
                if (!changeCoordinate)
                    inverseTransform.MapPoint(px, py, out mx, out my);
                else
                {
                    mx = px;
                    my = py;
                }


                resultX = resultX + mx.ToString();
                resultY = resultY + my.ToString();
            }
            results.PointXs = resultX;
            results.PointYs = resultY;

            // The single point uses the same coefficients as the set.
            px = s * x + r * y + tx;
            py = ry * x + sy * y + bx;
            if (!changeCoordinate)
                inverseTransform.MapPoint(px, py, out mx, out my);
            else
            {
                mx = px;
                my = py;
            }
            results.SingleOutputPointX = mx;
            results.SingleOutputPointY = my;
        }

        // Catch any exceptions and rethrow them in an Operator exception.
        catch (CogException e)
        {
            // VisionPro exceptions are rethrown as they are; any other error is wrapped in
            // MapPointsToolException carrying its message.
            throw e;
        }
        catch (Exception e)
        {
            throw new MapPointsToolException(e.Message);
        }
        return results;
    }
    }
}

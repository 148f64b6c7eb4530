/*
 * Fits a plane to heights sampled from a 16-bit range image at points the caller picks. Estimator
 * maps each picked point from its named space into raw pixel space. There it reads one pixel,
 * every unmasked pixel in a window, or the window's median-height pixel, and turns each sample
 * into world X, Y, Z with the image's 3D linear transform. With at least three samples it calls
 * PlaneEstimatorOperator for a least-squares fit, then, if asked, drops far samples ranked by
 * DistancePointsBasePlane and fits again. Errors come back as a null plane, an RMS of -1 and text
 * in message, not as exceptions.
 */
using System;
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.PMAlign;
using System.Xml.Serialization;
using System.Xml.Schema;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Display;
using System.Runtime.InteropServices;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.FGGage;
using Cognex.VisionPro.OCRMax;
using Cognex.VisionPro.Sorting;
using Cognex.VisionPro.QuickBuild;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.ToolGroup;
using Cognex.VisionPro.Matcher;
using Cognex.VisionPro.ImageProcessing.Masking;
using Cognex.VisionPro.ColorMatcher;
using Cognex.VisionPro.Symbolic;
using Cognex.VisionPro.ChangeBased;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro3D;
using PlaneEstimation;


namespace ELLEVEL
{
    public class PlaneEstimator {

        /// <summary>
        /// Returns the fitted plane, or null with RMS -1 when fewer than three samples survive or
        /// any step throws. pointsUsedCount counts samples, not picked points: in Neighborhood mode
        /// one picked point can add a sample for each unmasked pixel of its window. OptimizeParam
        /// is the RMS target for OptimizeRMS; OptimizeParam2 is the fraction of samples the two
        /// Trim techniques remove.
        /// </summary>
        public static Cog3DPlane Estimator (CogImage16Range image,
        List<CogPointMarker> points,
        string pointSpaceName,
        ZLookMethod _zlookmethod,
        int neighthoodx,
        int neighthoody,
        RobustFitTechnique _robustfittechnique,
        double OptimizeParam,
        double OptimizeParam2,
        out double RMS,
        out int pointsUsedCount,
        ref string message
        )
        {
            //点云数据存储
            List<double> xList = new List<double>();
            // The three lists stay index-aligned: every sample appends to all of them, and the
            // fitting helpers read them by a shared index.
            List<double> yList = new List<double>();
            List<double> zList = new List<double>();

            //输出数据
            Cog3DPlane plane3d = new Cog3DPlane();


            //重置
            message = "";
            // Clearing these keeps leftover values from the caller's variables out of the result;
            // RMS is assigned later on every path.
            pointsUsedCount = 0;



            try
            {


                CogImage16Grey image16g = image.GetPixelData();
                // Pixel data is copied once into a managed array so the loops below index it
                // directly, as y * stride + x, which treats Stride as a count of 16-bit elements.
                ICogImage16PixelMemory image16mem = image16g.Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, image16g.Width, image16g.Height);
                IntPtr imgptr = image16mem.Scan0;
                int stride = image16mem.Stride;
                int width = image16mem.Width;
                int height = image16mem.Height;
                short[] buffer = new short[stride * height];
                Marshal.Copy(imgptr, buffer, 0, buffer.Length);

                // The mask has its own stride; a zero byte at a pixel keeps that pixel out of
                // every look-up mode.
                CogImage8Grey mask8g = image.GetMaskData();
                ICogImage8PixelMemory mask8mem = mask8g.Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, mask8g.Width, mask8g.Height);
                IntPtr maskptr = mask8mem.Scan0;
                int maskstride = mask8mem.Stride;
                int maskwidth = mask8mem.Width;
                int maskheight = mask8mem.Height;
                byte[] maskbuffer = new byte[maskstride * maskheight];
                Marshal.Copy(maskptr, maskbuffer, 0, maskbuffer.Length);

                ICogTransform2D imgToRawTransform = image.GetTransform(CogImageSpaceConstants.Raw, CogCoordinateSpaceTree.RootName);
                double imginX = 0;
                double imginY = 0;
                double rawinX0Y0 = 0;
                double rawinX1Y1 = 0;
                // Mapping (0,0) and (0,1) shows whether y grows or shrinks between the two spaces;
                // only the two y results are compared.
                imgToRawTransform.MapPoint(0, 0, out imginX, out rawinX0Y0);
                imgToRawTransform.MapPoint(0, 1, out imginY, out rawinX1Y1);

                // Supplies the per-axis scale and translation that turn mapped X, Y and the raw
                // height into world units; if the transform is not a Cog3DTransformLinear, the
                // as-cast gives null and the next line throws into the catch below.
                Cog3DTransformLinear Z3DScale = image.GetTransform3D(CogCoordinateSpaceTree.RootName, CogCoordinateSpaceTree.RootName) as Cog3DTransformLinear;
                double Zscale = Z3DScale.GetMatrix().ScaleZ;
                double xscale = Z3DScale.GetMatrix().ScaleX;
                double yscale = Z3DScale.GetMatrix().ScaleY;
                // When row 1 maps to a smaller y than row 0, the Y scale is negated so world Y
                // follows the flipped axis, e.g. ScaleY 0.05 becomes -0.05.
                if (rawinX1Y1 < rawinX0Y0) yscale *= -1;
                double xoffset = Z3DScale.Translation.X;
                double yoffset = Z3DScale.Translation.Y;
                double zoffset = Z3DScale.Translation.Z;

                //X和Y是矫正后的数据，Z是高度原始数据
                CogTransform2DLinear pointToImgTansform = image.GetTransform(CogCoordinateSpaceTree.RootName, pointSpaceName) as CogTransform2DLinear;
                // Both transforms involve the raw pixel space (WordFormat in the note below), the
                // same space that imgToRawTransform maps into above.
                CogTransform2DLinear imgTopointTansform = image.GetTransform(CogImageSpaceConstants.Raw, CogCoordinateSpaceTree.RootName) as CogTransform2DLinear;
                // Used below to map each accepted raw pixel position into root space before the 3D
                // scale and offset are applied.
                CogTransform2DLinear rawToImgTansform = image.GetTransform(CogCoordinateSpaceTree.RootName, CogImageSpaceConstants.Raw) as CogTransform2DLinear;

                for (int i = 0; i < points.Count; i++)
                {
                    double pointX = 0;
                    double pointY = 0;

                    //和NPoint.Track联动时，选取的点处于矫正坐标系(pointSpaceName)上，需要将其映射至算法能识别的坐标系(WordFormat)上
                    //和图像上一点对应的高度点有多个，需要根据需求进行取舍
                    pointX = points[i].X;
                    pointY = points[i].Y;

                    double imgX = 0;
                    double imgY = 0;
                    pointToImgTansform.MapPoint(pointX, pointY, out imgX, out imgY);

                    double rawX = 0;
                    double rawY = 0;
                    // Picked points go from their own space into root space and then into
                    // raw pixel space, where the buffers are indexed.
                    imgTopointTansform.MapPoint(imgX, imgY, out rawX, out rawY);

                    // Rounding half away from zero picks the nearest pixel: 10.5 becomes 11 and
                    // 10.4 becomes 10. The window modes still center on the unrounded rawX and
                    // rawY.
                    int imgXint = (int)Math.Round(rawX, 0, MidpointRounding.AwayFromZero);
                    int imgYint = (int)Math.Round(rawY, 0, MidpointRounding.AwayFromZero);

                    // Only points whose rounded position passes this range are sampled; the rest
                    // are dropped without a message.
                    if (imgXint <= image.Width &&
                        imgYint <= image.Height &&
                        imgXint > 0 &&
                        imgYint > 0
                        )
                    {
                        if (_zlookmethod == ZLookMethod.Neighborhood)
                        {
                            //矩形区域
                            int neighborhoodXmin = (int)Math.Round(rawX - neighthoodx / 2.0, 0, MidpointRounding.AwayFromZero);
                            int neighborhoodXmax = (int)Math.Round(rawX + neighthoodx / 2.0, 0, MidpointRounding.AwayFromZero);
                            int neighborhoodYmin = (int)Math.Round(rawY - neighthoody / 2.0, 0, MidpointRounding.AwayFromZero);
                            int neighborhoodYmax = (int)Math.Round(rawY + neighthoody / 2.0, 0, MidpointRounding.AwayFromZero);

                            for (int neighborhoodX = neighborhoodXmin; neighborhoodX < neighborhoodXmax; neighborhoodX++)
                            {
                                // Window pixels past the image edge are skipped one by one, so a
                                // window cut by the border still samples its inside part.
                                if (neighborhoodX < 0 || neighborhoodX >= image.Width) continue;

                                for (int neighborhoodY = neighborhoodYmin; neighborhoodY < neighborhoodYmax; neighborhoodY++)
                                {
                                    if (neighborhoodY < 0 || neighborhoodY >= image.Height) continue;

                                    if (maskbuffer[neighborhoodY * maskstride + neighborhoodX] == 0)
                                    {
                                        continue;
                                    }

                                    double dto_pointXX = 0;
                                    double dto_pointYY = 0;
                                    rawToImgTansform.MapPoint(neighborhoodX, neighborhoodY, out dto_pointXX, out dto_pointYY);

                                    // Each unmasked window pixel becomes a sample of its own, so a
                                    // 5 by 5 window can add up to 25 samples for one picked point.
                                    xList.Add(dto_pointXX* xscale + xoffset);
                                    yList.Add(dto_pointYY * yscale + yoffset);
                                    // Casting the short to UInt16 reads the stored 16 bits as
                                    // unsigned, so a stored -1 becomes 65535 before scaling.
                                    zList.Add((UInt16)buffer[neighborhoodY * stride + neighborhoodX] * Zscale + zoffset);
                                }
                            }
                        }
                        else if (_zlookmethod == ZLookMethod.SinglePixel)
                        {
                            //单像素
                            if (imgXint >= image.Width || imgYint >= image.Height) continue;

                            // SinglePixel samples only the rounded pixel itself, under the same
                            // mask test.
                            if (maskbuffer[imgYint * maskstride + imgXint] == 0)
                            {
                                continue;
                            }

                            double dto_pointXX = 0;
                            double dto_pointYY = 0;
                            rawToImgTansform.MapPoint(imgXint, imgYint, out dto_pointXX, out dto_pointYY);

                            xList.Add(dto_pointXX * xscale + xoffset);
                            yList.Add(dto_pointYY * yscale + yoffset);
                            zList.Add((UInt16)buffer[imgYint * stride + imgXint] * Zscale + zoffset);
                        }
                        else if (_zlookmethod == ZLookMethod.NeighborhoodMedian)
                        {


                            int neighborhoodXmin = (int)Math.Round(rawX - neighthoodx / 2.0, 0, MidpointRounding.AwayFromZero);
                            int neighborhoodXmax = (int)Math.Round(rawX + neighthoodx / 2.0, 0, MidpointRounding.AwayFromZero);
                            int neighborhoodYmin = (int)Math.Round(rawY - neighthoody / 2.0, 0, MidpointRounding.AwayFromZero);
                            int neighborhoodYmax = (int)Math.Round(rawY + neighthoody / 2.0, 0, MidpointRounding.AwayFromZero);

                            // Gathers the window's samples so that only the one with the median
                            // height is kept for this picked point.
                            List<PlanePoint> pList = new List<PlanePoint>();


                            for (int neighborhoodX = neighborhoodXmin; neighborhoodX < neighborhoodXmax; neighborhoodX++)
                            {
                                if (neighborhoodX < 0 || neighborhoodX >= image.Width) continue;

                                for (int neighborhoodY = neighborhoodYmin; neighborhoodY < neighborhoodYmax; neighborhoodY++)
                                {
                                    if (neighborhoodY < 0 || neighborhoodY >= image.Height) continue;

                                    if (maskbuffer[neighborhoodY * maskstride + neighborhoodX] == 0)
                                    {
                                        continue;
                                    }

                                    double dto_pointXX = 0;
                                    double dto_pointYY = 0;
                                    rawToImgTansform.MapPoint(neighborhoodX, neighborhoodY, out dto_pointXX, out dto_pointYY);

                                    PlanePoint p = new PlanePoint();
                                    p.X = dto_pointXX * xscale + xoffset;
                                    p.Y = dto_pointYY * yscale + yoffset;
                                    p.Z = (UInt16)buffer[neighborhoodY * stride + neighborhoodX] * Zscale + zoffset;

                                    pList.Add(p);

                                }
                            }

                            // Because the sort is by Z alone, the kept X and Y belong to the pixel
                            // whose height is the median.
                            pList.Sort((PlanePoint p1, PlanePoint p2) => { return p1.Z.CompareTo(p2.Z); });

                            if (pList.Count > 0)
                            {
                                // Integer division picks the upper middle for even counts: 4
                                // samples give index 2, and 5 also give index 2. A window that is
                                // fully masked or outside the image adds nothing.
                                int pListindex = System.Convert.ToInt32(pList.Count / 2);
                                xList.Add(pList[pListindex].X);
                                yList.Add(pList[pListindex].Y);
                                zList.Add(pList[pListindex].Z);
                            }




                        }
                    }
                }

                //至少3个点才能拟合
                if (xList.Count >= 3)
                {
                    double rms = 0;
                    // The first fit always uses every collected sample; the robust techniques
                    // below start from this plane and its rms.
                    Plane p = PlaneEstimatorOperator(xList, yList, zList, out rms, out Cog3DVect3 point);
                    pointsUsedCount = xList.Count;

                    //高级优化rms
                    if (_robustfittechnique == RobustFitTechnique.OptimizeRMS &&
                        xList.Count > 3 && 
                        rms > OptimizeParam)
                    {
                       
                        // Samples are ranked once by absolute distance to the first fit, nearest
                        // first, and the ranking is not redone after refits. Each pass drops the
                        // farthest remaining sample and fits again, until rms reaches
                        // OptimizeParam or three samples remain: 10 samples can be cut to 9, 8,
                        // and so on down to 3.
                        List<PlanePoint> pList = DistancePointsBasePlane(xList, yList, zList, p);
                        for (int i = pList.Count - 1; i >= 3; i--)
                        {
                            if (rms <= OptimizeParam) break; //优化rms时的提前跳出条件
                            pList.RemoveAt(i);

                            List<double> xListOp = new List<double>();
                            List<double> yListOp = new List<double>();
                            List<double> zListOp = new List<double>();

                            for(int pi = 0; pi < pList.Count; pi++)
                            {
                                xListOp.Add(pList[pi].X);
                                yListOp.Add(pList[pi].Y);
                                zListOp.Add(pList[pi].Z);
                            }

                            p = PlaneEstimatorOperator(xListOp, yListOp, zListOp, out rms, out Cog3DVect3 pointOp);
                            pointsUsedCount = xListOp.Count;
                        }
                    }

                    //高级优化时间，通过RMS对每条线上的点距离拟合后的平面的距离降序排序，截取部分数据后重新拟合，根据截取部分数据的方式不同，可分为两种方法实现
                    //移除指定个数
                    if ((_robustfittechnique == RobustFitTechnique.TrimRMSByDistance || _robustfittechnique == RobustFitTechnique.TrimRMSByZeroPlane)
                        && xList.Count > 3)
                    {
                        // The reference plane only orders the samples for trimming; the refit
                        // below always goes through PlaneEstimatorOperator.
                        Plane dtp = new Plane();//用于排序数据，有两种模式：原始的平面，无倾角的理论平面
                        if(_robustfittechnique == RobustFitTechnique.TrimRMSByDistance)
                        {
                            //原始的平面
                            dtp = p;
                        }
                        else
                        {
                            //无倾角的理想平面
                            dtp.a = 0;
                            // With a = 0, b = 0 and c = 1 the distance reduces to |z + d|, so
                            // TrimRMSByZeroPlane ranks samples by height away from the fitted d
                            // and ignores tilt.
                            dtp.b = 0;
                            dtp.c = 1;
                            dtp.d = p.d;
                        }

                        List<PlanePoint> pList = DistancePointsBasePlane(xList, yList, zList, dtp);

                        //指定个数
                        int totalRemoveCount = (int)(xList.Count * OptimizeParam2);//总共要移除的个数
                        
                        //移除
                        List<double> xListOp = new List<double>();
                        List<double> yListOp = new List<double>();
                        List<double> zListOp = new List<double>();

                        int removeCout = 0;
                        // Removes from the far end and stops with three left: 5 samples with a
                        // target of 4 lose only 2.
                        for (int i = pList.Count - 1; i >= 3 && removeCout < totalRemoveCount; i--, removeCout++)
                        {
                            pList.RemoveAt(i);
                        }

                        for (int pi = 0; pi < pList.Count; pi++)
                        {
                            xListOp.Add(pList[pi].X);
                            yListOp.Add(pList[pi].Y);
                            zListOp.Add(pList[pi].Z);
                        }

                        // Always fits again, even when nothing was removed, so rms and
                        // pointsUsedCount describe the trimmed set.
                        p = PlaneEstimatorOperator(xListOp, yListOp, zListOp, out rms, out Cog3DVect3 point3d);
                        pointsUsedCount = xListOp.Count;

                    }

                    RMS = rms;
                    Cog3DVect3 nvector = new Cog3DVect3(p.a, p.b, p.c);

                    // The normal is already unit length from PlaneEstimatorOperator, so points on
                    // the plane satisfy n·p = -d, the value passed along with the normal.
                    plane3d = new Cog3DPlane(nvector, -p.d);

                }
                else
                {
                    // Reached when fewer than three samples were collected, including when points
                    // is empty.
                    plane3d = null;
                    RMS = -1;
                    message = "没有找到3个点!";
                }

            }
            catch (Exception e)
            {
                // Exceptions from pixel access, transforms or fitting end here; their text is
                // appended to message and null is returned instead of rethrowing.
                plane3d = null;
                RMS = -1;
                message += e.ToString();
            }
            return plane3d;
        }



        /// <summary>
        /// Coefficients as used by PointToPlane; after PlaneEstimatorOperator, (a, b, c) has length
        /// 1 and c is positive.
        /// </summary>
        private struct Plane
        {
            public double a;
            public double b;
            public double c;
            public double d;//the equation of plane is  a*x+b*y+c*z+d=0
        }

        /// <summary>
        /// One sample. Offset is filled only by DistancePointsBasePlane, as the absolute distance
        /// used for ranking, and stays 0 in the median list.
        /// </summary>
        private struct PlanePoint
        {
            public double X;
            public double Y;
            public double Z;
            public double Offset;
        }

        /// <summary>
        /// Pairs each sample with its absolute distance to plane and returns them sorted ascending,
        /// so callers trim from the end to drop the farthest. List.Sort is not stable, so samples
        /// at equal distance may come in any order.
        /// </summary>
        private static List<PlanePoint> DistancePointsBasePlane(List<double> xList, List<double> yList, List<double> zList, Plane plane)
        {
            List<PlanePoint> pList = new List<PlanePoint>();

            for (int i = 0; i < xList.Count; i++)
            {
                double offset = Math.Abs(PointToPlane(xList[i], yList[i], zList[i], plane));
                PlanePoint p = new PlanePoint();
                p.X = xList[i];
                p.Y = yList[i];
                p.Z = zList[i];
                p.Offset = offset;
                pList.Add(p);
            }

            pList.Sort((PlanePoint p1, PlanePoint p2) => { return p1.Offset.CompareTo(p2.Offset); });
            return pList;
        }


        //xList,yList,zList是数据
        //rms用于输出
        private static Plane PlaneEstimatorOperator(List<double> xList, List<double> yList, List<double> zList,out double rms, out Cog3DVect3 point)
        {
            // Fits z = αx + βy + γ by least squares. AMatrix is the normal-equation matrix, and D,
            // B and E each replace one of its columns with (Σxz, Σyz, Σz), so Cramer's rule gives
            // α, β and γ. Rewriting the fit as -αx - βy + z - γ = 0 gives A, Btmp, C = 1 and D.
            Plane p = new Plane();
            point = new Cog3DVect3();

            //x*x
            double xtimesx = ListSqureSum(xList);

            //xy
            double xtimesy = ListMultiplySum(xList, yList);

            //xz
            double xtimesz = ListMultiplySum(xList, zList);

            //y*y
            double ytimesy = ListSqureSum(yList);

            //yz
            double ytimesz = ListMultiplySum(yList, zList);

            //z*z
            double ztimesz = ListSqureSum(zList);

            //+x
            double positivex = ListSum(xList);

            //+y
            double positivey = ListSum(yList);

            //+z
            double positivez = ListSum(zList);

            int N = xList.Count;

            // If every sample lies on one line in X and Y, this determinant is zero or near zero,
            // so the coefficients become huge, infinite or NaN; division of doubles does not
            // throw.
            Cog3DMatrix3x3 AMatrix = new Cog3DMatrix3x3(xtimesx, xtimesy, positivex, xtimesy, ytimesy, positivey, positivex, positivey, (double)N);
            Cog3DMatrix3x3 DMatrix = new Cog3DMatrix3x3(xtimesz, xtimesy, positivex, ytimesz, ytimesy, positivey, positivez, positivey, (double)N);
            Cog3DMatrix3x3 BMatrix = new Cog3DMatrix3x3(xtimesx, xtimesz, positivex, xtimesy, ytimesz, positivey, positivex, positivez, (double)N);
            Cog3DMatrix3x3 EMatrix = new Cog3DMatrix3x3(xtimesx, xtimesy, xtimesz, xtimesy, ytimesy, ytimesz, positivex, positivey, positivez);

            // Example: samples (0,0,0), (1,0,1) and (0,1,0) fit z = x, so α = 1, β = 0 and γ = 0,
            // which gives A = -1, Btmp = 0 and D = 0.
            double A = -DMatrix.Determinant / AMatrix.Determinant;
            double Btmp = -BMatrix.Determinant / AMatrix.Determinant;
            double C = 1;
            double D = -EMatrix.Determinant / AMatrix.Determinant;

            //归一化
            Cog3DVect3 vx = new Cog3DVect3(A, Btmp, 1);
            // Dividing by the length of (A, Btmp, 1) makes the normal unit length, so PointToPlane
            // returns true distances: the example above becomes a ≈ -0.707, c ≈ 0.707.
            double norm = Math.Sqrt(vx.X * vx.X + vx.Y * vx.Y + vx.Z * vx.Z);

            A = A / norm;
            Btmp = Btmp / norm;
            C = C / norm;
            D = D / norm;


            p.a = A;
            p.b = Btmp;
            p.c = C;
            p.d = D;

            rms = 0;

            // point receives the sample with the smallest signed distance, not the smallest
            // absolute one; because the test is >=, later samples win ties.
            double minOffset = 9999999;
            for (int i = 0; i < xList.Count; i++)
            {
                double offset = PointToPlane(xList[i], yList[i], zList[i], p);
                if (minOffset >= offset)
                {
                    minOffset = offset;
                    point = new Cog3DVect3(xList[i], yList[i], zList[i]);
                }

                rms = rms + (offset * offset);//求平方和
            }

            // rms is the root mean square of the perpendicular distances, 0 when every sample lies
            // on the plane. Callers always pass at least three samples, so the count here is never
            // zero.
            rms = rms / xList.Count;
            rms = Math.Sqrt(rms);

            return p;

        }


        //根据点到平面距离
        //pointX,pointY,pointZ点坐标
        //a,b,c,d平面参数
        //return 输出距离；
        private static double PointToPlane(double pointX, double pointY, double pointZ, double a, double b, double c, double d)
        {
            //空间平面公式：Ax+By+Cz+D=0
            //过点A(x1,y1,z1)的平面公式：A(x-x1)+B(y-y1)+C(z-z1)=0
            double div = Math.Sqrt(a * a + b * b + c * c);
            // Signed distance, positive on the side the normal (a, b, c) points to; dividing by
            // the normal's length keeps it correct for coefficients that are not normalized.
            double offset = (a * pointX + b * pointY + c * pointZ + d) / div;
            return offset;
        }

        private static double PointToPlane(double pointX, double pointY, double pointZ, Plane p)
        {
            //空间平面公式：Ax+By+Cz+D=0
            //过点A(x1,y1,z1)的平面公式：A(x-x1)+B(y-y1)+C(z-z1)=0
            double div = Math.Sqrt(p.a * p.a + p.b * p.b + p.c * p.c);
            // Same signed distance for a Plane value; for the horizontal reference plane in
            // Estimator it is simply z + d.
            double offset = (p.a * pointX + p.b * pointY + p.c * pointZ + p.d) / div;
            return offset;
        }


        private static double ListSqureSum(List<double> xList)
        {
            double total = 0;
            foreach (double item in xList)
            {
                // Sum of squares, giving Σx², Σy² and Σz² for the normal equations; an empty list
                // gives 0.
                total = total + item * item;
            }
            return total;
        }

        private static double ListSum(List<double> xList)
        {
            double total = 0;
            foreach (double item in xList)
            {
                total = total + item;
            }
            return total;
        }

        private static double ListMultiplySum(List<double> xList, List<double> yList)
        {
            double total = 0;
            for (int i = 0; i < xList.Count; i++)
            {
                // Reads yList at xList's indices, so yList must be at least as long; the lists
                // built in Estimator always have equal length.
                total = total + xList[i] * yList[i];
            }
            return total;
        }
    }

}

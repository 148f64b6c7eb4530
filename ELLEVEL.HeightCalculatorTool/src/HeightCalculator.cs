/*
 * Computes statistics of signed distances between the 3D points of a range image and a reference
 * plane, over a rectangular region. The height and mask pixels are first copied into managed
 * arrays, and the rectangle's four corners are mapped into pixel space to give a polygon and its
 * bounding box. Each pixel in the box that lies inside the polygon, is within the image and is
 * unmasked is turned into a root-space 3D point using the linear 3D transform's scales and
 * translation, then measured against the plane. Distances can be limited to a band; the kept ones
 * are sorted to give min, max, tail values, median and mean through the out parameters. An empty
 * result or an exception zeroes every output and sets the message instead of throwing.
 */
using System;
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro3D;

namespace ELLEVEL
{
    public class HeightCalculator
    {
        public static void Calculate(CogImage16Range image1, CogRectangle region, Cog3DPlane plane, double highTailPercent, double lowTailPercent, bool filter, double lowFilter, double highFilter, out double mean, out double median, out double max, out double min, out double highTail, out double lowTail, out int sumpixels, out int usedpixels, ref string message)
        {
            mean = 0;
            median = 0;
            min = 0;
            max = 0;
            highTail = 0;
            lowTail = 0;
            sumpixels = 0;
            usedpixels = 0;

            try
            {
                List<double> values = new List<double>();
                // Height data and mask are read into arrays and their pixel memory is disposed at
                // once, so the pixel loop indexes the arrays as x + y * stride and never holds the
                // image memory.
                CogImage16Grey image1Data = image1.GetPixelData() as CogImage16Grey;
                ICogImage16PixelMemory image1pixelData = image1Data.Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, image1Data.Width, image1Data.Height);
                IntPtr image1Ptr = image1pixelData.Scan0;
                int stride = image1pixelData.Stride;
                int width = image1pixelData.Width;
                int height = image1pixelData.Height;
                short[] image1Array = new short[stride * height];
                System.Runtime.InteropServices.Marshal.Copy(image1Ptr, image1Array, 0, image1Array.Length);
                image1pixelData.Dispose();

                // The mask is copied the same way and indexed with its own stride, which can
                // differ from the height stride.
                CogImage8Grey image1MaskData = image1.GetMaskData() as CogImage8Grey;
                ICogImage8PixelMemory image1MaskpixelData = image1MaskData.Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, image1MaskData.Width, image1MaskData.Height);
                IntPtr image1MaskPtr = image1MaskpixelData.Scan0;
                int stride3 = image1MaskpixelData.Stride;
                int width3 = image1MaskpixelData.Width;
                int height3 = image1MaskpixelData.Height;
                byte[] image1MaskArray = new byte[stride3 * height3];
                System.Runtime.InteropServices.Marshal.Copy(image1MaskPtr, image1MaskArray, 0, image1MaskArray.Length);
                image1MaskpixelData.Dispose();

                /*
                 * Image transform calculation
                 * */
                ICogTransform2D image1Transform = image1.GetTransform(CogImageCoordinateSpaceConstants.Raw, CogCoordinateAxesConstants.Root);
                double image1RX_OrgX = 0.0;
                double image1RY_OrgY = 0.0;
                double image1OrgX_RY = 0.0;
                double image1OrgY_RY = 0.0;
                // Raw (0,0) and (0,1) are mapped to root so the direction of the Y axis can be
                // read: if moving one pixel down lowers the root Y (for example 5.0 to 4.9),
                // ScaleY is negated below so rows map onto the right root direction.
                image1Transform.MapPoint(0, 0, out image1RX_OrgX, out image1RY_OrgY);
                image1Transform.MapPoint(0, 1, out image1OrgX_RY, out image1OrgY_RY);

                Cog3DTransformLinear image1Transform3 = image1.GetTransform3D(CogCoordinateAxesConstants.Root, CogCoordinateAxesConstants.Image) as Cog3DTransformLinear;

                // These scales and the translation read below are used in the pixel loop as root =
                // raw * scale + offset for each of X, Y and Z.
                double imageScaleZ = image1Transform3.GetMatrix().ScaleZ;
                double imageScaleX = image1Transform3.GetMatrix().ScaleX;
                double imageScaleY = image1Transform3.GetMatrix().ScaleY;
                if (image1OrgY_RY < image1RY_OrgY) imageScaleY *= -1;

                double ofssetX = image1Transform3.Translation.X;
                double ofssetY = image1Transform3.Translation.Y;
                double ofssetZ = image1Transform3.Translation.Z;

                // Maps each pixel position into the image's "Raw" space before the scale and
                // offset are applied.
                ICogTransform2D image1ToRawTransform = image1.GetTransform(CogImageCoordinateSpaceConstants.Raw, "Raw");

                // Maps from the region's own space into pixel space, so the four corners below become a
                // polygon in pixel coordinates.
                ICogTransform2D image1ToRegionTransform = image1.GetTransform("#", region.SelectedSpaceName);
                // The region can be rotated relative to pixel space, so its mapped corners form a
                // polygon used for the inside test, while their min and max give the box the loops
                // scan.
                CogPolygon polygonRegion = new CogPolygon();
                polygonRegion.SelectedSpaceName = "#";
                double resultW = 0.0;
                double resultH = 0.0;
                image1ToRegionTransform.MapPoint(region.X, region.Y, out resultW, out resultH);
                polygonRegion.AddVertex(resultW, resultH, 0);
                double regionMinX_Image = resultW;
                double regionMinY_Image = resultH;
                double regionMaxX_Image = resultW;
                double regionMaxY_Image = resultH;
                image1ToRegionTransform.MapPoint(region.X + region.Width, region.Y, out resultW, out resultH);
                polygonRegion.AddVertex(resultW, resultH, 1);
                if (regionMinX_Image > resultW) regionMinX_Image = resultW;
                if (regionMaxX_Image < resultW) regionMaxX_Image = resultW;
                if (regionMinY_Image > resultH) regionMinY_Image = resultH;
                if (regionMaxY_Image < resultH) regionMaxY_Image = resultH;
                image1ToRegionTransform.MapPoint(region.X + region.Width, region.Y + region.Height, out resultW, out resultH);
                polygonRegion.AddVertex(resultW, resultH, 2);
                if (regionMinX_Image > resultW) regionMinX_Image = resultW;
                if (regionMaxX_Image < resultW) regionMaxX_Image = resultW;
                if (regionMinY_Image > resultH) regionMinY_Image = resultH;
                if (regionMaxY_Image < resultH) regionMaxY_Image = resultH;
                image1ToRegionTransform.MapPoint(region.X, region.Y + region.Height, out resultW, out resultH);
                polygonRegion.AddVertex(resultW, resultH, 3);
                if (regionMinX_Image > resultW) regionMinX_Image = resultW;
                if (regionMaxX_Image < resultW) regionMaxX_Image = resultW;
                if (regionMinY_Image > resultH) regionMinY_Image = resultH;
                if (regionMaxY_Image < resultH) regionMaxY_Image = resultH;



                // Casting truncates, and one is added to the end so the last partial pixel is
                // scanned: a mapped X range of 20.3 to 120.7 gives x from 20 up to 120.
                int xstart = (int)regionMinX_Image;
                int ystart = (int)regionMinY_Image;
                int xstep = 1;
                int ystep = 1;

                int xend = (int)(regionMaxX_Image + 1);
                int yend = (int)(regionMaxY_Image + 1);

                sumpixels = 0;

                // With d = -Offset the plane is n·p + d = 0, which is the form PointToPlane
                // expects.
                double nx = plane.Normal.X;
                double ny = plane.Normal.Y;
                double nz = plane.Normal.Z;
                double d = -plane.Offset;

                double imageX;
                double imageY;

                double[] tempdoubles;
                int startPointIndex = 0, endPointIndex = 0;

                for (int x = xstart; x < xend; x += xstep)
                {
                    // Box pixels that fall outside the image are skipped, so a region partly off
                    // the image only counts its on-image part.
                    if (x < 0 || x >= image1.Width) continue;
                    for (int y = ystart; y < yend; y += ystep)
                    {
                        if (y < 0 || y >= image1.Height) continue;

                        // Only points for which DistanceToPoint is negative are kept; the loop
                        // treats these as inside the polygon.
                        if (polygonRegion.DistanceToPoint(x, y) >= 0) continue;

                        // sumpixels counts in-region pixels before the mask test, so it includes
                        // masked ones; usedpixels later counts only those that pass the mask and
                        // the filter.
                        sumpixels++;

                        // A mask value of 0 marks a pixel with no valid height, and it is left out
                        // of the statistics.
                        if (image1MaskArray[x + y * stride3] == 0) continue;

                        image1ToRawTransform.MapPoint(x, y, out imageX, out imageY);

                        double rootXG = imageX * imageScaleX + ofssetX;
                        double rootYG = imageY * imageScaleY + ofssetY;
                        // The stored short is read as unsigned, so a raw value of -1 becomes 65535
                        // rather than a negative height.
                        double rootZ = (ushort)image1Array[x + y * stride] * imageScaleZ + ofssetZ;

                        // The distance is signed, its sign set by the direction of the plane
                        // normal, so points on opposite sides of the plane give opposite signs.
                        double distG = PointToPlane(rootXG, rootYG, rootZ, nx, ny, nz, d);
                        if (filter)
                        {
                            // Both band limits are inclusive; with filtering off every unmasked
                            // in-region pixel is kept.
                            if (distG >= lowFilter && distG <= highFilter)
                                values.Add(distG);
                        }
                        else values.Add(distG);
                    }
                }
                // With no kept values sumpixels is also reset to 0, so callers see zero even when
                // in-region pixels existed but were all masked or filtered out.
                if (values.Count == 0)
                {
                    mean = 0;
                    median = 0;
                    min = 0;
                    max = 0;
                    highTail = 0;
                    lowTail = 0;
                    sumpixels = 0;
                    usedpixels = 0;

                    message = "Pixels is ZERO";
                    return;
                }
                else
                {
                    usedpixels = values.Count;

                    tempdoubles = values.ToArray();
                    Array.Sort(tempdoubles);

                    min = tempdoubles[0];
                    max = tempdoubles[tempdoubles.Length - 1];
                    // Tail indices come from the sorted array: with 200 values and both percents
                    // at 0.01, highTail is element (int)(200*0.99)=198 and lowTail is element 2.
                    // Clamping keeps out-of-range percents valid, so a highTailPercent of 0 gives
                    // index 200, clamped to 199, which is the maximum.
                    startPointIndex = (int)(tempdoubles.Length * (1d - highTailPercent));
                    endPointIndex = (int)(tempdoubles.Length * lowTailPercent);
                    startPointIndex = Math.Max(0, Math.Min(startPointIndex, tempdoubles.Length - 1));
                    endPointIndex = Math.Max(0, Math.Min(endPointIndex, tempdoubles.Length - 1));
                    highTail = tempdoubles[startPointIndex];
                    lowTail = tempdoubles[endPointIndex];

                    // With an even count the median averages the two middle values (indices 1 and
                    // 2 for four values); with an odd count it takes the single middle one (index
                    // 2 for five).
                    if (tempdoubles.Length % 2 == 0)
                    {
                        median = tempdoubles[tempdoubles.Length / 2] + tempdoubles[tempdoubles.Length / 2 - 1];
                        median = median / 2;
                    }
                    else
                    {
                        median = tempdoubles[(int)Math.Floor((double)(tempdoubles.Length / 2))];
                    }

                    mean = 0;
                    for (int i = 0; i < tempdoubles.Length; i++)
                    {
                        mean = mean + tempdoubles[i];
                    }
                    mean = mean / tempdoubles.Length;
                }
            }
            catch (Exception e)
            {
                // Any exception in the calculation zeroes all outputs and reports its text in the
                // message instead of propagating.
                mean = 0;
                median = 0;
                min = 0;
                max = 0;
                highTail = 0;
                lowTail = 0;
                sumpixels = 0;
                usedpixels = 0;

                message = "INTERNAL ERROR: " + e.Message;
            }
        }
        /// <summary>
        /// The sum is divided by the normal's length, so the normal need not be a unit vector and
        /// the result is still the true signed distance.
        /// </summary>
        private static double PointToPlane(double pointX, double pointY, double pointZ, double a, double b, double c, double d)
        {
            double pMag = Math.Sqrt(a * a + b * b + c * c);
            double dist = (a * pointX + b * pointY + c * pointZ + d) / pMag;

            return dist;
        }
        /// <summary>
        /// Gives the same result as the other overload, reading the normal and Offset straight from
        /// the plane and subtracting Offset.
        /// </summary>
        private static double PointToPlane(double pointX, double pointY, double pointZ, Cog3DPlane p)
        {
            double pMag = Math.Sqrt(p.Normal.X * p.Normal.X + p.Normal.Y * p.Normal.Y + p.Normal.Z * p.Normal.Z);
            double dist = (p.Normal.X * pointX + p.Normal.Y * pointY + p.Normal.Z * pointZ - p.Offset) / pMag;
            return dist;
        }
    }
}

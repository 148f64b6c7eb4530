using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace BraveTro
{
    public partial class Process
    {
        // The CPU pipelines of Process.PlaneCorrectionAndMedianFilter.cs keep their per-call state in these holders and hand
        // their loop methods to Parallel.For; each loop runs the matching row/column body of
        // Process.CpuLoopBodies.cs, Process.Img.cs or the GPU kernel beside it.

        private unsafe class BackgroundRemovalThresholdVariables
        {
            public byte* tablePtr, maskPtr;
            public ushort* dataPtr;
            public ushort lowThreshold, highThreshold;
            public int imageWidth;

            /// <summary>Table entry v is 255 inside [low, high], else 0.</summary>
            public void GenThresholdTableUshortLoopVar(int v)
            {
                tablePtr[v] = (v >= lowThreshold && v <= highThreshold) ? (byte)255 : (byte)0;
            }

            /// <summary>ORs the table value of each pixel of row y into the mask.</summary>
            public void ThresholdUshortLoopVar(int y)
            {
                int offset = y * imageWidth;
                for (int x = 0; x < imageWidth; x++)
                    maskPtr[offset + x] |= tablePtr[dataPtr[offset + x]];
            }
        }

        private unsafe class MedianFilterVariables
        {
            public ushort* ushortZPtr, ushortZClonePtr, histArrayPtr, highLevelHistArrayPtr;
            public byte* maskPtr;
            public int* sumUshortZArrayPtr;
            public int imageWidth, imageHeight, filterWinSize, pixelArrayLen, highLevelShift, highLevelHistLen, minValidCount;
            public float targetPercentage;
            public byte targetMaskValue;
            public ushort minUshortZ, ushortZStep;

            /// <summary>
            /// Column x of FastMedianFilterTwoLevel_Gpu: a sliding window histogram walks the
            /// column, reading the clone and writing the median bin's mean height in place.
            /// </summary>
            public void FastMedianFilterWidthLoop(int x)
            {
                if (filterWinSize == 0) return;
                ushort* hist = histArrayPtr + pixelArrayLen * x;
                int* sum = sumUshortZArrayPtr + pixelArrayLen * x;
                ushort* highHist = highLevelHistArrayPtr + highLevelHistLen * x;
                ClearColumn(hist, sum, highHist);

                int totalCount = 0;
                bool resetArray = true;
                for (int y = 0; y < imageHeight; y++)
                {
                    int surfaceIndex = x + y * imageWidth;
                    bool centreValid = IsValid(surfaceIndex);
                    if (resetArray)
                    {
                        totalCount = 0;
                        if (centreValid)
                        {
                            resetArray = false;
                            for (int j = -filterWinSize; j < filterWinSize; j++)
                                for (int i = -filterWinSize; i < filterWinSize; i++)
                                    totalCount += AddPixel(x + i, y + j, 1, hist, sum, highHist);
                        }
                    }
                    else if (centreValid)
                    {
                        for (int i = -filterWinSize; i < filterWinSize; i++)
                        {
                            totalCount -= AddPixel(x + i, y - 1 - filterWinSize, -1, hist, sum, highHist);
                            totalCount += AddPixel(x + i, y + filterWinSize - 1, 1, hist, sum, highHist);
                        }
                    }
                    else
                    {
                        resetArray = true;
                        totalCount = 0;
                        ClearColumn(hist, sum, highHist);
                    }

                    if (totalCount > 0)
                    {
                        if (totalCount >= minValidCount)
                            ushortZPtr[surfaceIndex] = MedianOf(hist, sum, highHist, (int)(totalCount * targetPercentage));
                        else
                            ushortZPtr[surfaceIndex] = 0;
                    }
                }
            }

            bool IsValid(int index)
            {
                return ushortZClonePtr[index] != 0 && ushortZClonePtr[index] != ushort.MaxValue && maskPtr[index] == targetMaskValue;
            }

            void ClearColumn(ushort* hist, int* sum, ushort* highHist)
            {
                for (int i = 0; i < pixelArrayLen; i++) { hist[i] = 0; sum[i] = 0; }
                for (int i = 0; i < highLevelHistLen; i++) highHist[i] = 0;
            }

            /// <summary>Adds (sign 1) or removes (sign -1) pixel (px, py); returns 1 if it counted.</summary>
            int AddPixel(int px, int py, int sign, ushort* hist, int* sum, ushort* highHist)
            {
                if (px < 0 || py < 0 || px >= imageWidth || py >= imageHeight) return 0;
                int index = px + py * imageWidth;
                if (!IsValid(index)) return 0;
                int value = (ushortZClonePtr[index] - minUshortZ) / ushortZStep;
                value = Math.Min(Math.Max(0, value), pixelArrayLen - 1);
                sum[value] += sign * ushortZClonePtr[index];
                hist[value] = (ushort)(hist[value] + sign);
                highHist[value >> highLevelShift] = (ushort)(highHist[value >> highLevelShift] + sign);
                return 1;
            }

            ushort MedianOf(ushort* hist, int* sum, ushort* highHist, int targetTotalCount)
            {
                int total = 0;
                for (int ra = 0; ra < highLevelHistLen; ra++)
                {
                    if (total + highHist[ra] <= targetTotalCount) { total += highHist[ra]; continue; }
                    for (int a = ra << highLevelShift; a < pixelArrayLen; a++)
                    {
                        total += hist[a];
                        if (total > targetTotalCount) return (ushort)(sum[a] / hist[a]);
                    }
                    break;
                }
                return 0;
            }
        }

        private unsafe class GridProcessVariables
        {
            public int imageWidth, imageHeight, planeRegionGridSize, gridWidth;
            public float minPlaneMarkDistanceRatio, minGridMarksDistanceRatio;
            public float* markPointFeatureArrayPtr, gridNormListTemp;
            public short[][] markCoordinateList;

            public void GetGridNormYLoop(int gridY)
            {
                FitGridMapPlanesCalcNormals(gridY, markCoordinateList, gridWidth, gridNormListTemp, imageWidth, imageHeight, planeRegionGridSize, minPlaneMarkDistanceRatio, minGridMarksDistanceRatio, markPointFeatureArrayPtr);
            }
        }

        private unsafe class ProcessZBaseVariables
        {
            public float* xyzPtr, gridNormList;
            public bool* maskPtr;
            public ushort* ushortZPtr;
            public int imageWidth, planeRegionGridSize, gridSizeX;
            public float z0, zInc, rangeCheckMinZ, rangeCheckMaxZ, solderOffsetParam1, solderOffsetParam2;
            public uint offsetMode;

            public void ProcessZBaseHeightLoop(int y)
            {
                RangeCheckMap(gridSizeX, xyzPtr, maskPtr, ushortZPtr, imageWidth, z0, zInc, gridNormList, planeRegionGridSize, rangeCheckMinZ, rangeCheckMaxZ, offsetMode, solderOffsetParam1, solderOffsetParam2, y);
            }
        }

        private unsafe class PostProcessPlaneCorrectionVariables
        {
            public int imageWidth, imageHeight, markWidth, markHeight;
            public float xInc, yInc, zInc, x0, y0, z0;
            public float* xyzPtr, markPointFeatureArrayPtr;
            public bool* maskPtr;
            public ushort* ushortZPtr;
            public float[] floatXList;
            public ushort[] markTopLeftXArrayClone, markTopLeftYArrayClone;

            public void GenFloatXListLoop(int x)
            {
                BakeXYZMatrixesXBeforeYFloat(x, xInc, x0, floatXList);
            }

            public void GenXYZHeightLoop(int y)
            {
                BakeXYZMatrixesYAfterXFloat(y, imageWidth, imageHeight, xInc, yInc, zInc, x0, y0, z0, xyzPtr, maskPtr, ushortZPtr, floatXList);
            }

            public void ProcessXYZfromRange(int i)
            {
                AveragePtTocalculateMarkFeatureA(i, imageWidth, imageHeight, markTopLeftXArrayClone, markTopLeftYArrayClone, xyzPtr, maskPtr, markPointFeatureArrayPtr, markWidth, markHeight);
            }
        }

        /// <summary>
        /// For each mark: its grid cell (x, y) and its centre pixel (x, y), the layout that
        /// GetGridNearestMarkList reads.
        /// </summary>
        public static short[][] calculateMarkCoordinates(int imageWidth, int imageHeight, ushort[] markTopLeftXArray, ushort[] markTopLeftYArray, int markPointLen, int markWidth, int markHeight, int planeRegionGridSize)
        {
            short[][] result = new short[markPointLen][];
            for (int i = 0; i < markPointLen; i++)
            {
                int cx = Math.Min(markTopLeftXArray[i] + markWidth / 2, imageWidth - 1);
                int cy = Math.Min(markTopLeftYArray[i] + markHeight / 2, imageHeight - 1);
                result[i] = new short[] { (short)(cx / planeRegionGridSize), (short)(cy / planeRegionGridSize), (short)cx, (short)cy };
            }
            return result;
        }

        /// <summary>Indices of the first len values in ascending order; the values stay as they are.</summary>
        private static int[] SortWithIndex(float[] values, int len)
        {
            float[] keys = new float[len];
            Array.Copy(values, keys, len);
            int[] indices = Enumerable.Range(0, len).ToArray();
            Array.Sort(keys, indices);
            return indices;
        }

        /// <summary>
        /// Smallest-area rectangle around the points (convex hull, one edge of the hull on a
        /// side): centre, side lengths and the angle of its Width side in degrees.
        /// </summary>
        private static RotatedRectangle FindMinimumRotatedRectangle(List<Point> points)
        {
            List<Point> hull = ConvexHull(points);
            RotatedRectangle best = new RotatedRectangle();
            double bestArea = double.MaxValue;
            for (int i = 0; i < hull.Count; i++)
            {
                Point a = hull[i], b = hull[(i + 1) % hull.Count];
                double theta = hull.Count > 1 ? Math.Atan2(b.Y - a.Y, b.X - a.X) : 0;
                double c = Math.Cos(theta), s = Math.Sin(theta);
                double minU = double.MaxValue, maxU = double.MinValue, minV = double.MaxValue, maxV = double.MinValue;
                foreach (Point p in hull)
                {
                    double u = p.X * c + p.Y * s, v = -p.X * s + p.Y * c;
                    minU = Math.Min(minU, u); maxU = Math.Max(maxU, u);
                    minV = Math.Min(minV, v); maxV = Math.Max(maxV, v);
                }
                double area = (maxU - minU) * (maxV - minV);
                if (area < bestArea)
                {
                    bestArea = area;
                    double cu = (minU + maxU) / 2, cv = (minV + maxV) / 2;
                    best.X = cu * c - cv * s;
                    best.Y = cu * s + cv * c;
                    best.Width = maxU - minU;
                    best.Height = maxV - minV;
                    best.Angle = theta * 180d / Math.PI;
                }
            }
            return best;
        }

        private static List<Point> ConvexHull(List<Point> points)
        {
            List<Point> p = points.Distinct().OrderBy(q => q.X).ThenBy(q => q.Y).ToList();
            if (p.Count < 3) return p;
            List<Point> hull = new List<Point>();
            Func<Point, Point, Point, long> cross = (o, a, b) => (long)(a.X - o.X) * (b.Y - o.Y) - (long)(a.Y - o.Y) * (b.X - o.X);
            for (int pass = 0; pass < 2; pass++)
            {
                int start = hull.Count;
                foreach (Point q in p)
                {
                    while (hull.Count >= start + 2 && cross(hull[hull.Count - 2], hull[hull.Count - 1], q) <= 0)
                        hull.RemoveAt(hull.Count - 1);
                    hull.Add(q);
                }
                hull.RemoveAt(hull.Count - 1);
                p.Reverse();
            }
            return hull;
        }

        /// <summary>
        /// Cells whose record is all zero (no usable marks) take the mean of their fitted
        /// 8-neighbours, repeated until every cell is filled or nothing more can be filled.
        /// </summary>
        private static unsafe void NormMendIter(float* xyzPtr, int imageWidth, int imageHeight, int planeRegionGridSize, float* gridNormList, int gridWidth, int gridHeight)
        {
            int count = gridWidth * gridHeight;
            Func<int, bool> empty = g => gridNormList[g * 6] == 0 && gridNormList[g * 6 + 1] == 0 && gridNormList[g * 6 + 2] == 0;
            bool changed = true;
            while (changed)
            {
                changed = false;
                bool[] wasEmpty = Enumerable.Range(0, count).Select(empty).ToArray();
                for (int g = 0; g < count; g++)
                {
                    if (!wasEmpty[g]) continue;
                    int gx = g % gridWidth, gy = g / gridWidth, n = 0;
                    float[] sum = new float[6];
                    for (int dy = -1; dy <= 1; dy++)
                        for (int dx = -1; dx <= 1; dx++)
                        {
                            int nx = gx + dx, ny = gy + dy;
                            if (nx < 0 || ny < 0 || nx >= gridWidth || ny >= gridHeight || wasEmpty[nx + ny * gridWidth]) continue;
                            for (int k = 0; k < 6; k++) sum[k] += gridNormList[(nx + ny * gridWidth) * 6 + k];
                            n++;
                        }
                    if (n == 0) continue;
                    for (int k = 0; k < 6; k++) gridNormList[g * 6 + k] = sum[k] / n;
                    changed = true;
                }
            }
        }

        /// <summary>Smooths the grid records with their 3x3 neighbourhood.</summary>
        private static unsafe void NormFilter(float* gridNormList, int gridWidth, int gridHeight)
        {
            float[][] gridNormMap = new float[gridWidth * gridHeight][];
            float[][] gridNormMapClone = new float[gridWidth * gridHeight][];
            Parallel.For(0, gridHeight, y => GridNormListToMap(y, gridNormList, gridNormMap, gridWidth));
            Parallel.For(0, gridWidth * gridHeight, i => CloneGridNormMapEntry(i, gridNormMap, gridNormMapClone));
            Parallel.For(0, gridHeight, y => AverageGridNormMap(y, gridNormMap, gridNormMapClone, gridWidth, gridHeight));
            Parallel.For(0, gridHeight, y => GridNormMapToList(y, gridNormMap, gridNormList, gridWidth));
        }
            private struct RgbColor
        {
            public byte r, g, b;
            public RgbColor(byte r, byte g, byte b) { this.r = r; this.g = g; this.b = b; }
        }

        /// <summary>Hue halved (0..180) as in RgbToHsv_Gpu; saturation and value 0..255.</summary>
        private struct HsvColor
        {
            public float h;
            public byte s, v;
        }

        /// <summary>The per-pixel conversion of RgbToHsv_Gpu, for RgbToHsv_Cpu.</summary>
        private static HsvColor rgbToHsvColor(RgbColor rgb)
        {
            float r = rgb.r / 255.0f, g = rgb.g / 255.0f, b = rgb.b / 255.0f;
            float max = Math.Max(Math.Max(b, g), r), min = Math.Min(Math.Min(b, g), r);
            float diff = max - min, h;
            float s = max == 0 ? 0 : diff / max;
            diff = diff == 0 ? 0f : 60f / diff;
            if (max == r) h = (g - b) * diff;
            else if (max == g) h = 120 + (b - r) * diff;
            else h = 240 + (r - g) * diff;
            h = h < 0 ? h + 360 : h;
            return new HsvColor { h = (float)Math.Round(h / 2.0f), s = (byte)Math.Round(s * 255.0f), v = (byte)Math.Round(max * 255.0f) };
        }
    }
}

/*
 * Wraps a native contour set, held as a count, a native pointer in RawDataPtr and a six-int
 * reserved block, and exposes contour operations on it. Most methods pass `this` to a per-instance
 * BradadexContourTool, or to RegionTool or BradadexContourApi directly, and receive results
 * through ref arguments. Float results are widened into double arrays with one entry per native
 * element, while the scalar overloads read only element [0]. GetBradadexContourStruct rebuilds the
 * struct each native call receives from those three fields, and Update writes them back. Dispose
 * or the finalizer releases the native memory through bradadexClearContourXld.
 */
using System;
using System.Runtime.InteropServices;

using BradadexCore;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Region;
using BelreTra.Region.Params;
using BelreTra.ToolInterface.Params;

namespace BelreTra.BradadexContour.Params
{
    /// <summary>
    /// Owns the native contour memory behind RawDataPtr. IDisposable lets callers free it at a
    /// known point, and the finalizer further down frees it if Dispose was never called. Several
    /// constructors build their result in a temporary instance, then take over its pointer and zero
    /// it in the temporary so the memory is freed once.
    /// </summary>
    public class BradadexContours : BradadexObject,IDisposable
    {
        /// <summary>
        /// Number of contours as last reported by the native layer. It is set only from a
        /// BradadexContourStruct, in the default constructor or in Update.
        /// BradadexTestEqualContours reads it to reject an empty set on either side.
        /// </summary>
        public int nContours = 0;

        /// <summary>
        /// Six-int block that goes out to and comes back from the native struct unchanged on this
        /// side. It stays null until a constructor or Update copies it from a struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal int[] reserved = null;
        /// <summary>
        /// Returns RawDataPtr directly rather than a copy of the data. Dispose sets RawDataPtr to
        /// zero after a successful clear, so a value read before Dispose no longer points at live
        /// contours.
        /// </summary>
        public IntPtr pContours
        {
            get
            {
                return RawDataPtr;
            }
        }

        /// <summary>
        /// Each instance creates its own tool, and every method below that works through
        /// internalContourTool passes `this` as the source.
        /// </summary>
        BradadexContourTool internalContourTool = new BradadexContourTool();

        /// <summary>
        /// Asks the native layer for an empty contour set and adopts its count, pointer and
        /// reserved block. Most operations create one of these as the destination and pass it by
        /// ref, and the tool fills it in.
        /// </summary>
        public BradadexContours()
        {            
            BradadexContourStruct bradadexContourStruct = new BradadexContourStruct();
            BradadexContourApi.bradadexCreateEmptyContourXld(ref bradadexContourStruct);
            nContours = bradadexContourStruct.nContours;
            RawDataPtr = bradadexContourStruct.pContours;
            reserved = bradadexContourStruct.reserved;
        }

        /// <summary>
        /// 轮廓生成区域
        /// </summary>
        /// <param name="regSrc"></param>
        /// <param name="model"></param>
        public BradadexContours(BradadexRegions regSrc,
            EContoursModelType model)
        {
            // Takes a struct snapshot of the source region so that the native call reads the
            // region's current pointer and count.
            BradadexRegionStruct srcRegionStruct = regSrc.GetRegionStruct();
            BradadexContourStruct bradadexContourStruct = new BradadexContourStruct();
            // The mode enum is passed as its integer value, and the native layer fills
            // bradadexContourStruct with newly created contours.
            int ret = BradadexContourApi.bradadexGenContourRegionXld(ref srcRegionStruct, ref bradadexContourStruct, (int)model);
            BradadexAPI.ErrorMessage(ret);
            // Update adopts the native pointer, so this instance now owns the new contours and
            // frees them in Dispose. The result code is passed to ErrorMessage before this
            // adoption.
            this.Update(bradadexContourStruct);
        }

        /// <summary>
        /// 轮廓转为图像
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="color"></param>
        /// <param name="width"></param>
        /// <param name="heigh"></param>
        /// <returns></returns>
        public BradadexImage BradadexXldToImage(int channel, BradadexColor color, int width, int heigh)
        {
            // Starts with an empty image that the tool fills through the ref. The tool's enum
            // result is cast to int because ErrorMessage is called with an int here.
            BradadexImage imgDst = new BradadexImage();
            int ret = (int)internalContourTool.bradadexContourXldToImage(this, ref imgDst, channel, color, width, heigh);
            BradadexAPI.ErrorMessage(ret);
            return imgDst;
        }

        /// <summary>
        /// 绘制轮廓
        /// </summary>
        /// <param name="imgSrc"></param>
        /// <param name="channel"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public BradadexImage BradadexDrawContourXld(BradadexImage imgSrc, int channel, BradadexColor color)
        {
            BradadexImage imgDst = new BradadexImage();
            // imgSrc is also passed by ref, so any reassignment the tool makes reaches only the
            // local parameter and not the caller's variable. The drawing lands in the new imgDst.
            int ret = (int)internalContourTool.bradadexDrawContourXld(this, ref imgSrc, ref imgDst, channel, color);
            BradadexAPI.ErrorMessage(ret);
            return imgDst;
        }

        /// <summary>
        /// 生成区域
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public BradadexRegions BradadexGenRegionContourXld(ERegionFillType type)
        {
            // A RegionTool is created for each call with both arguments 0. It fills the new regDst
            // from this contour set.
            RegionTool regionTool = new RegionTool(0, 0);
            BradadexRegions regDst = new BradadexRegions();
            int ret = (int)regionTool.bradadexGenRegionContourXld(this, ref regDst, type);
            BradadexAPI.ErrorMessage(ret);
            return regDst;
        }

        /// <summary>
        /// Returns every contour point, widened from float to double. The tool replaces the empty
        /// float arrays through ref. The loop runs over rows.Length, so cols_f must be at least as
        /// long as rows_f. For example, 4 returned rows with 4 columns give two 4-element double
        /// arrays.
        /// </summary>
        public void BradadexGetContourXld(out double[] rows,out double[] cols)
        {
            float[] rows_f = { };
            float[] cols_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexGetContourXld(this, ref rows_f, ref cols_f);
            rows = new double[rows_f.Length];
            cols = new double[cols_f.Length];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = rows_f[i];
                cols[i] = cols_f[i];
            }
            // ErrorMessage runs only after the copy, so the output arrays are built from whatever
            // the tool left in rows_f and cols_f, which stay empty if it left them untouched.
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// 选择轮廓
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public BradadexContours BradadexSelectContourXld(int[] index)
        {
            // Copies the contours at the given indices into a new set and leaves this one
            // unchanged. The index values are passed to the tool as given.
            BradadexContours contoursDst = new BradadexContours();
            ErrorInfoEnum ret = internalContourTool.bradadexSelectContourXld(this, ref contoursDst, index);
            BradadexAPI.ErrorMessage(ret);
            return contoursDst;
        }

        public BradadexContours BradadexSelectContourXld(int index)
        { 
            // Wraps the single index in a one-element array so that the same native selection path
            // serves both overloads.
            BradadexContours contoursDst = new BradadexContours();
            int[] _index = { index };
            ErrorInfoEnum ret = internalContourTool.bradadexSelectContourXld(this, ref contoursDst, _index);
            BradadexAPI.ErrorMessage(ret);
            return contoursDst;
        }

        /// <summary>
        /// XLD轮廓面积和重心
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="pointOrder"></param>
        public double[] BradadexAreaCenterContourXld(out double[] row, out double[] column, out EPointOrder[] pointOrder)
        {
            // Per-contour area and centre. The empty arrays act as placeholders that the tool
            // replaces through ref.
            float[] area_f = { };
            float[] row_f = { };
            float[] column_f = { };
            int[] pointOrder_f = { };

            pointOrder = new EPointOrder[] { };
            ErrorInfoEnum ret = internalContourTool.bradadexAreaCenterContourXld(this, ref area_f, ref row_f, ref column_f, ref pointOrder_f);
            // Every output is sized by area_f.Length, so row_f, column_f and pointOrder_f must
            // hold at least that many entries. With 2 areas returned, all four outputs have 2
            // elements.
            double[] area = new double[area_f.Length];
            row = new double[area_f.Length];
            column = new double[area_f.Length];
            pointOrder = new EPointOrder[area_f.Length];
            for (int i = 0; i < area_f.Length; i++)
            {
                area[i] = area_f[i];
                row[i] = row_f[i];
                column[i] = column_f[i];
                // Here a native flag of 0 maps to BRADADEX_NEGATIVE and any other value maps to
                // BRADADEX_POSITIVE.
                if (pointOrder_f[i] == 0)
                {
                    pointOrder[i] = EPointOrder.BRADADEX_NEGATIVE;
                }
                else
                {
                    pointOrder[i] = EPointOrder.BRADADEX_POSITIVE;
                }
            }
            BradadexAPI.ErrorMessage(ret);
            return area;
        }
        public double[] BradadexAreaCenterContourXld(out double[] row, out double[] column, out string[] pointOrder)
        {
            // Same native call as the enum overload above, but reports the point order as text.
            float[] area_f = { };
            float[] row_f = { };
            float[] column_f = { };
            int[] pointOrder_f = { };
            pointOrder = new string[] { };
            ErrorInfoEnum ret = internalContourTool.bradadexAreaCenterContourXld(this, ref area_f, ref row_f, ref column_f, ref pointOrder_f);
            double[] area = new double[area_f.Length];
            row = new double[area_f.Length];
            column = new double[area_f.Length];
            pointOrder = new string[area_f.Length];
            for (int i = 0; i < area_f.Length; i++)
            {
                area[i] = area_f[i];
                row[i] = row_f[i];
                column[i] = column_f[i];
                // The string overload maps the flag the same way: 0 gives "negative" and any
                // other value gives "positive", so the same flag reads alike in both overloads.
                if (pointOrder_f[i] == 0)
                {
                    pointOrder[i] = "negative";
                }
                else
                {
                    pointOrder[i] = "positive";
                }
            }
            BradadexAPI.ErrorMessage(ret);
            return area;
        }


        /// <summary>
        /// Scalar form. It runs the full per-contour call but keeps only the first contour's
        /// values. With 3 contours, the area, centre and order of contour 0 are returned and the
        /// rest are dropped. If the tool returns empty arrays, reading [0] throws
        /// IndexOutOfRangeException before ErrorMessage runs.
        /// </summary>
        public double BradadexAreaCenterContourXld(out double row, out double column, out EPointOrder pointOrder)
        {
            float[] area_f = new float[0];
            float[] row_f = new float[0];
            float[] column_f = new float[0];
            int[] pointOrder_f = new int[0];
            ErrorInfoEnum ret = internalContourTool.bradadexAreaCenterContourXld(this, ref area_f, ref row_f, ref column_f, ref pointOrder_f);
            double area = area_f[0];
            row = row_f[0];
            column = column_f[0];
            if (pointOrder_f[0] == 0)
            {
                pointOrder = EPointOrder.BRADADEX_NEGATIVE;
            }
            else
            {
                pointOrder = EPointOrder.BRADADEX_POSITIVE;
            }
            BradadexAPI.ErrorMessage(ret);
            return area;
        }


        /// <summary>
        /// XLD轮廓的高和宽度比
        /// </summary>
        /// <param name="width"></param>
        /// <param name="ratio"></param>
        /// <returns></returns>
        public double[] BradadexHeightWidthRatioContourXld(out double[] width, out double[] ratio)
        {
            // Returns per-contour height, with width and ratio as out arrays. All three are sized
            // by height_f.Length and widened from float.
            float[] height_f = { };
            float[] width_f = { };
            float[] ratio_f = { };

            ErrorInfoEnum ret = internalContourTool.bradadexHeightWidthRatioContourXld(this, ref height_f, ref width_f, ref ratio_f);
            double[] height = new double[height_f.Length];
            width = new double[height_f.Length];
            ratio = new double[height_f.Length];
            for (int i = 0; i < height_f.Length; i++)
            {
                height[i] = height_f[i];
                width[i] = width_f[i];
                ratio[i] = ratio_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return height;
        }
        /// <summary>
        /// Scalar form that keeps only the first contour's height, width and ratio. Indexing [0]
        /// requires the tool to return at least one element.
        /// </summary>
        public double BradadexHeightWidthRatioContourXld(out double width, out double ratio)
        {
            float[] height_f = { };
            float[] width_f = { };
            float[] ratio_f = { };

            ErrorInfoEnum ret = internalContourTool.bradadexHeightWidthRatioContourXld(this, ref height_f, ref width_f, ref ratio_f);
            double height = height_f[0];
            width = width_f[0];
            ratio = ratio_f[0];
            BradadexAPI.ErrorMessage(ret);
            return height;
        }


        /// <summary>
        /// Smallest enclosing circle per contour. Each output is sized by its own float array, but
        /// the copy loop runs over column_f.Length, so row_f and radius_f must hold at least that
        /// many entries.
        /// </summary>
        public void BradadexSmallestCircleContourXld(out double[] row, out double[] column, out double[] radius)
        {
            float[] row_f = { };
            float[] column_f = { };
            float[] radius_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexSmallestCircleContourXld(this, ref row_f, ref column_f, ref radius_f);
            row = new double[row_f.Length];
            column = new double[column_f.Length];
            radius = new double[radius_f.Length];
            for (int i = 0; i < column_f.Length; i++)
            {
                row[i] = row_f[i];
                column[i] = column_f[i];
                radius[i] = radius_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// Keeps only the first contour's circle. The zero-length placeholders must be replaced by
        /// the tool before [0] is read.
        /// </summary>
        public void BradadexSmallestCircleContourXld(out double row, out double column, out double radius)
        {
            float[] row_f = new float[0];
            float[] column_f = new float[0];
            float[] radius_f = new float[0];
            ErrorInfoEnum ret = internalContourTool.bradadexSmallestCircleContourXld(this, ref row_f, ref column_f, ref radius_f);
            row = row_f[0];
            column = column_f[0];
            radius = radius_f[0];
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// One circularity value per element returned by the tool, widened to double. An empty
        /// float array gives an empty result.
        /// </summary>
        public double[] BradadexCircularityContourXld()
        {
            float[] circularity_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexCircularityContourXld(this, ref circularity_f);
            double[] circularity = new double[circularity_f.Length];
            for (int i = 0; i < circularity_f.Length; i++)
            {
                circularity[i] = circularity_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return circularity;
        }

        /// <summary>
        /// Same widening pattern as circularity, for the rectangularity values the tool returns.
        /// </summary>
        public double[] BradadexRectangularityContourXld()
        {
            float[] rectangularity_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexRectangularityContourXld(this, ref rectangularity_f);
            double[] rectangularity = new double[rectangularity_f.Length];
            for (int i = 0; i < rectangularity_f.Length; i++)
            {
                rectangularity[i] = rectangularity_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return rectangularity;
        }

        /// <summary>
        /// Same widening pattern, for the compactness values the tool returns.
        /// </summary>
        public double[] BradadexCompactnessContourXld()
        {
            float[] compactness_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexCompactnessContourXld(this, ref compactness_f);
            double[] compactness = new double[compactness_f.Length];
            for (int i = 0; i < compactness_f.Length; i++)
            {
                compactness[i] = compactness_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return compactness;
        }

        /// <summary>
        /// Same widening pattern, for the convexity values the tool returns.
        /// </summary>
        public double[] BradadexConvexityContourXld()
        {
            float[] convexity_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexConvexityContourXld(this, ref convexity_f);
            double[] convexity = new double[convexity_f.Length];
            for (int i = 0; i < convexity_f.Length; i++)
            {
                convexity[i] = convexity_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return convexity;
        }


        /// <summary>
        /// Returns phi and gives m20 and m02 as out arrays. All three are sized by phi_f.Length, so
        /// the tool's three arrays must match in length.
        /// </summary>
        public double[] BradadexMomentsContourXld(out double[] m20, out double[] m02)
        {
            float[] phi_f = { };
            float[] m20_f = { };
            float[] m02_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexMomentsContourXld(this, ref phi_f, ref m20_f, ref m02_f);
            double[] phi = new double[phi_f.Length];
            m20 = new double[phi_f.Length];
            m02 = new double[phi_f.Length];
            for (int i = 0; i < phi_f.Length; i++)
            {
                phi[i] = phi_f[i];
                m20[i] = m20_f[i];
                m02[i] = m02_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return phi;
        }

        /// <summary>
        /// First-contour form of the moments call above.
        /// </summary>
        public double BradadexMomentsContourXld(out double m20, out double m02)
        {
            float[] phi_f = { };
            float[] m20_f = { };
            float[] m02_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexMomentsContourXld(this, ref phi_f, ref m20_f, ref m02_f);
            double phi = phi_f[0];
            m20= m20_f[0];
            m02 = m02_f[0];
            BradadexAPI.ErrorMessage(ret);
            return phi;
        }

        /// <summary>
        /// Uses the separate points-based native moments call, with the same output layout as
        /// BradadexMomentsContourXld.
        /// </summary>
        public double[] BradadexMomentsPointsContourXld(out double[] m20, out double[] m02)
        {
            float[] phi_f = { };
            float[] m20_f = { };
            float[] m02_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexMomentsPointsContourXld(this, ref phi_f, ref m20_f, ref m02_f);
            double[] phi = new double[phi_f.Length];
            m20 = new double[phi_f.Length];
            m02 = new double[phi_f.Length];
            for (int i = 0; i < phi_f.Length; i++)
            {
                phi[i] = phi_f[i];
                m20[i] = m20_f[i];
                m02[i] = m02_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return phi;
        }

        /// <summary>
        /// First-contour form of the points-based moments.
        /// </summary>
        public double BradadexMomentsPointsContourXld(out double m20, out double m02)
        {
            float[] phi_f = { };
            float[] m20_f = { };
            float[] m02_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexMomentsPointsContourXld(this, ref phi_f, ref m20_f, ref m02_f);
            double phi = phi_f[0];
            m20 = m20_f[0];
            m02 = m02_f[0];
            BradadexAPI.ErrorMessage(ret);
            return phi;
        }


        /// <summary>
        /// Returns ra and gives rb and phi as out arrays. All are sized by ra_f.Length and copied
        /// index by index.
        /// </summary>
        public double[] BradadexEllipticAxisContourXld(out double[] rb, out double[] phi)
        {
            float[] ra_f = { };
            float[] rb_f = { };
            float[] phi_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexEllipticAxisContourXld(this, ref ra_f, ref rb_f, ref phi_f);
            double[] ra = new double[ra_f.Length];
            rb = new double[ra_f.Length];
            phi = new double[ra_f.Length];
            for (int i = 0; i < ra_f.Length; i++)
            {
                ra[i] = ra_f[i];
                rb[i] = rb_f[i];
                phi[i] = phi_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return ra;
        }

        /// <summary>
        /// First-contour form of the elliptic axis call.
        /// </summary>
        public double BradadexEllipticAxisContourXld(out double rb, out double phi)
        {
            float[] ra_f = { };
            float[] rb_f = { };
            float[] phi_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexEllipticAxisContourXld(this, ref ra_f, ref rb_f, ref phi_f);
            double ra = ra_f[0];
            rb = rb_f[0];
            phi = phi_f[0];
            BradadexAPI.ErrorMessage(ret);
            return ra;
        }

        /// <summary>
        /// Uses the points-based native elliptic axis call, with the same output layout as the call
        /// above.
        /// </summary>
        public double[] BradadexEllipticAxisPointsContourXld(out double[] rb, out double[] phi)
        {
            float[] ra_f = { };
            float[] rb_f = { };
            float[] phi_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexEllipticAxisPointsContourXld(this,  ref ra_f, ref rb_f, ref phi_f);
            double[] ra = new double[ra_f.Length];
            rb = new double[ra_f.Length];
            phi = new double[ra_f.Length];
            for (int i = 0; i < ra_f.Length; i++)
            {
                ra[i] = ra_f[i];
                rb[i] = rb_f[i];
                phi[i] = phi_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return ra;
        }

        /// <summary>
        /// First-contour form of the points-based elliptic axis.
        /// </summary>
        public double BradadexEllipticAxisPointsContourXld(out double rb, out double phi)
        {
            float[] ra_f = { };
            float[] rb_f = { };
            float[] phi_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexEllipticAxisPointsContourXld(this, ref ra_f, ref rb_f, ref phi_f);
            double ra = ra_f[0];
            rb = rb_f[0];
            phi = phi_f[0];
            BradadexAPI.ErrorMessage(ret);
            return ra;
        }


        /// <summary>
        /// Returns roundness and gives bulkiness and structureFactor as out arrays. All three are
        /// sized by roundness_f.Length.
        /// </summary>
        public double[] BradadexEccentricityContourXld(out double[] bulkiness, out double[] structureFactor)
        {
            float[] roundness_f = { };
            float[] bulkiness_f = { };
            float[] structureFactor_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexEccentricityContourXld(this, ref roundness_f, ref bulkiness_f, ref structureFactor_f);
            double[] roundness = new double[roundness_f.Length];
            bulkiness = new double[roundness_f.Length];
            structureFactor = new double[roundness_f.Length];
            for (int i = 0; i < roundness_f.Length; i++)
            {
                roundness[i] = roundness_f[i];
                bulkiness[i] = bulkiness_f[i];
                structureFactor[i] = structureFactor_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return roundness;
        }

        /// <summary>
        /// First-contour form of the eccentricity call.
        /// </summary>
        public double BradadexEccentricityContourXld(out double bulkiness, out double structureFactor)
        {
            float[] roundness_f = { };
            float[] bulkiness_f = { };
            float[] structureFactor_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexEccentricityContourXld(this, ref roundness_f, ref bulkiness_f, ref structureFactor_f);
            double roundness = roundness_f[0];
            bulkiness = bulkiness_f[0];
            structureFactor = structureFactor_f[0];
            BradadexAPI.ErrorMessage(ret);
            return roundness;
        }

        /// <summary>
        /// The points-based variant yields only the roundness array, with no bulkiness or structure
        /// factor.
        /// </summary>
        public double[] BradadexEccentricityPointsContourXld()
        {
            float[] roundness_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexEccentricityPointsContourXld(this, ref roundness_f);
            double[] roundness = new double[roundness_f.Length];
            for (int i = 0; i < roundness_f.Length; i++)
            {
                roundness[i] = roundness_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return roundness;
        }


        /// <summary>
        /// The tool's int array is returned as it is, with no copy or conversion, so the caller
        /// receives the same array object the tool produced.
        /// </summary>
        public int[] BradadexContourPointNumContourXld()
        {
            int[] points_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexContourPointNumContourXld(this, ref points_f);
            BradadexAPI.ErrorMessage(ret);
            return points_f;
        }

  
        /// <summary>
        /// Per-contour orientation, widened from float to double.
        /// </summary>
        public double[] BradadexOrientationContourXld()
        {
            float[] orientation_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexOrientationContourXld(this, ref orientation_f);
            double[] orientation = new double[orientation_f.Length];
            for (int i = 0; i < orientation_f.Length; i++)
            {
                orientation[i] = orientation_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return orientation;
        }

        /// <summary>
        /// Uses the points-based native orientation call, with the same widening as the call above.
        /// </summary>
        public double[] BradadexOrientationPointsContourXld()
        {
            float[] orientation_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexOrientationPointsContourXld(this, ref orientation_f);
            double[] orientation = new double[orientation_f.Length];
            for (int i = 0; i < orientation_f.Length; i++)
            {
                orientation[i] = orientation_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return orientation;
        }

        /// <summary>
        /// Gives, for each contour, two end points and the diameter between them. All five outputs
        /// are sized by row1_f.Length, so the other four float arrays must hold at least that many
        /// entries.
        /// </summary>
        public void BradadexDiameterContourXld(out double[] row1, out double[] column1, out double[] row2, out double[] column2, out double[] diameter)
        {
            float[] row1_f = { };
            float[] column1_f = { };
            float[] row2_f = { };
            float[] column2_f = { };
            float[] diameter_f = { };

            ErrorInfoEnum ret = internalContourTool.bradadexDiameterContourXld(this, ref row1_f, ref column1_f, ref row2_f, ref column2_f, ref diameter_f);

            row1 = new double[row1_f.Length];
            column1 = new double[row1_f.Length];
            row2 = new double[row1_f.Length];
            column2 = new double[row1_f.Length];
            diameter = new double[row1_f.Length];

            for (int i = 0; i < row1_f.Length; i++)
            {
                row1[i] = row1_f[i];
                column1[i] = column1_f[i];
                row2[i] = row2_f[i];
                column2[i] = column2_f[i];
                diameter[i] = diameter_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// Keeps only the first contour's diameter end points and length.
        /// </summary>
        public void BradadexDiameterContourXld(out double row1, out double column1, out double row2, out double column2, out double diameter)
        {
            float[] row1_f = { };
            float[] column1_f = { };
            float[] row2_f = { };
            float[] column2_f = { };
            float[] diameter_f = { };

            ErrorInfoEnum ret = internalContourTool.bradadexDiameterContourXld(this, ref row1_f, ref column1_f, ref row2_f, ref column2_f, ref diameter_f);

            row1 = row1_f[0];
            column1 = column1_f[0];
            row2 = row2_f[0];
            column2 = column2_f[0];
            diameter = diameter_f[0];

            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// 分割轮廓
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="smoothCont"></param>
        /// <param name="maxLineDist1"></param>
        /// <param name="maxLineDist2"></param>
        /// <returns></returns>
        public BradadexContours BradadexSegmentContoursXld(EContoursSplitType mode,int smoothCont, double maxLineDist1, double maxLineDist2)
        {
            // The mode is passed as its int value and both distances are narrowed to float. The
            // segmented contours go into the new contoursDst, and this set is left as it is.
            BradadexContours contoursDst = new BradadexContours();
            ErrorInfoEnum ret = internalContourTool.bradadexSegmentContoursXld(this, ref contoursDst, (int)mode, smoothCont, (float)maxLineDist1, (float)maxLineDist2);
            BradadexAPI.ErrorMessage(ret);
            return contoursDst;
        }

        /// <summary>
        /// 通过属性筛选轮廓
        /// </summary>
        /// <param name="features"></param>
        /// <param name="operation"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public BradadexContours BradadexSelectShapeContoursXld(EContoursShapeType[] features, EBradadexLogicType operation, double[] min, double[] max)
        {
            // Pairs each feature with the min and max at the same index. For example, features {A,
            // B}, min {10, 0.5} and max {100, 1.0} give the ranges A in [10, 100] and B in [0.5,
            // 1.0]. The loop runs over max.Length, so min must hold at least as many entries.
            BradadexContours contoursDst = new BradadexContours();
            float[] min_ = new float[min.Length];
            float[] max_ = new float[max.Length];
            for (int i = 0; i < max.Length; i++)
            {
                min_[i] = (float)min[i];
                max_[i] = (float)max[i];
            }
            ErrorInfoEnum ret = internalContourTool.bradadexSelectShapeContoursXld(this, ref contoursDst, features, (int)operation, min_, max_);
            BradadexAPI.ErrorMessage(ret);
            return contoursDst;
        }
        public BradadexContours BradadexSelectShapeContoursXld(EContoursShapeType features, EBradadexLogicType operation, double min, double max)
        {

            // Scalar form that wraps the single feature and its bounds in one-element arrays for
            // the same native call.
            BradadexContours contoursDst = new BradadexContours();
            EContoursShapeType[] _features = new EContoursShapeType[1];
            _features[0] = features;
            float[] min_ = new float[1];
            float[] max_ = new float[1];
            min_[0] = (float)min;
            max_[0] = (float)max;
            ErrorInfoEnum ret = internalContourTool.bradadexSelectShapeContoursXld(this, ref contoursDst, _features, (int)operation, min_, max_);
            BradadexAPI.ErrorMessage(ret);

            return contoursDst;
        }


        /// <summary>
        /// Areas come back as ints and are returned as the tool's own array. Only row and column
        /// are widened, each sized by its own float array.
        /// </summary>
        public int[] BradadexAreaCenterPointsContourXld(out double[] row, out double[] column)
        {
            int[] area_f = { };
            float[] row_f = { };
            float[] column_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexAreaCenterPointsContourXld(this, ref area_f, ref row_f, ref column_f);
            row = new double[row_f.Length];
            column = new double[column_f.Length];
            for (int i = 0; i < row_f.Length; i++)
            {
                row[i] = row_f[i];
                column[i] = column_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return area_f;
        }

        /// <summary>
        /// Same native call as BradadexAreaCenterPointsContourXld, under a second name.
        /// </summary>
        public int[] BradadexAreaCenterPointsXld(out double[] row, out double[] column)
        {
            int[] area_f = { };
            float[] row_f = { };
            float[] column_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexAreaCenterPointsContourXld(this, ref area_f, ref row_f, ref column_f);
            row = new double[row_f.Length];
            column = new double[column_f.Length];
            for (int i = 0; i < row_f.Length; i++)
            {
                row[i] = row_f[i];
                column[i] = column_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return area_f;
        }

        /// <summary>
        /// Keeps only the first contour's area and centre. The centre is widened from float, and
        /// the area stays an int.
        /// </summary>
        public int BradadexAreaCenterPointsContourXld(out double row, out double column)
        {
            int[] area_f = { };
            float[] row_f = { };
            float[] column_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexAreaCenterPointsContourXld(this, ref area_f, ref row_f, ref column_f);
            row = row_f[0];
            column = column_f[0];
            int area = area_f[0];
            BradadexAPI.ErrorMessage(ret);
            return area;
        }

        /// <summary>
        /// XLD轮廓是否封闭
        /// </summary>
        /// <returns></returns>
        public int[] BradadexTestClosedContourXld()
        {
            // Returns the tool's int flags as they are, one entry per element the native layer
            // produces.
            int[] isClosed_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexTestClosedContourXld(this, ref isClosed_f);
            BradadexAPI.ErrorMessage(ret);
            return isClosed_f;
        }

        /// <summary>
        /// 判断XLD轮廓是否自交
        /// </summary>
        /// <param name="closeXLD"></param>
        /// <returns></returns>
        public int[] BradadexTestSelfIntersectionContourXld(bool closeXLD)
        {
            // The native call takes an int flag, so true becomes 1 and false stays 0.
            int _closeXLD = 0;
            if (closeXLD)
            {
                _closeXLD = 1;
            }
            int[] isSelfIntersect_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexTestSelfIntersectionContourXld(this, _closeXLD, ref isSelfIntersect_f);
            BradadexAPI.ErrorMessage(ret);
            return isSelfIntersect_f;
        }

        /// <summary>
        /// 从一个轮廓集合中复制出一部分
        /// </summary>
        /// <param name="index"></param>
        /// <param name="numObj"></param>
        /// <returns></returns>
        public BradadexContours BradadexCopyContourXld(int index, int numObj)
        {
            // index and numObj go to the tool unchanged. The copied contours land in a new set,
            // and this set is not altered.
            BradadexContours contoursDst = new BradadexContours();
            ErrorInfoEnum ret = internalContourTool.bradadexCopyContourXld(this, ref contoursDst, index, numObj);
            BradadexAPI.ErrorMessage(ret);
            return contoursDst;
        }

        /// <summary>
        /// 获取轮廓的长度
        /// </summary>
        /// <returns></returns>
        public double[] BradadexLengthContourXld()
        {
            // Per-contour length, widened from float to double.
            float[] length_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexLengthContourXld(this, ref length_f);
            double[] length = new double[length_f.Length];
            for (int i = 0; i < length_f.Length; i++)
            {
                length[i] = length_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
            return length;
        }

        /// <summary>
        /// Axis-parallel bounding box per contour, given as two corners. All four outputs are sized
        /// by row1_f.Length.
        /// </summary>
        public void BradadexSmallestRectangle1ContourXld(out double[] row1, out double[] column1, out double[] row2, out double[] column2)
        {
            float[] row1_f = { };
            float[] column1_f = { };
            float[] row2_f = { };
            float[] column2_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexSmallestRectangle1ContourXld(this, ref row1_f, ref column1_f, ref row2_f, ref column2_f);
            row1 = new double[row1_f.Length];
            column1 = new double[row1_f.Length];
            row2 = new double[row1_f.Length];
            column2 = new double[row1_f.Length];
            for (int i = 0; i < row1_f.Length; i++)
            {
                row1[i] = row1_f[i];
                row2[i] = row2_f[i];
                column1[i] = column1_f[i];
                column2[i] = column2_f[i];
            }
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// Keeps only the first contour's bounding box corners.
        /// </summary>
        public void BradadexSmallestRectangle1ContourXld(out double row1, out double column1, out double row2, out double column2)
        {
            float[] row1_f = { };
            float[] column1_f = { };
            float[] row2_f = { };
            float[] column2_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexSmallestRectangle1ContourXld(this, ref row1_f, ref column1_f, ref row2_f, ref column2_f);
            row1 = row1_f[0];
            column1 = column1_f[0];
            row2 = row2_f[0];
            column2 = column2_f[0];

            BradadexAPI.ErrorMessage(ret);
        }


        /// <summary>
        /// Rotated rectangle per contour, given as centre, angle phi and two half lengths, all
        /// sized by row_f.Length.
        /// </summary>
        public void BradadexSmallestRectangle2ContourXld(out double[] row, out double[] column, out double[] phi, out double[] length1, out double[] length2)
        {
            float[] row_f = { };
            float[] column_f = { };
            float[] phi_f = { };
            float[] length1_f = { };
            float[] length2_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexSmallestRectangle2ContourXld(this, ref row_f, ref column_f, ref phi_f, ref length1_f, ref length2_f);
            row = new double[row_f.Length];
            column = new double[row_f.Length];
            phi = new double[row_f.Length];
            length1 = new double[row_f.Length];
            length2 = new double[row_f.Length];

            for (int i = 0; i < row_f.Length; i++)
            {
                row[i] = row_f[i];
                column[i] = column_f[i];
                phi[i] = phi_f[i];
                length1[i] = length1_f[i];
                length2[i] = length2_f[i];
            }

            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// Keeps only the first contour's rotated rectangle.
        /// </summary>
        public void BradadexSmallestRectangle2ContourXld(out double row, out double column, out double phi, out double length1, out double length2)
        {
            float[] row_f = { };
            float[] column_f = { };
            float[] phi_f = { };
            float[] length1_f = { };
            float[] length2_f = { };
            ErrorInfoEnum ret = internalContourTool.bradadexSmallestRectangle2ContourXld(this, ref row_f, ref column_f, ref phi_f, ref length1_f, ref length2_f);
            row = row_f[0];
            column = column_f[0];
            phi = phi_f[0];
            length1 = length1_f[0];
            length2 = length2_f[0];
           
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// 生成多边形
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public void BradadexGenContourPolygonXld(double[] row, double[] col)
        {
            // Both float buffers are sized by row.Length, so col must have at least row.Length
            // entries. Each coordinate is narrowed to float.
            float[] row_f = new float[row.Length];
            float[] col_f = new float[row.Length];

            for (int i = 0; i < row.Length; i++)
            {
                row_f[i] = (float)row[i];
                col_f[i] = (float)col[i];
            }
            // `this` cannot be passed by ref in a class, so a local alias is used. The tool's
            // changes reach this instance through the object the alias refers to.
            BradadexContours preContour = this;
            ErrorInfoEnum ret = internalContourTool.bradadexGenContourPolygonXld(ref preContour, row_f, col_f);
            BradadexAPI.ErrorMessage(ret);
        }
        /// <summary>
        /// Builds a polygon contour in a temporary set, then takes over its native data. The float
        /// conversion has the same length rule as the instance method above.
        /// </summary>
        public BradadexContours(double[] row, double[] col)
        {
            float[] row_f = new float[row.Length];
            float[] col_f = new float[row.Length];

            for (int i = 0; i < row.Length; i++)
            {
                row_f[i] = (float)row[i];
                col_f[i] = (float)col[i];
            }
            BradadexContours preContour = new BradadexContours();
            ErrorInfoEnum ret = internalContourTool.bradadexGenContourPolygonXld(ref preContour, row_f, col_f);
            BradadexContourStruct srcContourStruct = preContour.GetBradadexContourStruct();
            this.Update(srcContourStruct);
            // After Update this instance shares the temporary's native pointer. Zeroing the
            // temporary's pointer stops its finalizer from clearing memory that this instance now
            // owns.
            preContour.RawDataPtr = IntPtr.Zero;
            // The result code is checked only after the native data has been adopted.
            BradadexAPI.ErrorMessage(ret);
        }

       
        /// <summary>
        /// Fits one line per contour. The algorithm enum becomes an int and clippingFactor is
        /// narrowed to float. All seven outputs are sized by rowBegin_f.Length.
        /// </summary>
        public void BradadexFitLineContourXld(EFitLineType algorithm, int maxNumPoints, int clippingPoints, int iterations, double clippingFactor, out double[] rowBegin, out double[] colBegin, out double[] rowEnd, out double[] colEnd, out double[] nr, out double[] nc, out double[] dist)
        {
            float[] rowBegin_f = { };
            float[] colBegin_f = { };
            float[] rowEnd_f = { };
            float[] colEnd_f = { };
            float[] nr_f = { };
            float[] nc_f = { };
            float[] dist_f = { };
            BradadexContours contours = this;
            ErrorInfoEnum ret = internalContourTool.bradadexFitLineContourXld(ref contours, (int)algorithm, maxNumPoints, clippingPoints, iterations, (float)clippingFactor, ref rowBegin_f, ref colBegin_f, ref rowEnd_f, ref colEnd_f, ref nr_f, ref nc_f, ref dist_f);
            rowBegin = new double[rowBegin_f.Length];
            colBegin = new double[rowBegin_f.Length];
            rowEnd = new double[rowBegin_f.Length];
            colEnd = new double[rowBegin_f.Length];
            nr = new double[rowBegin_f.Length];
            nc = new double[rowBegin_f.Length];
            dist = new double[rowBegin_f.Length];
            for (int i = 0; i < rowBegin_f.Length; i++)
            {
                rowBegin[i] = rowBegin_f[i];
                colBegin[i] = colBegin_f[i];
                rowEnd[i] = rowEnd_f[i];
                colEnd[i] = colEnd_f[i];
                nr[i] = nr_f[i];
                nc[i] = nc_f[i];
                dist[i] = dist_f[i];
            }

            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// Keeps only the first contour's fitted line, with its begin and end points, normal
        /// components and distance.
        /// </summary>
        public void BradadexFitLineContourXld(EFitLineType algorithm, int maxNumPoints, int clippingPoints, int iterations, double clippingFactor, out double rowBegin, out double colBegin, out double rowEnd, out double colEnd, out double nr, out double nc, out double dist)
        {
            float[] rowBegin_f = { };
            float[] colBegin_f = { };
            float[] rowEnd_f = { };
            float[] colEnd_f = { };
            float[] nr_f = { };
            float[] nc_f = { };
            float[] dist_f = { };
            BradadexContours contours = this;
            ErrorInfoEnum ret = internalContourTool.bradadexFitLineContourXld(ref contours, (int)algorithm, maxNumPoints, clippingPoints, iterations, (float)clippingFactor, ref rowBegin_f, ref colBegin_f, ref rowEnd_f, ref colEnd_f, ref nr_f, ref nc_f, ref dist_f);
            rowBegin = rowBegin_f[0];
            colBegin = colBegin_f[0];
            rowEnd = rowEnd_f[0];
            colEnd = colEnd_f[0];
            nr = nr_f[0];
            nc = nc_f[0];
            dist = dist_f[0];
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// Applies homMat and writes the transformed contours into a new set, leaving this one
        /// unchanged.
        /// </summary>
        public BradadexContours BradadexAffineTransContourXld(BradadexHomMat homMat)
        {
            BradadexContours contoursDst = new BradadexContours();
            ErrorInfoEnum ret = internalContourTool.bradadexAffineTransContourXld(this, ref contoursDst, homMat);
            BradadexAPI.ErrorMessage(ret);
            return contoursDst;
        }

        /// <summary>
        /// Generates cross contours into this instance through a local alias. col_f is sized by
        /// col.Length, but the loop runs over row.Length.
        /// </summary>
        public void BradadexGenCrossContourXld(double[] row, double[] col, double size, double angle)
        {
            BradadexContours preContour= this;
            float[] row_f = new float[row.Length];
            float[] col_f = new float[col.Length];
            for (int i = 0; i < row.Length; i++)
            {
                row_f[i] = (float)row[i];
                col_f[i] = (float)col[i];
            }
            ErrorInfoEnum ret = internalContourTool.bradadexGenCrossContourXld(ref preContour, row_f, col_f, (float)size, (float)angle);
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// Cross-building constructor. Unlike the polygon constructor, it checks the result code
        /// before adopting the temporary's native data.
        /// </summary>
        public BradadexContours(double[] row, double[] col, double size, double angle)
        {
            BradadexContours preContour = new BradadexContours();
            float[] row_f = new float[row.Length];
            float[] col_f = new float[col.Length];
            for (int i = 0; i < row.Length; i++)
            {
                row_f[i] = (float)row[i];
                col_f[i] = (float)col[i];
            }
            ErrorInfoEnum ret = internalContourTool.bradadexGenCrossContourXld(ref preContour, row_f, col_f, (float)size, (float)angle);
            BradadexAPI.ErrorMessage(ret);
            BradadexContourStruct srcContourStruct = preContour.GetBradadexContourStruct();
            this.Update(srcContourStruct);
            // Zeroing the temporary's pointer after Update leaves this instance as the only owner
            // of the cross contours.
            preContour.RawDataPtr = IntPtr.Zero;
        }

        /// <summary>
        /// Single-cross form that wraps row and col in one-element arrays.
        /// </summary>
        public void BradadexGenCrossContourXld(double row, double col, double size, double angle)
        {
            BradadexContours preContour = this;
            float[] row_f = new float[1];
            float[] col_f = new float[1];
            row_f[0] = (float)row;
            col_f[0] = (float)col;
            ErrorInfoEnum ret = internalContourTool.bradadexGenCrossContourXld(ref preContour, row_f, col_f, (float)size, (float)angle);
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// Single-cross constructor that uses the same temporary-and-adopt sequence as the array
        /// constructor above.
        /// </summary>
        public BradadexContours(double row, double col, double size, double angle)
        {
            BradadexContours preContour = new BradadexContours();
            float[] row_f = new float[1];
            float[] col_f = new float[1];
            row_f[0] = (float)row;
            col_f[0] = (float)col;
            ErrorInfoEnum ret = internalContourTool.bradadexGenCrossContourXld(ref preContour, row_f, col_f, (float)size, (float)angle);
            BradadexAPI.ErrorMessage(ret);
            BradadexContourStruct srcContourStruct = preContour.GetBradadexContourStruct();
            this.Update(srcContourStruct);
            preContour.RawDataPtr = IntPtr.Zero;
        }

        public void BradadexGenRectangle2ContourXld(double[] row, double[] col, double[] phi, double[] length1, double[] length2)
        {
            // The -1107 code is passed to ErrorMessage only when all five arrays are empty.
            // Execution then continues to the native call.
            if (row.Length < 1 && col.Length < 1 && phi.Length < 1 && length1.Length < 1 && length2.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            BradadexContours preContour = this;
            float[] row_f = new float[row.Length];
            float[] col_f = new float[col.Length];
            float[] phi_f = new float[col.Length];
            float[] length1_f = new float[col.Length];
            float[] length2_f = new float[col.Length];
            // The loop runs over row_f.Length, so each of the other four input arrays must have at
            // least row.Length elements.
            for (int i = 0; i < row_f.Length; i++)
            {
                row_f[i] = (float)row[i];
                col_f[i] = (float)col[i];
                phi_f[i] = (float)phi[i];
                length1_f[i] = (float)length1[i];
                length2_f[i] = (float)length2[i];
            }
            ErrorInfoEnum ret = internalContourTool.bradadexGenRectangle2ContourXld(ref preContour, row_f, col_f, phi_f, length1_f, length2_f);
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// Single-rectangle form that wraps each value in a one-element float array.
        /// </summary>
        public void BradadexGenRectangle2ContourXld(double row, double col, double phi, double length1, double length2)
        {
            BradadexContours preContour = this;
            float[] row_f = new float[1];
            float[] col_f = new float[1];
            float[] phi_f = new float[1];
            float[] length1_f = new float[1];
            float[] length2_f = new float[1];
            row_f[0] = (float)row;
            col_f[0] = (float)col;
            phi_f[0] = (float)phi;
            length1_f[0] = (float)length1;
            length2_f[0] = (float)length2;
            ErrorInfoEnum ret = internalContourTool.bradadexGenRectangle2ContourXld(ref preContour, row_f, col_f, phi_f, length1_f, length2_f);
            BradadexAPI.ErrorMessage(ret);
        }

        /// <summary>
        /// The sort mode is passed as its int value, and both bool flags are passed through to the
        /// tool as they are.
        /// </summary>
        public BradadexContours BradadexSortContourXld(EContoursSortType  sortMode, bool isRiseorder,bool IsCol)
        {
            BradadexContours contoursDst = new BradadexContours();
            ErrorInfoEnum ret = internalContourTool.bradadexSortContourXld(this, ref contoursDst, (int)sortMode, isRiseorder, IsCol);
            BradadexAPI.ErrorMessage(ret);
            return contoursDst;
        }

        /// <summary>
        /// 根据点的xy和排列方式，模式，循环生成并排序数组contours
        /// </summary>
        /// <param name="sortMode"></param>
        /// <param name="isRiseorder"></param>
        /// <param name="rowOrCol"></param>
        /// <returns></returns>
        public BradadexContours BradadexSortContourXld(EContoursSortType sortMode, bool isRiseorder, EBradadexRowOrColType rowOrCol)
        {
            BradadexContours contoursDst = new BradadexContours();
            // BRADADEX_POINT_COLUMN maps to a column sort; any other value sorts by row.
            bool IsCol=false;
            if (rowOrCol == EBradadexRowOrColType.BRADADEX_POINT_COLUMN)
                IsCol = true;
            ErrorInfoEnum ret = internalContourTool.bradadexSortContourXld(this, ref contoursDst, (int)sortMode, isRiseorder, IsCol);
            BradadexAPI.ErrorMessage(ret);
            return contoursDst;
        }

      /// <summary>
      /// 生成指定半径和中心的圆的XLD，正数为方向；负数为逆向
      /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="radius"></param>
        /// <param name="startPhi"></param>
        /// <param name="endPhi"></param>
        /// <param name="pointOrder"></param>
        /// <param name="resolution"></param>
        public void BradadexGenCircleContourXld(double[] row, double[] column, double[] radius, double[] startPhi, double[] endPhi, EContourPointOrderType[] pointOrder, double resolution)
        {
            // Unlike most builders here, the inputs are passed as double arrays with no float
            // narrowing. The single resolution value applies to every circle.
            BradadexContours contours = this;
            ErrorInfoEnum ret = internalContourTool.bradadexGenCircleContourXld(ref contours, row, column, radius, startPhi, endPhi, pointOrder, resolution);
            BradadexAPI.ErrorMessage(ret);
        }
        public void BradadexGenCircleContourXld(double row, double column, double radius, double startPhi, double endPhi, EContourPointOrderType pointOrder, double resolution)
        {
            // Each scalar is wrapped in a one-element array so that the single circle goes through
            // the array native call.
            BradadexContours contours = this;
            double[] row1 = { row };
            double[] column1 = { column };
            double[] radius1 = { radius };
            double[] startPhi1 = { startPhi };
            double[] endPhi1 = { endPhi };
            EContourPointOrderType[] pointOrder1 = { pointOrder };
            ErrorInfoEnum ret = internalContourTool.bradadexGenCircleContourXld(ref contours, row1, column1, radius1, startPhi1, endPhi1, pointOrder1, resolution);
            BradadexAPI.ErrorMessage(ret);
        }

        #region Regions
        public BradadexContours BradadexShapeTransXld(EContourShapeType  type)
        {
            // Writes the shape-transformed contours into a new set. The source is passed through a
            // local alias because `this` cannot be passed by ref.
            BradadexContours contourDst = new BradadexContours();
            BradadexContours contoursSrc = this;
            ErrorInfoEnum ret = internalContourTool.bradadexShapeTransXld(ref contoursSrc, ref contourDst, type);
            BradadexAPI.ErrorMessage(ret);
            return contourDst;
        }
        #endregion


        #region act
        /// <summary>
        /// Copies the count, the native pointer and the reserved block as a set; all three must
        /// stay in step because GetBradadexContourStruct rebuilds the struct that native calls receive
        /// from exactly these fields.
        /// </summary>
        internal void Update(BradadexContourStruct bradadexContourStruct)
        {
            this.nContours = bradadexContourStruct.nContours;
            this.RawDataPtr = bradadexContourStruct.pContours;
            this.reserved = bradadexContourStruct.reserved;
        }
        public void Dispose()
        {
            // Clears native memory only while a pointer is held. The pointer is zeroed only when
            // the clear returns 0, so a second Dispose after a successful clear does nothing.
            if (this.RawDataPtr != IntPtr.Zero)
            {
                BradadexContourStruct roaiStruct = this.GetBradadexContourStruct();
                int ret = BradadexContourApi.bradadexClearContourXld(ref roaiStruct);
                if (ret == 0)
                {
                    this.RawDataPtr = IntPtr.Zero;
                }
            }
            // Runs whether or not the clear succeeded, so the finalizer never retries a clear that
            // failed.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Fallback for instances that were never disposed. It uses the same clear-and-zero steps,
        /// which the temporaries in the constructors skip because their pointer was already set to
        /// zero.
        /// </summary>
        ~BradadexContours()
        {
            if (this.RawDataPtr != IntPtr.Zero)
            {
                BradadexContourStruct roaiStruct = this.GetBradadexContourStruct();
                int ret = BradadexContourApi.bradadexClearContourXld(ref roaiStruct);
                if (ret == 0)
                {
                    this.RawDataPtr = IntPtr.Zero;
                }
            }
        }


        public int BradadexTestEqualContours(BradadexContours contours2)
        {
            // Passes -1107 to ErrorMessage when either set has no contours, then carries on with
            // the comparison.
            if (nContours == 0 || contours2.nContours == 0)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            IntPtr error_idx_ptr = IntPtr.Zero;
            // result1 starts at -1 and result at 0, so the method returns 0 unless the native call
            // sets result1 to 1.
            int result1 = -1;
            int result = 0;
            BradadexContourStruct contoursStructS1 = this.GetBradadexContourStruct();
            BradadexContourStruct contoursStructS2 = contours2.GetBradadexContourStruct();
            int ret = BradadexContourApi.bradadexTestEqualContourXld(ref contoursStructS1, ref contoursStructS2, ref error_idx_ptr, ref result1);
            // Only when result1 is 1 is the first int read from the native buffer behind
            // error_idx_ptr and returned.
            if (1 == result1)
            {
                result = MarshalTool.MarshalPtrToStruct<int>(error_idx_ptr);
            }

            BradadexAPI.ErrorMessage(ret);
            // Frees the native index buffer after it has been read. The free runs even when
            // error_idx_ptr is still IntPtr.Zero.
            BradadexContourApi.bradadexClearContourXldTuple(error_idx_ptr);
            return result;
        }

        /// <summary>
        /// XLD轮廓合并
        /// </summary>
        /// <param name="contourSrc2"></param>
        /// <returns></returns>
        public BradadexContours BradadexConcatContourXld(BradadexContours contourSrc2)
        {
            BradadexContours contoursDst = new BradadexContours();
            // Joins this set and contourSrc2 into a new set, and neither input is changed.
            ErrorInfoEnum ret = internalContourTool.bradadexConcatContourXld(this, contourSrc2, ref contoursDst);
            BradadexAPI.ErrorMessage(ret);
            return contoursDst;
        }
        /// <summary>
        /// 偏置XLD生成偏置轮廓
        /// </summary>
        /// <param name="mode"></param>
        /// 偏置类型Offset：
        /// left：左偏置；right：右偏置；para：两侧偏置（左侧和右侧）。
        /// <param name="distance"></param>
        /// 偏置距离
        /// <returns></returns>
        public BradadexContours BradadexGenParallelContourXld(EContourParallelContour  mode,double distance)
        {
            // The mode is passed as its int value and distance is narrowed to float. The offset
            // contours go into a new set.
            BradadexContours contoursDst = new BradadexContours();
            BradadexContours contoursSrc = this;
            ErrorInfoEnum ret = internalContourTool.bradadexGenParallelContourXld(ref contoursSrc, ref contoursDst, (int)mode, (float)distance);
            BradadexAPI.ErrorMessage(ret);
            return  contoursDst;

        }

        /// <summary>
        /// 将轮廓保存为文件
        /// </summary>
        /// <param name="fileName"></param>
        public void BradadexWriteContourXld(string fileName)
        {
            // The native writer receives a struct built from the current count, pointer and
            // reserved block.
            BradadexContourStruct contoursStructSrc = this.GetBradadexContourStruct();
            int ret = BradadexContourApi.bradadexWriteContourXld(ref contoursStructSrc,fileName);
            BradadexAPI.ErrorMessage(ret);
        }


        /// <summary>
        /// 将文件读取为轮廓
        /// </summary>
        /// <param name="fileName"></param>
        public void BradadexReadContourXld(string fileName)
        {
            BradadexContourStruct contoursStructSrc = this.GetBradadexContourStruct();
            // The native reader receives the current struct by ref and fills it with the contours
            // it reads from the file.
            int ret = BradadexContourApi.bradadexReadContourXld(ref contoursStructSrc, fileName);
            BradadexAPI.ErrorMessage(ret);
            // Update runs after ErrorMessage and takes on whatever count, pointer and reserved
            // block the native call left in the struct.
            this.Update(contoursStructSrc);
        }



        #endregion

        #region get
        public BradadexContourStruct GetBradadexContourStruct()
        {
            // A new struct is built on every call, with no caching. reserved is an array, so the
            // struct shares the same array object as this instance.
            BradadexContourStruct bradadexContourStruct = new BradadexContourStruct();
            bradadexContourStruct.nContours = this.nContours;
            bradadexContourStruct.pContours = this.RawDataPtr;
            bradadexContourStruct.reserved = this.reserved;
            return bradadexContourStruct;
        }
        #endregion

    }
}

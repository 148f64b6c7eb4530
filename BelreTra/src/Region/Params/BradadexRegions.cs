using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.BradadexContour;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.Region.Params
{
    /// <summary>
    /// 区域数据信息结构体
    /// </summary>
    public class BradadexRegions : BradadexCore.BradadexObject, IDisposable, ICloneable
    {

        /// <summary>
        /// 指向区域数据数组头指针
        /// </summary>
        public IntPtr pRegions
        {
            get
            {
                return RawDataPtr;
            }
        }
        /// <summary>
        /// When true, the finalizer skips the native release even if the pointer is nonzero.
        /// Dispose does not read this flag.
        /// </summary>
        public bool isDipose = false;
        /// <summary>
        /// 区域数据中区域的个数
        /// </summary>
        public int nRegions;
        /// <summary>
        /// 保留字段
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal int[] reserved;

        /// <summary>
        /// 更新区域对象参数：只会在每个函数API中的赋值给新对象，在该方法内部，是不能算函数的完成
        /// </summary>
        internal void Update(BradadexRegionStruct regionStruct)
        {
            // Update overwrites the pointer, count and reserved block without releasing the old
            // buffer. Callers must hand it a struct that replaces a buffer the engine already
            // released or took over.
            this.nRegions = regionStruct.nRegions;
            this.RawDataPtr= regionStruct.pRegions;
            this.reserved= regionStruct.reserved;
        }

        #region ==同Halcon方法===
        /// <summary>
        /// 计算区域大小.
        /// []=area_center(Regions: Area, Row, Column)
        /// </summary>
        /// <returns>区域所包含的像素数.</returns>
        public int[] Area
        {
            // Each of Area, Row and Column runs a full area-center calculation, so reading all
            // three makes three native calls. Calling BradadexAreaCenter once is cheaper.
            get
            {
                double[] pRow;
                double[] pColumn;
                return this.BradadexAreaCenter(out pRow, out pColumn);
            }
        }
        /// <summary>
        /// 区域中心的行坐标.
        /// [Row]=area_center(Regions: Area, Row, Column)
        /// </summary>
        /// <returns>区域中心的行坐标.</returns>
        public double[] Row
        {
            get
            {
                double[] pRow;
                double[] pColumn;
                this.BradadexAreaCenter(out pRow, out pColumn);
                return pRow;
            }
        }
        /// <summary>
        /// 区域中心的列坐标.
        /// [Column]=area_center(Regions: Area, Row, Column)
        /// </summary>
        /// <returns>区域中心的列坐标.</returns>
        public double[] Column
        {
            get
            {
                double[] pRow;
                double[] pColumn;
                this.BradadexAreaCenter(out pRow, out pColumn);
                return pColumn;
            }
        }
        #endregion
        /// <summary>
        /// Each region object creates its own contour tool instance.
        /// </summary>
        private BradadexContourTool internalContourTool = new BradadexContourTool();
        /// <summary>
        /// 自动识别工程工具对象.
        /// </summary>
        internal RegionTool tool = new RegionTool(0,0);
        /// <summary>
        /// 构造函数
        /// </summary>
        public BradadexRegions()
        {
            BradadexRegionStruct regionStruct = new BradadexRegionStruct();
            // Every instance starts with an engine-allocated empty region. Each operation below
            // creates one of these as its output target and fills it through the ref parameter.
            int errorCode = RegionApi.bradadexCreateEmptyRegion(ref regionStruct);
            BradadexAPI.ErrorMessage(errorCode);
            this.Update(regionStruct);
        }

        /// <summary>
        /// 构造方法：生成矩形区域，Generate a rectangular region
        /// </summary>
        /// <param name="row1"> 矩形左上角行坐标</param>
        /// <param name="column1">矩形左上角列坐标</param>
        /// <param name="row2">矩形右下角行坐标</param>
        /// <param name="column2">矩形右下角列坐标</param>
        public BradadexRegions(double row1, double column1, double row2, double column2)
        {
            double[] srow1, scolumn1, srow2, scolumn2;
            // The scalar rectangle constructor truncates toward zero before generating the region.
            // For example, row1 = 10.7 gives 10 and -2.5 gives -2. The array constructor passes
            // its values on, and BradadexGenRectangle1 truncates them in the same way.
            srow1 = new double[] { (int)row1 };
            scolumn1 = new double[] { (int)column1 };
            srow2 = new double[] { (int)row2 };
            scolumn2 = new double[] { (int)column2 };
            BradadexGenRectangle1(srow1, scolumn1, srow2, scolumn2);
        }

        /// <summary>
        /// 构造方法：生成矩形区域，Generate a rectangular region
        /// </summary>
        /// <param name="row1"> 矩形左上角行坐标</param>
        /// <param name="column1">矩形左上角列坐标</param>
        /// <param name="row2">矩形右下角行坐标</param>
        /// <param name="column2">矩形右下角列坐标</param>
        public BradadexRegions(double[] row1, double[] column1, double[] row2, double[] column2)
        {
            BradadexGenRectangle1(row1, column1, row2, column2);
        }

        /// <summary>
        /// 构造方法：生成圆形区域 【圆心位置】
        /// </summary>
        /// <param name="row">圆的中心点位置</param>
        /// <param name="column">圆的中心点位置</param>
        /// <param name="radius">圆的半径</param>
        public BradadexRegions(double row, double column, double radius)
        {
            double[] srow, scolumn, sradius;
            // The scalar circle constructor truncates the centre and radius to whole numbers, so a
            // radius of 5.9 becomes 5. The array constructor and BradadexGenCircle pass fractional
            // values through unchanged.
            srow = new double[] { (int)row };
            scolumn = new double[] { (int)column };
            sradius = new double[] { (int)radius };
            BradadexGenCircle(srow, scolumn, sradius);

        }

        /// <summary>
        /// 构造方法：生成圆形区域 【圆心位置】
        /// </summary>
        /// <param name="row">圆的中心点位置</param>
        /// <param name="column">圆的中心点位置</param>
        /// <param name="radius">圆的半径</param>
        public BradadexRegions(double[] row, double[] column, double[] radius)
        {
            BradadexGenCircle(row, column, radius);
        }

        private void ResetRegion(BradadexRegions region)
        {
            if (region.RawDataPtr != IntPtr.Zero)
            {
                BradadexRegionStruct pRegion = region.GetRegionStruct();
                int errorCode = RegionApi.bradadexClearRegion(ref pRegion);

                if (errorCode == 0)
                {
                    // Only the pointer is reset here. nRegions keeps its old value until
                    // updateRegion overwrites it right after.
                    region.RawDataPtr = IntPtr.Zero;
                }
            }
        }
        public void Dispose()
        {
            if (this.RawDataPtr != IntPtr.Zero)
            {
                BradadexRegionStruct pRegion = this.GetRegionStruct();
                int errorCode = RegionApi.bradadexClearRegion(ref pRegion);

                // The pointer and count are reset only on success. After a failed clear, a second
                // Dispose call tries again with the same pointer.
                if (errorCode == 0)
                {
                    this.RawDataPtr = IntPtr.Zero;
                    this.nRegions = 0;
                }
                // Finalization is suppressed only when there was a pointer to release, and it is
                // suppressed even if the native clear returned an error.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// 析构函数，防止未释放内存
        /// </summary>
        ~BradadexRegions()
        {
            if (this.RawDataPtr != IntPtr.Zero)
            {
                if (!isDipose)
                {
                    BradadexRegionStruct pRegion = this.GetRegionStruct();
                    int errorCode = RegionApi.bradadexClearRegion(ref pRegion);

                    if (errorCode == 0)
                    {
                        this.RawDataPtr = IntPtr.Zero;
                        this.nRegions = 0;
                    }
                    else
                    {
                        // If the native release fails, the pointer is set to -1 rather than left
                        // on the old address. -1 is nonzero, so later checks against IntPtr.Zero
                        // still treat the object as holding data.
                        this.RawDataPtr = new IntPtr(-1);
                    }
                }
            }
        }


        /// <summary>
        /// 根据一定的条件从输入区域提取感兴趣的区域.
        /// []=BradadexSelectGray(BradadexImage image, ERegionGrayType[] features, int operation, double[] min, double[] max)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="features">图像特征类型,一切果存在该图像大小与图像大小不一样,则出现不可预知的错误</param>
        /// <param name="operation">运算方式（与或）</param>
        /// <param name="min">最小灰度值</param>
        /// <param name="max">最大灰度值</param>
        /// <returns></returns>
        public BradadexRegions BradadexSelectGray(BradadexImage image, ERegionGrayType[] features, int operation, double[] min, double[] max)
        {
            // Null or empty arrays are reported as error -1111 before the output region is
            // created.
            if (features == null || features.Length < 1 || min == null || max == null || min.Length < 1 || max.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexSelectGray(this, image, ref regDst, features, operation, min, max);
            BradadexAPI.ErrorMessage(result);
            return regDst;
        }

        /// <summary>
        /// 根据一定的条件从输入区域提取感兴趣的区域.
        /// []=BradadexSelectGray(BradadexImage image, ERegionGrayType features, int operation, double min, double max)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="features">图像特征类型,一切果存在该图像大小与图像大小不一样,则出现不可预知的错误</param>
        /// <param name="operation">运算方式（与或）</param>
        /// <param name="min">最小灰度值</param>
        /// <param name="max">最大灰度值</param>
        /// <returns></returns>
        public BradadexRegions BradadexSelectGray(BradadexImage image, ERegionGrayType features, int operation, double min, double max)
        {
            BradadexRegions regds = new BradadexRegions();
            double[] minV;
            double[] maxV;
            ERegionGrayType[] fea;
            minV = new double[] { min };
            maxV = new double[] { max };
            fea = new ERegionGrayType[] { features };
            // The empty region created above is replaced by the result of the array overload.
            regds = BradadexSelectGray(image, fea, operation, minV, maxV);
            return regds;
        }

        /// <summary>
        /// 从区域数组中移除指定点所在位置的区域（实验性）.
        /// []=BradadexRemoveRegionPoint(int row, int column)
        /// </summary>
        /// <param name="row">点的行坐标</param>
        /// <param name="column">点的列坐标</param>
        /// <returns></returns>
        public BradadexRegions BradadexRemoveRegionPoint(int row, int column)
        {
            BradadexRegions regDst = new BradadexRegions();
            // Row and column are narrowed to short before the call, so values above 32767 wrap to
            // negative coordinates.
            ErrorInfoEnum result = tool.bradadexRemoveRegionPoint(this, ref regDst, (short)row, (short)column);
            BradadexAPI.ErrorMessage(result);
            return regDst;
        }

        /// <summary>
        /// 从区域数组中选取指定区域
        /// </summary>
        /// <param name="index">起始区域的序号,为正整数</param>
        /// <param name="numObj">指定区域的个数</param>
        /// <returns></returns>
        public BradadexRegions BradadexCopyRegion(int index, int numObj)
        {
            // index is passed as is. Clone calls the same routine with 1 for the first region.
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexCopyRegion(this, ref regDst, index, numObj);
            BradadexAPI.ErrorMessage(result);
            return regDst;
        }

        /// <summary>
        /// 基于形状特征来选择区域.
        /// []=BradadexSelectShape(ERegionType[] features, int operation, double[] min, double[] max)
        /// </summary>
        /// <param name="features">区域特征的类型</param>
        /// <param name="operation">逻辑操作符（与或）</param>
        /// <param name="min">特征的最小值</param>
        /// <param name="max">特征的最大值</param>
        /// <returns></returns>
        public BradadexRegions BradadexSelectShape(ERegionType[] features, int operation, double[] min, double[] max)
        {
            // Null arrays report -1111 and empty arrays report -1107. The two checks run in that
            // order.
            if (features == null || min == null || max == null)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            if (features.Length < 1 || min.Length < 1 || max.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            BradadexRegions regDst = new BradadexRegions();
            float[] minF = new float[min.Length];
            float[] maxF = new float[max.Length];
            // The conversion and the native call happen only when min and max have equal lengths.
            // Otherwise the freshly created empty region is returned.
            if (min.Length == max.Length)
            {
                for (int loop = 0; loop < min.Length; loop++)
                {
                    // Bounds are narrowed to float, so doubles beyond float precision are rounded.
                    // For example, 16777217 becomes 16777216.
                    minF[loop] = (float)min[loop];
                    maxF[loop] = (float)max[loop];
                }
                ErrorInfoEnum result = tool.bradadexSelectShape(this, ref regDst, features, operation, minF, maxF);
                BradadexAPI.ErrorMessage(result);
            }
            return regDst;
        }

        /// <summary>
        /// 基于形状特征来选择区域.
        /// []=BradadexSelectShape(ERegionType feature, int operation, double min, double max)
        /// </summary>
        /// <param name="features">区域特征的类型</param>
        /// <param name="operation">逻辑操作符（与或）</param>
        /// <param name="min">特征的最小值</param>
        /// <param name="max">特征的最大值</param>
        /// <returns></returns>
        public BradadexRegions BradadexSelectShape(ERegionType features, int operation, double min, double max)
        {
            BradadexRegions regDst = new BradadexRegions();
            float[] minF, maxF;
            ERegionType[] feat;
            minF = new float[] { (float)min };
            maxF = new float[] { (float)max };
            feat = new ERegionType[] { features };
            ErrorInfoEnum result = tool.bradadexSelectShape(this, ref regDst, feat, operation, minF, maxF);
            BradadexAPI.ErrorMessage(result);

            return regDst;
        }

        /// <summary>
        /// 在多个区域中根据形状特征选择最好的区域.以标准差的百分比来选择区域
        /// []= BradadexSelectShapeStd(ERegionSelectShapeType shape, double percent)
        /// </summary>
        /// <param name="shape">形状选择类型</param>
        /// <param name="percent">标准差的百分比</param>
        /// <returns></returns>
        public BradadexRegions BradadexSelectShapeStd(ERegionSelectShapeType shape, double percent)
        {
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexSelectShapeStd(this, ref regDst, shape, percent);
            BradadexAPI.ErrorMessage(result);
            return regDst;
        }

        /// <summary>
        /// 将假灰度区域转换为二值图像.
        /// []= BradadexRegionToBin(int foregroundGray, int backgroundGray, int width, int height)
        /// </summary>
        /// <param name="foregroundGray">前景灰度值</param>
        /// <param name="backgroundGray">背景灰度值</param>
        /// <param name="width">图像的宽</param>
        /// <param name="height">图像的高</param>
        /// <returns></returns>
        public BradadexImage BradadexRegionToBin(int foregroundGray, int backgroundGray, int width, int height)
        {
            BradadexImage imgBin = new BradadexImage();
            // The gray values are narrowed to byte, which keeps the low 8 bits. For example, 300
            // becomes 44 and -1 becomes 255.
            ErrorInfoEnum result = tool.bradadexRegionToBin(this, ref imgBin, (byte)foregroundGray, (byte)backgroundGray, width, height);
            BradadexAPI.ErrorMessage(result);
            return imgBin;
        }

        /// <summary>
        /// 消除区域数组的重叠部分.
        /// []= BradadexConnection()
        /// </summary>
        /// <returns></returns>
        public BradadexRegions BradadexConnection()
        {
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexConnection(this, ref regDst);
            BradadexAPI.ErrorMessage(result);
            return regDst;
        }

        /// <summary>
        /// 求各连通域的最小外接矩形（平行于坐标轴）.
        /// []= BradadexSmallestRectangle1(out int[] row1, out int[] column1, out int[] row2, out int[] column2)
        /// </summary>
        /// <param name="row1">矩形左上角行坐标</param>
        /// <param name="column1">矩形左上角列坐标</param>
        /// <param name="row2">矩形右下角行坐标</param>
        /// <param name="column2">矩形右下角列坐标</param>
        public void BradadexSmallestRectangle1(out int[] row1, out int[] column1, out int[] row2, out int[] column2)
        {
            row1 = new int[0];
            column1 = new int[0];
            row2 = new int[0];
            column2 = new int[0];
            ErrorInfoEnum result = tool.bradadexSmallestRectangle1(this, ref row1, ref column1, ref row2, ref column2);
            BradadexAPI.ErrorMessage(result);
        }

        /// <summary>
        /// 求各连通域面积和中心位置.
        /// []= BradadexAreaCenter(out double[] row, out double[] column)
        /// </summary>
        /// <returns></returns>
        public int[] BradadexAreaCenter(out double[] row, out double[] column)
        {
            int[] area = new int[0];
            row = new double[0];
            column = new double[0];
            ErrorInfoEnum result = tool.bradadexAreaCenter(this, ref area, ref row, ref column);
            BradadexAPI.ErrorMessage(result);
            return area;
        }

        /// <summary>
        /// 求各连通域内灰度值的总和和几何中心（重心）位置.
        /// []= BradadexAreaCenterGray(BradadexImage image, out double[] row, out double[] column)
        /// </summary>
        /// <param name="image">多通道图像结构</param>
        /// <param name="row">行坐标数组</param>
        /// <param name="column">列坐标数组</param>
        /// <returns></returns>
        public double[] BradadexAreaCenterGray(BradadexImage image, out double[] row, out double[] column)
        {
            row = new double[0];
            column = new double[0];
            uint[] sum = new uint[0];
            ErrorInfoEnum result = tool.bradadexAreaCenterGray(this, ref image, ref sum, ref row, ref column);
            BradadexAPI.ErrorMessage(result);
            double[] arr = new double[0];
            // The unsigned sums are widened to double without loss, since every uint fits exactly
            // in a double.
            if (sum.Length > 0)
            {
                arr = new double[sum.Length];
                for (int loop = 0; loop < arr.Length; loop++)
                {
                    arr[loop] = sum[loop];
                }
            }
            return arr;
        }

        /// <summary>
        /// 求每个区域的形状.
        /// []= BradadexCircularity()
        /// </summary>
        /// <returns></returns>
        public double[] BradadexCircularity()
        {
            float[] circularity = new float[0];
            double[] result = new double[0];
            ErrorInfoEnum reason = tool.bradadexCircularity(this, ref circularity);
            BradadexAPI.ErrorMessage(reason);
            // The float circularities are widened to double. An empty engine result gives an empty
            // array.
            if (circularity.Length > 0)
            {
                result = new double[circularity.Length];
                for (int loop = 0; loop < circularity.Length; loop++)
                {
                    result[loop] = circularity[loop];
                }
            }
            return result;
        }

        /// <summary>
        /// 合并一个区域.
        /// []= BradadexUnion1()
        /// </summary>
        /// <returns></returns>
        public BradadexRegions BradadexUnion1()
        {
            BradadexRegions dst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexUnion1(this, ref dst);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 合并两个区域.
        /// []= BradadexUnion2(BradadexRegions regSrc2)
        /// </summary>
        /// <param name="regSrc2">另一个区域</param>
        /// <returns></returns>
        public BradadexRegions BradadexUnion2(BradadexRegions regSrc2)
        {
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexUnion2(this, regSrc2, ref regDst);
            BradadexAPI.ErrorMessage(reason);
            return regDst;
        }

        /// <summary>
        /// 运算区域的交集.
        /// []= BradadexIntersection(BradadexRegions regSrc2)
        /// </summary>
        /// <param name="regSrc2">另一个区域</param>
        /// <returns></returns>
        public BradadexRegions BradadexIntersection(BradadexRegions regSrc2)
        {
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexIntersection(this, regSrc2, ref regDst);
            BradadexAPI.ErrorMessage(reason);
            return regDst;
        }

        /// <summary>
        /// 生成矩形区域.
        /// []= BradadexGenRectangle1(double[] row1, double[] column1, double[] row2, double[] column2)
        /// </summary>
        /// <param name="row1">矩形左上角行坐标</param>
        /// <param name="column1">矩形左上角列坐标</param>
        /// <param name="row2">矩形右下角行坐标</param>
        /// <param name="column2">矩形右下角列坐标</param>
        public void BradadexGenRectangle1(double[] row1, double[] column1, double[] row2, double[] column2)
        {
            if (row1 == null || column1 == null || row2 == null || column2 == null)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            if (row1.Length < 1 || column1.Length < 1 || row2.Length < 1 || column2.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            BradadexRegions regds = new BradadexRegions();
            int[] gRow1 = new int[row1.Length];
            int[] gColumn1 = new int[row1.Length];
            int[] gRow2 = new int[row1.Length];
            int[] gColumn2 = new int[row1.Length];
            // The loop length comes from row1 alone. column1, row2 and column2 must each have at
            // least as many entries, or the index goes out of range.
            for (int loop = 0; loop < row1.Length; loop++)
            {
                // The cast to int truncates toward zero, so 3.99 becomes 3 and -0.5 becomes 0.
                gRow1[loop] = (int)row1[loop];
                gColumn1[loop] = (int)column1[loop];
                gRow2[loop] = (int)row2[loop];
                gColumn2[loop] = (int)column2[loop];
            }
            ErrorInfoEnum result = tool.bradadexGenRectangle1(ref regds, gRow1, gColumn1, gRow2, gColumn2);

            BradadexAPI.ErrorMessage(result);
            updateRegion(regds);
        }

        /// <summary>
        /// 生成矩形区域.
        /// []= BradadexGenRectangle1(double row1,double column1,double row2,double column2)
        /// </summary>
        /// <param name="row1">矩形左上角行坐标</param>
        /// <param name="column1">矩形左上角列坐标</param>
        /// <param name="row2">矩形右下角行坐标</param>
        /// <param name="column2">矩形右下角列坐标</param>
        public void BradadexGenRectangle1(double row1, double column1, double row2, double column2)
        {
            double[] srow1, scolumn1, srow2, scolumn2;
            srow1 = new double[] { row1 };
            scolumn1 = new double[] { column1 };
            srow2 = new double[] { row2 };
            scolumn2 = new double[] { column2 };
            BradadexGenRectangle1(srow1, scolumn1, srow2, scolumn2);
        }

        /// <summary>
        /// 更新区域对象
        /// </summary>
        /// <param name="regDst"></param>
        private void updateRegion(BradadexRegions regDst)
        {
            // This object's current native buffer is released before the new pointer is adopted.
            // Without this step the old region would never be freed, because nothing else refers
            // to it afterwards.
            this.ResetRegion(this);
            // Ownership moves from regDst to this object: this takes over the native buffer
            // pointer and regDst keeps none of it.
            this.RawDataPtr = regDst.RawDataPtr;//强制复制数据，而不是复制结构
            this.nRegions = regDst.nRegions;
            this.reserved = regDst.reserved;
            // Zeroing the donor's pointer stops its Dispose or finalizer from releasing the buffer
            // this object now owns. Its nRegions is left as it was, but Dispose and the finalizer
            // only look at the pointer.
            regDst.RawDataPtr = IntPtr.Zero;//将复制过来的区域对象直接置空，解绑联系，避免修改。
        }

        /// <summary>
        /// 获取区域的轮廓.
        /// []= BradadexGetRegionContour(out int[] rows, out int[] columns)
        /// </summary>
        /// <param name="rows">轮廓点的行坐标</param>
        /// <param name="columns">轮廓点的列坐标</param>
        public void BradadexGetRegionContour(out int[] rows, out int[] columns)
        {
            rows = new int[0];
            columns = new int[0];
            short[] pRows = new short[0];
            short[] pColumns = new short[0];
            ErrorInfoEnum result = tool.bradadexGetRegionContour(this, ref pRows, ref pColumns);
            BradadexAPI.ErrorMessage(result);
            // The contour arrays are copied only when there are points. pColumns is assumed to
            // match pRows in length.
            if (pRows.Length > 0)
            {
                rows = new int[pRows.Length];
                columns = new int[pRows.Length];
                for (int loop = 0; loop < pRows.Length; loop++)
                {
                    rows[loop] = pRows[loop];
                    columns[loop] = pColumns[loop];
                }
            }
        }


        /// <summary>
        /// 根据区域序列的情况生成区域(数组).
        /// []= BradadexGenRegionRuns(int[] row, int[] columnBegin, int[] columnEnd)
        /// </summary>
        /// <param name="row">区域数组的行坐标</param>
        /// <param name="columnBegin">区域数组的列坐标起点</param>
        /// <param name="columnEnd">区域数组的列坐标终点</param>
        public void BradadexGenRegionRuns(int[] row, int[] columnBegin, int[] columnEnd)
        {
            if (row == null || columnBegin == null || columnEnd == null || row.Length < 1 || columnBegin.Length < 1 || columnEnd.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            BradadexRegions regDst = new BradadexRegions();
            short[] pRows = null;
            short[] pColumnBegin = null;
            short[] pColumnEnd = null;
            if (row != null && row.Length > 0)
            {
                pRows = new short[row.Length];
                pColumnBegin = new short[row.Length];
                pColumnEnd = new short[row.Length];
                // columnBegin and columnEnd are read at the same indices as row, so they must be
                // at least as long as row.
                for (int loop = 0; loop < row.Length; loop++)
                {
                    // The cast to short keeps only the low 16 bits, so coordinates outside
                    // -32768..32767 wrap. For example, 40000 becomes -25536.
                    pRows[loop] = (short)row[loop];
                    pColumnBegin[loop] = (short)columnBegin[loop];
                    pColumnEnd[loop] = (short)columnEnd[loop];
                }
            }
            ErrorInfoEnum result = tool.bradadexGenRegionRuns(ref regDst, pRows, pColumnBegin, pColumnEnd);
            BradadexAPI.ErrorMessage(result);
            this.updateRegion(regDst);
        }
        /// <summary>
        /// 根据区域序列的情况生成区域(数组).
        /// []= BradadexGenRegionRuns(int row, int columnBegin, int columnEnd)
        /// </summary>
        /// <param name="row">区域数组的行坐标</param>
        /// <param name="columnBegin">区域数组的列坐标起点</param>
        /// <param name="columnEnd">区域数组的列坐标终点</param>
        public void BradadexGenRegionRuns(int row, int columnBegin, int columnEnd)
        {
            BradadexRegions regds = new BradadexRegions();
            short[] rows = new short[0];
            short[] columnBegins = new short[0];
            short[] columnEnds = new short[0];
            rows = new short[1];
            columnBegins = new short[1];
            columnEnds = new short[1];
            for (int loop = 0; loop < 1; loop++)
            {
                // A single run is sent as arrays of length one. The short casts wrap in the same
                // way as in the array overload.
                rows[loop] = (short)row;
                columnBegins[loop] = (short)columnBegin;
                columnEnds[loop] = (short)columnEnd;
            }
            ErrorInfoEnum result = tool.bradadexGenRegionRuns(ref regds, rows, columnBegins, columnEnds);
            BradadexAPI.ErrorMessage(result);
            this.updateRegion(regds);
        }

        /// <summary>
        /// 返回区域游程的行列坐标
        /// []= BradadexGetRegionRuns(out int[] row, out int[] columnBegin, out int[] columnEnd)
        /// </summary>
        /// <param name="row">区域数组的行坐标</param>
        /// <param name="columnBegin">区域数组的列坐标起点</param>
        /// <param name="columnEnd">区域数组的列坐标终点</param>
        public void BradadexGetRegionRuns(out int[] row, out int[] columnBegin, out int[] columnEnd)
        {
            short[] rows = new short[0];
            short[] columnBegins = new short[0];
            short[] columnEnds = new short[0];
            row = new int[0];
            columnBegin = new int[0];
            columnEnd = new int[0];
            ErrorInfoEnum result = tool.bradadexGetRegionRuns(this, ref rows, ref columnBegins, ref columnEnds);
            BradadexAPI.ErrorMessage(result);
            // A null or empty run list leaves the three outputs as zero-length arrays.
            if (rows != null && rows.Length > 0)
            {
                row = new int[rows.Length];
                columnBegin = new int[rows.Length];
                columnEnd = new int[rows.Length];
                for (int loop = 0; loop < rows.Length; loop++)
                {
                    row[loop] = rows[loop];
                    columnBegin[loop] = columnBegins[loop];
                    columnEnd[loop] = columnEnds[loop];
                }
            }
        }

        /// <summary>
        /// 求任意角度的最小外接矩形.
        /// []= BradadexSmallestRectangle2(out double[] row, out double[] column, out double[] phi, out double[] length1, out double[] length2)
        /// </summary>
        /// <param name="row">行坐标</param>
        /// <param name="column">列坐标</param>
        /// <param name="phi">弧度</param>
        /// <param name="length1">矩形长，如果length2>length1 返回length1=length2,length2=length1</param>
        /// <param name="length2">矩形宽</param>

        public void BradadexSmallestRectangle2(out double[] row, out double[] column, out double[] phi, out double[] length1, out double[] length2)
        {
            row = new double[0];
            column = new double[0];
            phi = new double[0];
            length1 = new double[0];
            length2 = new double[0];
            ErrorInfoEnum result = tool.bradadexSmallestRectangle2(this, ref row, ref column, ref phi, ref length1, ref length2);
            BradadexAPI.ErrorMessage(result);
        }
        /// <summary>
        /// 生成任意角度的矩形区域.
        /// !!!毁灭性的函数Bug,half,坐标y轴取不到正数带负数！！！参数输入不能太大，半径不能太长，1.******E-0.8类似的数值不要输入！
        /// []= BradadexGenRectangle2(double[] row, double[] column, double[] phi, double[] length1, double[] length2)
        /// </summary>
        /// <param name="row">行坐标</param>
        /// <param name="column">列坐标</param>
        /// <param name="phi">弧度</param>
        /// <param name="length1">矩形长，取浮点</param>
        /// <param name="length2">矩形宽，取浮点</param>
        public BradadexRegions(double[] row, double[] column, double[] phi, double[] length1, double[] length2)
        {
            BradadexGenRectangle2(row, column, phi, length1, length2);
        }
        /// <summary>
        /// 生成任意角度的矩形区域.
        /// !!!毁灭性的函数Bug,half,坐标y轴取不到正数带负数！！！参数输入不能太大，半径不能太长，1.******E-0.8类似的数值不要输入！
        /// []= BradadexGenRectangle2(double row, double column, double phi, double length1, double length2)
        /// </summary>
        /// <param name="row">行坐标</param>
        /// <param name="column">列坐标</param>
        /// <param name="phi">弧度</param>
        /// <param name="length1">矩形长，取浮点</param>
        /// <param name="length2">矩形宽，取浮点</param>
        public BradadexRegions(double row, double column, double phi, double length1, double length2)
        {
            double[] srow, scolumn, sphi, slength1, slength2;
            srow = new double[] { row };
            scolumn = new double[] { column };
            sphi = new double[] { phi };
            slength1 = new double[] { length1 };
            slength2 = new double[] { length2 };
            BradadexGenRectangle2(srow, scolumn, sphi, slength1, slength2);
        }
        /// <summary>
        /// 生成任意角度的矩形区域.
        /// !!!毁灭性的函数Bug,half,坐标y轴取不到正数带负数！！！参数输入不能太大，半径不能太长，1.******E-0.8类似的数值不要输入！
        /// []= BradadexGenRectangle2(double[] row, double[] column, double[] phi, double[] length1, double[] length2)
        /// </summary>
        /// <param name="row">行坐标</param>
        /// <param name="column">列坐标</param>
        /// <param name="phi">弧度</param>
        /// <param name="length1">矩形长，取浮点</param>
        /// <param name="length2">矩形宽，取浮点</param>
        public void BradadexGenRectangle2(double[] row, double[] column, double[] phi, double[] length1, double[] length2)
        {
            // No validation is done in this overload. Inputs go straight to the engine and the
            // result replaces this object's region.
            BradadexRegions ds = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexGenRectangle2(ref ds, row, column, phi, length1, length2);
            BradadexAPI.ErrorMessage(result);
            this.updateRegion(ds);
        }

        /// <summary>
        /// 生成任意角度的矩形区域.
        /// !!!毁灭性的函数Bug,half,坐标y轴取不到正数带负数！！！参数输入不能太大，半径不能太长，1.******E-0.8类似的数值不要输入！
        /// []= BradadexGenRectangle2(double row, double column, double phi, double length1, double length2)
        /// </summary>
        /// <param name="row">行坐标</param>
        /// <param name="column">列坐标</param>
        /// <param name="phi">弧度</param>
        /// <param name="length1">矩形长，取浮点</param>
        /// <param name="length2">矩形宽，取浮点</param>
        public void BradadexGenRectangle2(double row, double column, double phi, double length1, double length2)
        {
            double[] srow;
            double[] scolumn;
            double[] sphi;
            double[] slength1;
            double[] slength2;
            BradadexRegions ds;
            ErrorInfoEnum result;
            srow = new double[] { row };
            scolumn = new double[] { column };
            sphi = new double[] { phi };
            slength1 = new double[] { length1 };
            slength2 = new double[] { length2 };
            ds = new BradadexRegions();
            result = tool.bradadexGenRectangle2(ref ds, srow, scolumn, sphi, slength1, slength2);
            BradadexAPI.ErrorMessage(result);
            this.updateRegion(ds);
        }

        /// <summary>
        /// 运算区域的差集.
        /// []= BradadexDifference(BradadexRegions sub)
        /// </summary>
        /// <param name="sub">区域中的参数</param>
        /// <returns>运算区域的差集</returns>
        public BradadexRegions BradadexDifference(BradadexRegions sub)
        {
            BradadexRegions ds = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexDifference(this, sub, ref ds);
            BradadexAPI.ErrorMessage(result);
            return ds;
        }

        /// <summary>
        /// 从区域数组中选取指定区域
        /// Selects regions from a region array. ///
        /// []= BradadexSelectRegion(int[] index）
        /// </summary>
        /// <param name ="index">指定区域的序号,为正整数</param>
        /// <returns></returns>
        public BradadexRegions BradadexSelectRegion(int[] index)
        {
            BradadexRegions ds = new BradadexRegions();
            // The count is taken from the array length, so a null index array fails here before
            // reaching the engine.
            ErrorInfoEnum result = tool.bradadexSelectRegion(this, ref ds, index, index.Length);
            BradadexAPI.ErrorMessage(result);
            return ds;
        }

        /// <summary>
        /// Fills up ROIs with constant values.
        /// </summary>
        /// <param name="image">图像数据</param>
        /// <param name="grayval">用于填充ROIs的像素值,范围[0,255] </param>
        /// <param name="type">一个填充图像的ROI传入的区域[ 区域内容(0) | 区域边界(1) ]</param>
        public void OverpaintRegion(BradadexImage image, int grayval, ERegionFillType type)
        {
            BradadexRegionStruct rec = this.GetRegionStruct();
            // An image without pixel data is reported as error -1107. The paint still runs if the
            // image object is non-null.
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            if (image != null)
            {
                BradadexImageStruct imageStruct = image.GetImageStruct();
                // The single gray value is copied into unmanaged memory and sent with a count of
                // 1. The memory is released right after the call returns.
                IntPtr graylPtr = MarshalTool.MarshalStructureToPtr(grayval);
                int errorCode = RegionApi.bradadexOverpaintRegion(ref imageStruct, ref rec, graylPtr, 1, (int)type);
                Marshal.FreeHGlobal(graylPtr);
                BradadexAPI.ErrorMessage(errorCode);
            }
        }

        /// <summary>
        /// Fills up ROIs with constant values.
        /// </summary>
        /// <param name="image">图像数据</param>
        /// <param name="grayval">一个整数数组,用于填充ROIs像素值,必须和ROIs同个大小,范围[0,255] </param>
        /// <param name="type">一个填充图像的ROI传入的区域[ 区域内容(0) | 区域边界(1) ]</param>
        public void OverpaintRegion(BradadexImage image, int[] grayval, ERegionFillType type)
        {
            BradadexRegionStruct rec = this.GetRegionStruct();
            // Nothing is painted when either image or grayval is null, and no error is reported.
            if (image != null && grayval != null)
            {
                BradadexImageStruct imageStruct = image.GetImageStruct();
                // The whole array is marshalled with its length as the count. The unmanaged copy
                // is freed after the native paint, before any error is reported.
                IntPtr graylPtr = MarshalTool.MarshalStructArrayToPtr(grayval, grayval.Length);
                int errorCode = RegionApi.bradadexOverpaintRegion(ref imageStruct, ref rec, graylPtr, grayval.Length, (int)type);
                Marshal.FreeHGlobal(graylPtr);
                BradadexAPI.ErrorMessage(errorCode);
            }
        }

        /// <summary>
        /// Fills up ROIs with constant values.
        /// 设置区域填充值（将函数调整区域属性的接口，放入区域对象方法）
        /// </summary>
        /// <param name="image">图像数据</param>
        /// <param name="grayval">用于填充ROIs的像素值,范围[0,255] </param>
        /// <param name="type">一个填充图像的ROI传入的区域[ 区域内容(0) | 区域边界(1) ]</param>
        public void BradadexOverpaintRegion(BradadexImage image, int grayval, ERegionFillType type)
        {
            BradadexRegionStruct rec = this.GetRegionStruct();
            if (image != null)
            {
                BradadexImageStruct imageStruct = image.GetImageStruct();
                IntPtr graylPtr = MarshalTool.MarshalStructureToPtr(grayval);
                int errorCode = RegionApi.bradadexOverpaintRegion(ref imageStruct, ref rec, graylPtr, 1, (int)type);
                Marshal.FreeHGlobal(graylPtr);
                BradadexAPI.ErrorMessage(errorCode);
            }
        }

        /// <summary>
        /// Fills up ROIs with constant values.
        /// </summary>
        /// <param name="image">图像数据</param>
        /// <param name="grayval">一个整数数组,用于填充ROIs像素值,必须和ROIs同个大小,范围[0,255] </param>
        /// <param name="type">一个填充图像的ROI传入的区域[ 区域内容(0) | 区域边界(1) ]</param>
        public void BradadexOverpaintRegion(BradadexImage image, int[] grayval, ERegionFillType type)
        {
            BradadexRegionStruct rec = this.GetRegionStruct();
            if (image != null)
            {
                BradadexImageStruct imageStruct = image.GetImageStruct();
                // grayval.Length is read without a null check, so a null array fails here when an
                // image is given.
                IntPtr graylPtr = MarshalTool.MarshalStructArrayToPtr(grayval, grayval.Length);
                int errorCode = RegionApi.bradadexOverpaintRegion(ref imageStruct, ref rec, graylPtr, grayval.Length, (int)type);
                Marshal.FreeHGlobal(graylPtr);
                BradadexAPI.ErrorMessage(errorCode);
            }
        }


        /// <summary>
        /// 从区域数组中选取指定区域.
        /// []= BradadexSelectRegion(int[] index, int num)
        /// </summary>
        /// <param name="index">指定区域的序号,为正整数</param>
        /// <param name="num">指定区域的个数</param>
        /// <returns>从多个区域中提取部分区域</returns>
        [Obsolete("不推荐使用该接口")]
        public BradadexRegions BradadexSelectRegion(int[] index, int num)
        {
            BradadexRegions result = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexSelectRegion(this, ref result, index, num);
            BradadexAPI.ErrorMessage(reason);
            return result;
        }

        /// <summary>
        /// 从区域数组中选取指定区域.///
        /// []= BradadexSelectRegion(int index）
        /// </summary>
        /// <param name="index">指定区域的序号,为正整数</param>
        /// <returns></returns>
        public BradadexRegions BradadexSelectRegion(int index)
        {
            BradadexRegions regDst = new BradadexRegions();
            // A single index is wrapped in a one-element array with count 1.
            int[] ind = { index };
            ErrorInfoEnum result = tool.bradadexSelectRegion(this, ref regDst, ind, 1);
            BradadexAPI.ErrorMessage(result);
            return regDst;
        }

        /// <summary>
        /// 转换区域的形状.
        /// []= BradadexShapeTrans(ERegionShapeType type)
        /// </summary>
        /// <param name="type">转换方式</param>
        /// <returns>转换后区域数组</returns>
        public BradadexRegions BradadexShapeTrans(ERegionShapeType type)
        {
            BradadexRegions resgds = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexShapeTrans(this, ref resgds, type);
            BradadexAPI.ErrorMessage(result);
            return resgds;
        }

        /// <summary>
        /// 区域的孔洞填充.
        /// []= BradadexFillUp()
        /// </summary>
        /// <returns>填充后区域数组</returns>
        public BradadexRegions BradadexFillUp()
        {
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexFillUp(this, ref regDst);
            BradadexAPI.ErrorMessage(result);
            return regDst;
        }

        /// <summary>
        /// 区域的孔洞填充.
        /// []= BradadexFillUpShape(ERegionType feature, double min, double max)
        /// </summary>
        /// <param name="feature">选择区域时的特征类型,FEATURE_AREA</param>
        /// <param name="min">特征的最小值</param>
        /// <param name="max">特征的最大值</param>
        /// <returns>填充后区域数组</returns>
        public BradadexRegions BradadexFillUpShape(ERegionType feature, double min, double max)
        {
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexFillUpShape(this, ref regDst, feature, min, max);
            BradadexAPI.ErrorMessage(result);
            return regDst;
        }

        /// <summary>
        /// 排序区域.
        /// []= BradadexSortRegion(ERegionSortType sortMode, bool isorder, bool isCol)
        /// </summary>
        /// <param name ="sortMode">排序方式</param>
        /// <param name ="isorder">是否升序</param>
        /// <param name ="isCol">是否以列方式排序</param>
        /// <returns>排序后的区域</returns>
        public BradadexRegions BradadexSortRegion(ERegionSortType sortMode, bool isorder, bool isCol)
        {
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexSortRegion(this, ref regDst, sortMode, isorder, isCol);
            BradadexAPI.ErrorMessage(result);
            return regDst;
        }

        /// <summary>
        /// 把区域分块成矩形.
        /// []= BradadexPartitionRectangle(double width, double height)
        /// </summary>
        /// <param name="width">矩形的宽的最大值</param>
        /// <param name="height">矩形的高的最大值</param>
        /// <returns>矩形分块后的区域</returns>
        public BradadexRegions BradadexPartitionRectangle(double width, double height)
        {
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexPartitionRectangle(this, ref regDst, width, height);
            BradadexAPI.ErrorMessage(result);
            return regDst;
        }

        /// <summary>
        /// 放射变换区域.
        /// []= BradadexAffineTransRegion(BradadexHomMat homMat, EBradadexInterType interpolation)
        /// </summary>
        /// <param name="homMat">为变换矩阵的数据指针,3x3矩阵的数据指针类型</param>
        /// <param name="interpolation">插值方法,如果非NEAREST_NEIGHBOR和BILINEAR,函数返回IMPROPER_CATEGORY错误码</param>
        /// <returns>转换后区域数组</returns>
        public BradadexRegions BradadexAffineTransRegion(BradadexHomMat homMat, EBradadexInterType interpolation)
        {
            //对插值方式进行修正
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                // The constant interpolation mode is replaced by bilinear before the call, so
                // callers passing it get bilinear results.
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }

            BradadexRegions result = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexAffineTransRegion(this, ref result, homMat, interpolation);
            BradadexAPI.ErrorMessage(reason);
            return result;
        }

        /// <summary>
        /// 缩放区域.
        /// []= BradadexZoomRegion(double scaleWidth, double scaleHeight)
        /// </summary>
        /// <param name="scaleWidth">在宽方向的放大倍率</param>
        /// <param name="scaleHeight">在高方向的放大倍率</param>
        /// <returns>变换后区域数组</returns>
        public BradadexRegions BradadexZoomRegion(double scaleWidth, double scaleHeight)
        {
            BradadexRegions result = new BradadexRegions();
            // The scale factors are narrowed to float before the call.
            ErrorInfoEnum reason = tool.bradadexZoomRegion(this, ref result, (float)scaleWidth, (float)scaleHeight);
            BradadexAPI.ErrorMessage(reason);
            return result;
        }

        /// <summary>
        /// 求区域的凸包.
        /// </summary>
        /// <param name="rows">凸包的行坐标</param>
        /// <param name="columns">凸包的列坐标</param>
        public void BradadexGetRegionConvex(out int[] rows, out int[] columns)
        {
            rows = null;
            columns = null;
            short[] rowN = null;
            short[] columnN = null;
            int row = 0;
            ErrorInfoEnum reason = tool.bradadexGetRegionConvex(this, ref rowN, ref columnN, ref row);
            BradadexAPI.ErrorMessage(reason);
            // The point count comes back separately from the arrays. When it is zero, both output
            // arrays stay null rather than empty.
            if (row != 0)
            {
                rows = new int[row];
                columns = new int[row];
                for (int loop = 0; loop < rows.Length; loop++)
                {
                    // The shorts from the engine are widened to int without loss.
                    rows[loop] = rowN[loop];
                    columns[loop] = columnN[loop];
                }
            }
        }

        /// <summary>
        /// 求出区域的近似边界.
        /// BradadexGetRegionPolygon(double tolerance,out int[] rows,out int[] columns)
        /// </summary>
        /// <param name="tolerance">允许偏差</param>
        /// <param name="rows">近似边界轮廓点的行坐标</param>
        /// <param name="columns">近似边界轮廓点的列坐标</param>
        public void BradadexGetRegionPolygon(double tolerance, out int[] rows, out int[] columns)
        {
            rows = new int[0];
            columns = new int[0];
            ErrorInfoEnum result = tool.bradadexGetRegionPolygon(this, tolerance, ref rows, ref columns);
            BradadexAPI.ErrorMessage(result);
        }

        /// <summary>
        /// 求区域的集合,连接区域及其孔洞.
        /// []= BradadexConnectAndHoles(out int[] numHoles)
        /// </summary>
        /// <param name="numHoles">每个输出集合的孔洞个数</param>
        /// <returns></returns>
        public int[] BradadexConnectAndHoles(out int[] numHoles)
        {
            int[] numOut = new int[0];
            numHoles = new int[0];
            ErrorInfoEnum reason = tool.bradadexConnectAndHoles(this, ref numOut, ref numHoles);
            BradadexAPI.ErrorMessage(reason);
            return numOut;
        }

        /// <summary>
        /// 将区域集合转换为标记图像.
        /// []= BradadexRegionToLabel(EBradadexImgDataType type, int width, int height)
        /// </summary>
        /// <param name="type">生成的图像的数据类型</param>
        /// <param name="width">图像的宽</param>
        /// <param name="height">图像的高</param>
        /// <returns>返回标记图像</returns>
        public BradadexImage BradadexRegionToLabel(EBradadexImgDataType type, int width, int height)
        {
            BradadexImage image = new BradadexImage();
            ErrorInfoEnum reason = tool.bradadexRegionToLabel(this, ref image, type, width, height);
            BradadexAPI.ErrorMessage(reason);
            return image;
        }

        /// <summary>
        /// 得到区域数组中指定区域的点坐标.
        /// []= BradadexGetRegionPoints(out int[] rows, out int[] columns)
        /// </summary>
        /// <param name="rows">区域数组中指定区域的点的行坐标</param>
        /// <param name="columns">区域数组中指定区域的点的列坐标</param>
        public void BradadexGetRegionPoints(out int[] rows, out int[] columns)
        {
            rows = new int[0];
            columns = new int[0];
            short[] row = new short[0];
            short[] column = new short[0];
            ErrorInfoEnum reason = tool.bradadexGetRegionPoints(this, ref row, ref column);
            BradadexAPI.ErrorMessage(reason);
            // When the engine returns a null row array, the outputs stay as zero-length arrays.
            if (row != null)
            {
                rows = new int[row.Length];
                columns = new int[column.Length];
                for (int loop = 0; loop < row.Length; loop++)
                {
                    rows[loop] = row[loop];
                    columns[loop] = column[loop];
                }
            }
        }

        /// <summary>
        ///  区域数组中生成指定区域.
        ///  []= BradadexGenRegionPoints(int[] rows, int[] columns)
        /// </summary>
        /// <param name="rows">区域数组中指定区域的点的行坐标</param>
        /// <param name="columns">区域数组中指定区域的点的列坐标</param>
        public void BradadexGenRegionPoints(int[] rows, int[] columns)
        {
            BradadexRegions regDst = new BradadexRegions();
            // Validation reports error -1107 for a null or empty coordinate array.
            if (rows == null || rows.Length < 1 || columns == null || columns.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            short[] row = new short[rows.Length];
            short[] column = new short[rows.Length];
            // The length is taken from rows. columns needs at least as many entries, and each
            // value is narrowed to short with 16-bit wraparound.
            for (int loop = 0; loop < rows.Length; loop++)
            {
                row[loop] = (short)rows[loop];
                column[loop] = (short)columns[loop];
            }
            ErrorInfoEnum reason = tool.bradadexGenRegionPoints(ref regDst, row, column);
            BradadexAPI.ErrorMessage(reason);
            this.updateRegion(regDst);
        }

        /// <summary>
        /// 测试某点是否在区域数组中.
        /// []= BradadexTestRegionPoint(int[] row, int[] column)
        /// </summary>
        /// <param name="row">值[0,MAX_HEIGHT),测试点的行坐标</param>
        /// <param name="column">值[0,MAX_WIDTH),测试点的列坐标</param>
        /// <returns>是否存在在区域数组中</returns>
        public int BradadexTestRegionPoint(int[] row, int[] column)
        {
            if (row == null || row.Length < 1 || column == null || column.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            // The result starts at -1 and keeps that value if the engine does not write it.
            int result = -1;
            BradadexRegionStruct pRegions = this.GetRegionStruct();
            // Passing the first element by ref hands the engine a pointer to the start of the
            // array. The engine reads row.Length points, so column must be at least that long.
            int reason = RegionApi.bradadexTestRegionPoint(ref pRegions, ref row[0], ref column[0], row.Length, ref result);
            BradadexAPI.ErrorMessage(reason);
            return result;
        }

        /// <summary>
        /// 测试某点是否在区域数组中.
        /// []= BradadexTestRegionPoint(int row, int column)
        /// </summary>
        /// <param name="row">值[0,MAX_HEIGHT),测试点的行坐标</param>
        /// <param name="column">值[0,MAX_WIDTH),测试点的列坐标</param>
        /// <returns>是否存在在区域数组中</returns>
        public int BradadexTestRegionPoint(int row, int column)
        {
            int result = -1;
            BradadexRegionStruct pRegions = this.GetRegionStruct();
            // The scalar overload passes the two ints by ref as one-element buffers with a count
            // of 1.
            int reason = RegionApi.bradadexTestRegionPoint(ref pRegions, ref row, ref column, 1, ref result);
            BradadexAPI.ErrorMessage(reason);
            return result;
        }

        /// <summary>
        /// 求区域的最大内部矩形.
        /// []= BradadexInnerRectangle1(out int[] row1, out int[] column1, out int[] row2, out int[] column2)
        /// </summary>
        /// <param name="row1">矩形左上角行坐标</param>
        /// <param name="column1">矩形左上角列坐标</param>
        /// <param name="row2">矩形右下角行坐标</param>
        /// <param name="column2">矩形右下角列坐标</param>
        public void BradadexInnerRectangle1(out int[] row1, out int[] column1, out int[] row2, out int[] column2)
        {
            row1 = new int[0];
            column1 = new int[0];
            row2 = new int[0];
            column2 = new int[0];
            ErrorInfoEnum result = tool.bradadexInnerRectangle1(this, ref row1, ref column1, ref row2, ref column2);
            BradadexAPI.ErrorMessage(result);
        }

        /// <summary>
        /// 计算区域边界的总长度.
        /// []= BradadexContlength()
        /// </summary>
        /// <returns>边界长度</returns>
        public double[] BradadexContlength()
        {
            double[] result = new double[0];
            float[] reaultf = new float[0];
            ErrorInfoEnum reason = tool.bradadexContlength(this, ref reaultf);
            BradadexAPI.ErrorMessage(reason);
            // A null engine result gives an empty array. Otherwise each float is widened to
            // double.
            if (reaultf != null)
            {
                result = new double[reaultf.Length];
                for (int loop = 0; loop < reaultf.Length; loop++)
                {
                    result[loop] = reaultf[loop];
                }
            }
            return result;
        }

        /// <summary>
        /// 计算每个区域的紧密度.
        /// []= BradadexCompactness()
        /// </summary>
        /// <returns>区域紧密度</returns>
        public double[] BradadexCompactness()
        {
            double[] result = new double[0];
            float[] reaultf = new float[0];
            ErrorInfoEnum reason = tool.bradadexCompactness(this, ref reaultf);
            BradadexAPI.ErrorMessage(reason);
            if (reaultf != null)
            {
                result = new double[reaultf.Length];
                for (int loop = 0; loop < reaultf.Length; loop++)
                {
                    result[loop] = reaultf[loop];
                }
            }
            return result;
        }

        /// <summary>
        /// 计算每个区域的凸性.
        /// []= BradadexConvexity()
        /// </summary>
        /// <returns>区域凸性</returns>
        public double[] BradadexConvexity()
        {
            double[] result = new double[0];
            float[] reaultf = new float[0];
            ErrorInfoEnum reason = tool.bradadexConvexity(this, ref reaultf);
            BradadexAPI.ErrorMessage(reason);
            if (reaultf != null)
            {
                result = new double[reaultf.Length];
                for (int loop = 0; loop < reaultf.Length; loop++)
                {
                    result[loop] = reaultf[loop];
                }
            }
            return result;
        }

        /// <summary>
        /// 计算二次矩的椭圆轴.
        /// []= BradadexMomentsRegion2nd(out double[] m20, out double[] m02, out double[] ia, out double[] ib)
        /// </summary>
        /// <param name="m20">区域中在行方向上长度的二次方的算术平均值</param>
        /// <param name="m02">区域中在列方向上长度的二次方的算术平均值</param>
        /// <param name="ia">主轴</param>
        /// <param name="ib">次轴</param>
        /// <returns>区域中行与列长度之积的算术平均值</returns>
        public double[] BradadexMomentsRegion2nd(out double[] m20, out double[] m02, out double[] ia, out double[] ib)
        {
            double[] m11 = new double[0];
            m20 = new double[0];
            m02 = new double[0];
            ia = new double[0];
            ib = new double[0];
            // m11 is filled first by the engine and is the value returned. The other moments come
            // back through the out parameters.
            ErrorInfoEnum result = tool.bradadexMomentsRegion2nd(this, ref m11, ref m20, ref m02, ref ia, ref ib);
            BradadexAPI.ErrorMessage(result);
            return m11;
        }

        /// <summary>
        /// 计算二次矩的第1不变量.
        /// []= BradadexMomentsRegion2ndInvar(out double[] m20, out double[] m02)
        /// </summary>
        /// <param name="m20">区域中在行方向上长度的二次方的算术平均值</param>
        /// <param name="m02">区域中在列方向上长度的二次方的算术平均值</param>
        /// <returns>区域中行与列长度之积的算术平均值</returns>
        public double[] BradadexMomentsRegion2ndInvar(out double[] m20, out double[] m02)
        {
            double[] phi1 = new double[0];
            m20 = new double[0];
            m02 = new double[0];
            ErrorInfoEnum result = tool.bradadexMomentsRegion2ndInvar(this, ref phi1, ref m20, ref m02);
            BradadexAPI.ErrorMessage(result);
            return phi1;
        }

        /// <summary>
        /// 计算二次矩的第2不变量.
        /// []= BradadexMomentsRegion2ndRelInvar(out double[] PHI2)
        /// </summary>
        /// <param name="PHI2">归一化区域二次矩</param>
        /// <returns>区域中长度的二次方之积的算术平均值</returns>
        public double[] BradadexMomentsRegion2ndRelInvar(out double[] PHI2)
        {
            double[] phi1 = new double[0];
            PHI2 = new double[0];
            ErrorInfoEnum result = tool.bradadexMomentsRegion2ndRelInvar(this, ref phi1, ref PHI2);
            BradadexAPI.ErrorMessage(result);
            return phi1;
        }

        /// <summary>
        /// 计算三次矩.
        /// []= BradadexMomentsRegion3rd(out double[] m12, out double[] m03, out double[] m30)
        /// </summary>
        /// <param name="m12">区域中行长所有值的算术平均值×列长的平方</param>
        /// <param name="m03">区域中列长度的第三个幂的算术平均值</param>
        /// <param name="m30">区域中行长度的第三个幂的算术平均值</param>
        /// <returns>区域中行长度的算术平均值</returns>
        public double[] BradadexMomentsRegion3rd(out double[] m12, out double[] m03, out double[] m30)
        {
            double[] m21 = new double[0];
            m12 = new double[0];
            m03 = new double[0];
            m30 = new double[0];
            ErrorInfoEnum result = tool.bradadexMomentsRegion3rd(this, ref m21, ref m12, ref m03, ref m30);
            BradadexAPI.ErrorMessage(result);
            return m21;
        }

        /// <summary>
        ///  计算三次矩的不变量.
        /// []= BradadexMomentsRegion3rdInvar(out double[] m12, out double[] m03, out double[] m30)
        /// </summary>
        /// <param name="m12">区域中行长所有值的算术平均值×列长的平方</param>
        /// <param name="m03">区域中列长度的第三个幂的算术平均值</param>
        /// <param name="m30">区域中行长度的第三个幂的算术平均值</param>
        /// <returns>区域中行长的平方所有值的算术平均值</returns>
        public double[] BradadexMomentsRegion3rdInvar(out double[] m12, out double[] m03, out double[] m30)
        {
            double[] i1 = new double[0];
            m12 = new double[0];
            m03 = new double[0];
            m30 = new double[0];
            ErrorInfoEnum result = tool.bradadexMomentsRegion3rdInvar(this, ref i1, ref m12, ref m03, ref m30);
            BradadexAPI.ErrorMessage(result);
            return i1;
        }


        /// <summary>
        /// 计算中心化矩.
        /// []= BradadexMomentsRegionCentral(out double[] PSI2, out double[] PSI3, out double[] PSI4)
        /// </summary>
        /// <param name="PSI2">区域中行长的平方所有值的算术平均值</param>
        /// <param name="PSI3">区域中列长所有值的算术平均值×行长的平方</param>
        /// <param name="PSI4">区域中行长的第三方的算术平均值</param>
        /// <returns>区域中列长所有值的算术平均值×行长</returns>
        public double[] BradadexMomentsRegionCentral(out double[] PSI2, out double[] PSI3, out double[] PSI4)
        {
            double[] PSI1 = new double[0];
            PSI2 = new double[0];
            PSI3 = new double[0];
            PSI4 = new double[0];
            ErrorInfoEnum result = tool.bradadexMomentsRegionCentral(this, ref PSI1, ref PSI2, ref PSI3, ref PSI4);
            BradadexAPI.ErrorMessage(result);
            return PSI1;
        }


        /// <summary>
        /// 计算中心化矩的不变量.
        /// []= BradadexMomentsRegionCentralInvar(out double[] PSI2, out double[] PSI3, out double[] PSI4)
        /// </summary>
        /// <param name="PSI2">区域中行长所有值的算术平均值×列长的平方</param>
        /// <param name="PSI3">区域中列长的第三个幂的算术平均值</param>
        /// <param name="PSI4">区域中行长的第三个幂的算术平均值</param>
        /// <returns>0区域中行长的平方所有值的算术平均值</returns>
        public double[] BradadexMomentsRegionCentralInvar(out double[] PSI2, out double[] PSI3, out double[] PSI4)
        {
            double[] PSI1 = new double[0];
            PSI2 = new double[0];
            PSI3 = new double[0];
            PSI4 = new double[0];
            ErrorInfoEnum result = tool.bradadexMomentsRegionCentralInvar(this, ref PSI1, ref PSI2, ref PSI3, ref PSI4);
            BradadexAPI.ErrorMessage(result);
            return PSI1;
        }


        /// <summary>
        /// 计算区域的矩形度.
        /// []= BradadexRectangularity()
        /// </summary>
        /// <returns>矩形度</returns>
        public double[] BradadexRectangularity()
        {
            double[] result = new double[0];
            float[] reaultf = new float[0];
            ErrorInfoEnum reason = tool.bradadexRectangularity(this, ref reaultf);
            BradadexAPI.ErrorMessage(reason);
            if (reaultf != null)
            {
                result = new double[reaultf.Length];
                for (int loop = 0; loop < reaultf.Length; loop++)
                {
                    result[loop] = reaultf[loop];
                }
            }
            return result;
        }

        /// <summary>
        /// 确认最小外接区域的高宽比例.
        /// []= BradadexHeightWidthRatio(out int[] width, out double[] ratio)
        /// </summary>
        /// <param name="width">返回最小外接区域的宽度；[1...&]</param>
        /// <param name="ratio">返回宽度和高度的比值；[0...&]</param>
        /// <returns>返回最小外接区域的高度；{>=0}</returns>
        public int[] BradadexHeightWidthRatio(out int[] width, out double[] ratio)
        {
            int[] height = new int[0];
            width = new int[0];
            ratio = new double[0];
            ErrorInfoEnum result = tool.bradadexHeightWidthRatio(this, ref height, ref width, ref ratio);
            BradadexAPI.ErrorMessage(result);
            return height;
        }

        /// <summary>
        /// 生成任意位置的圆.
        /// []= BradadexGenCircle(double[] row, double[] column, double[] radius)
        /// </summary>
        /// <param name="row">圆的中心点位置</param>
        /// <param name="column">圆的中心点位置</param>
        /// <param name="radius">圆的半径</param>
        public void BradadexGenCircle(double[] row, double[] column, double[] radius)
        {
            // Null and empty inputs both report error -1111. Later elements are not checked for
            // matching lengths here.
            if (row == null || column == null || radius == null)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            if (row.Length < 1 || column.Length < 1 || radius.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            BradadexRegions regds = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexGenCircle(ref regds, row, column, radius);
            BradadexAPI.ErrorMessage(result);
            updateRegion(regds);
        }

        /// <summary>
        /// 生成任意位置的圆.
        /// []= BradadexGenCircle(double row, double column, double radius)
        /// </summary>
        /// <param name="row">圆的中心点位置</param>
        /// <param name="column">圆的中心点位置</param>
        /// <param name="radius">圆的半径</param>
        public void BradadexGenCircle(double row, double column, double radius)
        {
            BradadexRegions regds = new BradadexRegions();
            double[] row1, column1, radius1;
            row1 = new double[] { row };
            column1 = new double[] { column };
            radius1 = new double[] { radius };
            ErrorInfoEnum result = tool.bradadexGenCircle(ref regds, row1, column1, radius1);
            BradadexAPI.ErrorMessage(result);
            updateRegion(regds);

        }

        /// <summary>
        /// 生成任意位置的椭圆
        /// []= BradadexGenEllipse(double[] row, double[] column, double[] phi, double[] radius1, double[] radius2)
        /// </summary>
        /// <param name="row">圆的中心点位置</param>
        /// <param name="column">圆的中心点位置</param>
        /// <param name="phi">椭圆的方向，取值范围-90到90度</param>
        /// <param name="radius1"> 椭圆的长半轴</param>        
        /// <param name="radius2">椭圆的短半轴</param>   
        public void BradadexGenEllipse(double[] row, double[] column, double[] phi, double[] radius1, double[] radius2)
        {
            if (row == null || column == null || phi == null || radius1 == null || radius2 == null)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            if (row.Length < 1 || column.Length < 1 || phi.Length < 1 || radius1.Length < 1 || radius2.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            BradadexRegions regds = new BradadexRegions();
            ErrorInfoEnum result = tool.bradadexGenEllipse(ref regds, row, column, phi, radius1, radius2);
            BradadexAPI.ErrorMessage(result);
            updateRegion(regds);
        }

        /// <summary>
        /// 生成任意位置的椭圆.
        /// []= BradadexGenEllipse(double row,  double column,  double phi, double radius1,  double radius2)
        /// </summary>
        /// <param name="row">圆的中心点位置</param>
        /// <param name="column">圆的中心点位置</param>
        /// <param name="phi">椭圆的方向，取值范围-90到90度</param>
        /// <param name="radius1"> 椭圆的长半轴</param>        
        /// <param name="radius2">椭圆的短半轴</param>   
        public void BradadexGenEllipse(double row, double column, double phi, double radius1, double radius2)
        {
            BradadexRegions regds = new BradadexRegions();
            double[] row1, column1, phi1, radius_1, radius_2;
            row1 = new double[] { row };
            column1 = new double[] { column };
            phi1 = new double[] { phi };
            radius_1 = new double[] { radius1 };
            radius_2 = new double[] { radius2 };
            ErrorInfoEnum result = tool.bradadexGenEllipse(ref regds, row1, column1, phi1, radius_1, radius_2);
            BradadexAPI.ErrorMessage(result);
            updateRegion(regds);
        }

        /// <summary>
        /// 生成的区域数组中给定区域的最小外接圆
        /// []= BradadexSmallestCircle(out double[] row, out double[] column, out double[] radius)
        /// </summary>
        /// <param name="row">区域的中心点位置</param>
        /// <param name="column">区域的中心点位置</param>
        /// <param name="radius">区域的半径</param>     
        public void BradadexSmallestCircle(out double[] row, out double[] column, out double[] radius)
        {
            row = new double[0];
            column = new double[0];
            radius = new double[0];
            ErrorInfoEnum result = tool.bradadexSmallestCircle(this, ref row, ref column, ref radius);
            BradadexAPI.ErrorMessage(result);
        }

        /// <summary>
        /// 区域的最大内接圆.
        /// []= BradadexInnerCircle(out double[] row, out double[] column, out double[] radius)
        /// </summary>
        /// <param name="row">区域的最大内接圆的中心点位置</param>
        /// <param name="column">区域的最大内接圆的中心点位置</param>
        /// <param name="radius">区域的最大内接圆半径</param>     
        public void BradadexInnerCircle(out double[] row, out double[] column, out double[] radius)
        {
            row = new double[0];
            column = new double[0];
            radius = new double[0];
            ErrorInfoEnum result = tool.bradadexInnerCircle(this, ref row, ref column, ref radius);
            BradadexAPI.ErrorMessage(result);
        }

        /// <summary>
        /// 计算特征.
        /// []= BradadexRegionFeatures(ERegionType[] features)
        /// </summary>
        /// <param name="features">区域特征的类型数组</param>
        /// <returns>区域特征</returns>
        public double[] BradadexRegionFeatures(ERegionType[] features)
        {
            double[] parameter = new double[0];
            // An empty feature list is reported as error -1107.
            if (features == null || features.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            ErrorInfoEnum reason = tool.bradadexRegionFeatures(this, features, ref parameter);
            BradadexAPI.ErrorMessage(reason);
            return parameter;
        }

        /// <summary>
        /// 计算特征.
        /// []= BradadexRegionFeatures(ERegionType features)
        /// </summary>
        /// <param name="features">区域特征的类型</param>
        /// <returns>区域特征</returns>
        public double[] BradadexRegionFeatures(ERegionType features)
        {
            double[] parameter = new double[0];
            ErrorInfoEnum reason = tool.bradadexRegionFeatures(this, features, ref parameter);
            BradadexAPI.ErrorMessage(reason);
            return parameter;
        }



        /// <summary>
        /// 组合两个区域.
        /// []=BradadexConcatRegion(BradadexRegions objects2)
        /// </summary>
        /// <param name="objects2">要组合的另一区域</param>
        public BradadexRegions BradadexConcatRegion(BradadexRegions objects2)
        {
            BradadexRegions dst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexConcatRegion(this, objects2, ref dst);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }


        /// <summary>
        /// 区域膨胀.
        /// []=BradadexDilationCircle(double radius)
        /// </summary>
        /// <param name="radius">圆形结构元素半径</param>
        public BradadexRegions BradadexDilationCircle(double radius)
        {
            BradadexRegions dst = new BradadexRegions();
            // The radius is narrowed to float before the call.
            ErrorInfoEnum reason = tool.bradadexDilationCircle(this, ref dst, (float)radius);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 区域腐蚀.
        /// []=BradadexErosionCircle(double radius)
        /// </summary>
        /// <param name="radius">圆形结构元素半径</param>
        public BradadexRegions BradadexErosionCircle(double radius)
        {
            BradadexRegions dst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexErosionCircle(this, ref dst, (float)radius);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 区域开运算.
        /// []=BradadexOpeningCircle(double radius)
        /// </summary>
        /// <param name="radius">半径</param> 
        public BradadexRegions BradadexOpeningCircle(double radius)
        {
            BradadexRegions dst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexOpeningCircle(this, ref dst, (float)radius);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 区域闭运算.
        /// []=BradadexClosingCircle(double radius)
        /// </summary>
        /// <param name="radius">半径</param> 
        public BradadexRegions BradadexClosingCircle(double radius)
        {
            BradadexRegions dst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexClosingCircle(this, ref dst, (float)radius);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 区域膨胀方形.
        /// []=BradadexDilationRectangle1(int width, int height)
        /// </summary>
        /// <param name="width">矩形的宽</param>
        /// <param name="height">矩形的高</param> 
        public BradadexRegions BradadexDilationRectangle1(int width, int height)
        {
            BradadexRegions dst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexDilationRectangle1(this, ref dst, width, height);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 区域腐蚀.
        /// []=BradadexErosionRectangle1(int width, int height)
        /// </summary>
        /// <param name="width">矩形的宽</param>
        /// <param name="height">矩形的高</param> 
        public BradadexRegions BradadexErosionRectangle1(int width, int height)
        {
            BradadexRegions dst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexErosionRectangle1(this, ref dst, width, height);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 区域开运算.
        /// []=BradadexOpeningRectangle1(int width, int height)
        /// </summary>
        /// <param name="width">矩形的宽</param>
        /// <param name="height">矩形的高</param> 
        public BradadexRegions BradadexOpeningRectangle1(int width, int height)
        {
            BradadexRegions dst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexOpeningRectangle1(this, ref dst, width, height);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 区域闭运算.
        /// []=BradadexClosingRectangle1(int width, int height)
        /// </summary>
        /// <param name="width">矩形的宽</param>
        /// <param name="height">矩形的高</param> 
        public BradadexRegions BradadexClosingRectangle1(int width, int height)
        {
            BradadexRegions dst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexClosingRectangle1(this, ref dst, width, height);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 区域的个数.
        /// []=BradadexCountRegion()
        /// </summary>
        public int BradadexCountRegion()
        {
            // This returns the cached count set by the last Update or updateRegion. It does not
            // query the engine.
            return this.nRegions;
        }

        /// <summary>
        /// 计算每个区域的椭圆轴.
        /// []=BradadexEllipticAxis(out double[] rb, out double[] phi)
        /// </summary>
        /// <param name="rb">半次轴</param>
        /// <param name="phi">方位角</param>
        /// <returns>半主轴</returns>
        public double[] BradadexEllipticAxis(out double[] rb, out double[] phi)
        {
            double[] ra = new double[0];
            rb = new double[0];
            phi = new double[0];
            ErrorInfoEnum reason = tool.bradadexEllipticAxis(this, ref ra, ref rb, ref phi);
            BradadexAPI.ErrorMessage(reason);
            return ra;
        }

        /// <summary>
        /// 计算紧密度和凸性以及分散度.
        /// []=BradadexEccentricity(out double[] bulkiness, out double[] structureFactor)
        /// </summary>
        /// <param name="bulkiness">区域边界的均方偏差，对于缓的轮廓来说是个小的值，对于角度大的轮廓来说是个大的值</param>
        /// <param name="structureFactor">区域钿结构的度量.该结构系数对于扁长的区域来说是个大的值，对于紧凑的区域来说是个小的值</param>
        public double[] BradadexEccentricity(out double[] bulkiness, out double[] structureFactor)
        {
            double[] anisometry = new double[0];
            bulkiness = new double[0];
            structureFactor = new double[0];
            // The engine fills bulkiness, then structureFactor, then anisometry, and the method
            // returns the third of these.
            ErrorInfoEnum reason = tool.bradadexEccentricity(this, ref bulkiness, ref structureFactor, ref anisometry);
            BradadexAPI.ErrorMessage(reason);
            return anisometry;
        }

        /// <summary>
        /// 回区域轮廓上的细节特征.
        /// []=BradadexRoundness(out double[] sigma, out double[] roundness, out double[] sides)
        /// </summary>
        /// <param name="sigma">方差函数：边界点到区域中心的距离的方差</param>
        /// <param name="roundness">边界点到区域中心的距离之差</param>
        /// <param name="sides">区域边界角的近似值.这种方法与角点检测方法不同</param>
        /// <returns>特征（介于0和1之间，取决于圆的大小）给出半径与面积之比：1，如果所有的边界点和中心点距离都相同（如，一个MvpCircle）；趋于0表示边界点和中心点之间距离变化很大</returns>
        public double[] BradadexRoundness(out double[] sigma, out double[] roundness, out double[] sides)
        {
            double[] cirulatity = new double[0];
            sigma = new double[0];
            roundness = new double[0];
            sides = new double[0];
            ErrorInfoEnum reason = tool.bradadexRoundness(this, ref cirulatity, ref sigma, ref roundness, ref sides);
            BradadexAPI.ErrorMessage(reason);
            return cirulatity;
        }

        /// <summary>
        /// 计算每一个区域的孔洞的总数.
        /// []=BradadexAreaHoles()
        /// </summary>
        public int[] BradadexAreaHoles()
        {
            int[] area = new int[0];
            ErrorInfoEnum reason = tool.bradadexAreaHoles(this, ref area);
            BradadexAPI.ErrorMessage(reason);
            return area;
        }

        /// <summary>
        /// 计算区域的直径.
        /// []=BradadexDiameterRegion(out int[] row1, out int[] column1, out int[] row2, out int[] column2, out double[] diameter)
        /// </summary>
        /// <param name="row1">轮廓线的第一点</param>
        /// <param name="column1">轮廓线的第一点</param>
        /// <param name="row2">轮廓线的第二点</param>
        /// <param name="column2"> 包含两个选择点最长线段的终点坐标</param>
        /// <param name="diameter">轴向长度</param>
        public void BradadexDiameterRegion(out int[] row1, out int[] column1, out int[] row2, out int[] column2, out double[] diameter)
        {
            row1 = new int[0];
            column1 = new int[0];
            row2 = new int[0];
            column2 = new int[0];
            diameter = new double[0];
            ErrorInfoEnum reason = tool.bradadexDiameterRegion(this, ref row1, ref column1, ref row2, ref column2, ref diameter);
            BradadexAPI.ErrorMessage(reason);
        }

        /// <summary>
        /// 区域的轴定向.
        /// []=BradadexOrientationRegion()
        /// </summary>
        public double[] BradadexOrientationRegion()
        {
            double[] phi = new double[0];
            ErrorInfoEnum reason = tool.bradadexOrientationRegion(this, ref phi);
            BradadexAPI.ErrorMessage(reason);
            return phi;
        }

        /// <summary>
        /// 计算输入区域的欧拉数.
        /// []=BradadexEulerNumber()
        /// </summary>
        public int[] BradadexEulerNumber()
        {
            int[] euler = new int[0];
            ErrorInfoEnum reason = tool.bradadexEulerNumber(this, ref euler);
            BradadexAPI.ErrorMessage(reason);
            return euler;
        }

        /// <summary>
        /// 将区域数组输出到二进制文件中.
        /// []=BradadexWriteRegion(string fileName)
        /// </summary>
        public void BradadexWriteRegion(string fileName)
        {
            ErrorInfoEnum reason = tool.bradadexWriteRegion(this, fileName);
            BradadexAPI.ErrorMessage(reason);
        }
        /// <summary>
        /// 读取二进制文件到区域数组中.
        /// []=BradadexReadRegion(string fileName)
        /// </summary>
        public void BradadexReadRegion(string fileName)
        {
            // The file is read into a temporary region, whose buffer this object then takes over.
            BradadexRegions data = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexReadRegion(ref data, fileName);
            BradadexAPI.ErrorMessage(reason);
            updateRegion(data);
            // This flag is set after the pointer has already been handed over and zeroed. It makes
            // the finalizer of the temporary skip the release path completely.
            data.isDipose = true;
        }

        /// <summary>
        /// 区域的移动.
        /// []=BradadexMoveRegion(int row, int column)
        /// </summary>
        public BradadexRegions BradadexMoveRegion(int row, int column)
        {
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexMoveRegion(this, ref regDst, row, column);
            BradadexAPI.ErrorMessage(reason);
            return regDst;
        }

        /// <summary>
        /// 获得区域的区域索引号.
        /// []=BradadexGetRegionIndex(int row, int column)
        /// </summary>
        public int[] BradadexGetRegionIndex(int row, int column)
        {
            int[] index = new int[0];
            ErrorInfoEnum reason = tool.bradadexGetRegionIndex(this, row, column, ref index);
            BradadexAPI.ErrorMessage(reason);
            return index;
        }

        /// <summary>
        /// 根据线段的起止点生成区域.
        /// []=BradadexGenRegionLine(int[] beginRow, int[] beginCol, int[] endRow, int[] endCol)
        /// </summary>
        public void BradadexGenRegionLine(int[] beginRow, int[] beginCol, int[] endRow, int[] endCol)
        {
            // The empty target is created before validation, so it already exists if the checks
            // report an error.
            BradadexRegions regds = new BradadexRegions();
            if (beginRow == null || beginCol == null || endRow == null || endCol == null)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            if (beginRow.Length < 1 || beginCol.Length < 1 || endRow.Length < 1 || endCol.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            ErrorInfoEnum reason = tool.bradadexGenRegionLine(ref regds, beginRow, beginCol, endRow, endCol);
            BradadexAPI.ErrorMessage(reason);
            updateRegion(regds);
        }

        /// <summary>
        /// 根据多边形的顶点生成区域.
        /// []=BradadexGenRegionPolygon(int[] rows,int[] columns)
        /// </summary>
        public void BradadexGenRegionPolygon(int[] rows, int[] columns)
        {
            if (rows == null || columns == null || rows.Length < 1 || columns.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            BradadexRegions regDst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexGenRegionPolygon(ref regDst, rows, columns);
            BradadexAPI.ErrorMessage(reason);
            updateRegion(regDst);
        }

        /// <summary>
        /// 计算区域中的灰度平均值和灰度方差.
        /// []=BradadexIntensity(BradadexImage image, out double[] deviation)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="deviation">区域中灰度值的标准偏差</param>
        /// <returns>区域中灰度值的算术平均值</returns>
        public double[] BradadexIntensity(BradadexImage image, out double[] deviation)
        {
            double[] mean = new double[0];
            // deviation starts as null here, while BradadexRegionIntensity starts it as an empty array.
            // If the engine leaves it untouched, the two calls return different values.
            deviation = null;
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            ErrorInfoEnum result = tool.bradadexRegionIntensity(this, image, ref mean, ref deviation);
            BradadexAPI.ErrorMessage(result);
            return mean;
        }

        /// <summary>
        /// 计算区域中的灰度平均值和灰度方差.
        /// []=BradadexRegionIntensity(BradadexImage image, out double[] deviation)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="deviation">区域中灰度值的标准偏差</param>
        /// <returns>区域中灰度值的算术平均值</returns>
        public double[] BradadexRegionIntensity(BradadexImage image, out double[] deviation)
        {

            double[] mean = new double[0];
            deviation = new double[0];
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            ErrorInfoEnum result = tool.bradadexRegionIntensity(this, image, ref mean, ref deviation);
            BradadexAPI.ErrorMessage(result);
            return mean;
        }

        /// <summary>
        /// 计算区域灰度值的二次矩的椭圆轴.
        /// []=BradadexEllipticAxisGray(BradadexImage image, out double[] rb, out double[] phi)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="rb">半次轴</param>
        /// <param name="phi">区域灰度值的二次矩的方位角</param>
        /// <returns>半主轴</returns>
        public double[] BradadexEllipticAxisGray(BradadexImage image, out double[] rb, out double[] phi)
        {
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            double[] ra = new double[0];
            rb = new double[0];
            phi = new double[0];
            ErrorInfoEnum result = tool.bradadexEllipticAxisGray(this, image, ref ra, ref rb, ref phi);
            BradadexAPI.ErrorMessage(result);
            return ra;
        }

        /// <summary>
        /// 计算区域中的灰度值的灰度直方图.
        /// []=BradadexGrayHisto(BradadexImage image,out double[] relativeHisto)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="relativeHisto">区域中灰度值的相对频率</param>
        /// <returns>区域中灰度值的频率 absHisto[i]等于频率0&lt;=k*(MAX_GRAY+1)+i&lt;MAX_GRAY+1</returns>
        public int[] BradadexGrayHisto(BradadexImage image, out double[] relativeHisto)
        {
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            int[] hist_abs = new int[0];
            relativeHisto = new double[0];
            ErrorInfoEnum result = tool.bradadexRegionGrayHisto(this, image, ref hist_abs, ref relativeHisto);
            BradadexAPI.ErrorMessage(result);
            return hist_abs;
        }

        /// <summary>
        /// 计算灰度值的最小值和最大值.
        /// []= BradadexMinMaxGray(BradadexImage image,double percent, out double[] min, out double[] max, out double[] range)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="percent">区域中灰度值的最小值和最大值的外部百分比的概率（0.0，0.5）,如0.1指在10%的像素有比最小值更小的灰度值，另外10%的像素有比最大值更大的灰度值；要确定灰度值最小和最大值可取0.0</param>
        /// <param name="min">区域中按概率定义的灰度值的最小值</param>
        /// <param name="max">区域中按概率定义的灰度值的最大值</param>        
        /// <param name="range">按概率定义的灰度平直区域(=max - min)</param> 
        public void BradadexMinMaxGray(BradadexImage image, double percent, out double[] min, out double[] max, out double[] range)
        {
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            min = new double[0];
            max = new double[0];
            range = new double[0];
            ErrorInfoEnum result = tool.bradadexMinMaxGray(this, image, percent, ref min, ref max, ref range);
            BradadexAPI.ErrorMessage(result);
        }

        /// <summary>
        /// 计算区域中灰度值的熵和各向异性.
        /// []= BradadexEntropyGray(BradadexImage image, out double[] anisotropy)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="anisotropy">区域中灰度值的归一化各向异性</param>
        /// <returns>区域中灰度值的熵</returns>
        public double[] BradadexEntropyGray(BradadexImage image, out double[] anisotropy)
        {
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            double[] entropie = new double[0];
            anisotropy = new double[0];
            ErrorInfoEnum result = tool.bradadexEntropyGray(this, image, ref entropie, ref anisotropy);
            BradadexAPI.ErrorMessage(result);
            return entropie;
        }

        /// <summary>
        /// 计算区域中灰度值的一次矩.
        /// []= BradadexMomentsGrayPlane(BradadexImage image, out double[] MRow, out double[] MCol, out double[] alpha, out double[] beta, out double[] mean)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="MRow">通过区域点的最小二乘法回归的线性回归因数的中心坐标</param>
        /// <param name="MCol">通过区域点的最小二乘法回归的线性回归因数的中心坐标</param>
        /// <param name="alpha">通过区域点的最小二乘法回归的线性回归因数，d 行截距（参照线性回归的概念）</param>
        /// <param name="beta"> 通过区域点的最小二乘法回归的线性回归因数，d 列的截距（参照线性回归的概念） </param>
        /// <param name="mean">线性灰度直方图的平均值 </param>
        public void BradadexMomentsGrayPlane(BradadexImage image, out double[] MRow, out double[] MCol, out double[] alpha, out double[] beta, out double[] mean)
        {
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            MRow = new double[0];
            MCol = new double[0];
            alpha = new double[0];
            beta = new double[0];
            mean = new double[0];
            ErrorInfoEnum result = tool.bradadexMomentsGrayPlane(this, image, ref MRow, ref MCol, ref alpha, ref beta, ref mean);
            BradadexAPI.ErrorMessage(result);
        }

        /// <summary>
        /// 计算区域中灰度值线性灰度直方图的平均偏差.
        /// []= BradadexPlaneDeviation(BradadexImage image)
        /// </summary>
        /// <param name="image">输入图像</param>
        public double[] BradadexPlaneDeviation(BradadexImage image)
        {
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            // The result starts as null, so an untouched engine result is returned as null rather
            // than an empty array.
            double[] mean = null;
            ErrorInfoEnum result = tool.bradadexPlaneDeviation(this, image, ref mean);
            BradadexAPI.ErrorMessage(result);
            return mean;
        }
        /// <summary>
        /// 计算区域中的灰度统计信息.
        /// []=BradadexGrayFeatures(BradadexImage image, ERegionGrayType features)
        /// </summary>
        ///  <param name="image">输入图像</param>
        ///  <param name="features">灰度特征的类型</param>
        public double[] BradadexGrayFeatures(BradadexImage image, ERegionGrayType features)
        {
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            double[] feaValue = null;
            ErrorInfoEnum result = tool.bradadexGrayFeatures(this, image, features, ref feaValue);
            BradadexAPI.ErrorMessage(result);
            return feaValue;
        }

        /// <summary>
        /// 计算区域中的灰度统计信息.
        /// []=BradadexGrayFeatures(BradadexImage image, ERegionGrayType[] features)
        /// </summary>
        ///  <param name="image">输入图像</param>
        ///  <param name="features">灰度特征的类型数组</param>
        public double[] BradadexGrayFeatures(BradadexImage image, ERegionGrayType[] features)
        {
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            if (features == null || features.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            double[] feaValue = new double[0];
            ErrorInfoEnum result = tool.bradadexGrayFeatures(this, image, features, ref feaValue);
            BradadexAPI.ErrorMessage(result);
            return feaValue;
        }

        /// <summary>
        /// 精确计算一个区域中的灰度投影.
        /// []=BradadexGrayProjections(BradadexImage image, ERegionModeProjType mode, out double[] vertProjection)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="mode">给出用于计算灰度投影的方法.V_PROJ是一个垂直灰度投影（沿行方向），H_PROJ 是一个水平灰度投影（沿列方向）</param>
        /// <param name="vertProjection">通过垂直灰度投影获得的灰度值的行平均值</param>
        /// <returns>水平灰度投影获得的灰度值的列平均值</returns>
        public double[] BradadexGrayProjections(BradadexImage image, ERegionModeProjType mode, out double[] vertProjection)
        {
            if (image == null || image.imageData == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            double[] horiProjection = new double[0];
            vertProjection = new double[0];
            ErrorInfoEnum result = tool.bradadexGrayProjections(this, image, mode, ref horiProjection, ref vertProjection);
            BradadexAPI.ErrorMessage(result);
            return horiProjection;
        }

        /// <summary>
        /// 把区域覆盖到图像上。.
        /// []=BradadexPaintRegion(BradadexImage image, int[] grayValue, ERegionFillType type)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="grayValue">填充的灰度值</param>
        /// <param name="type">填充区域中的内容或者边界</param>
        public BradadexImage BradadexPaintRegion(BradadexImage image, int[] grayValue, ERegionFillType type)
        {
            // This checks the image's meta pointer rather than imageData, unlike the
            // gray-statistics methods above.
            if (image == null || image.meta == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);

            }
            // The painted output goes into a new image object created here.
            BradadexImage Image = new BradadexImage();
            ErrorInfoEnum result = tool.bradadexPaintRegion(this, image, ref Image, grayValue, type);
            BradadexAPI.ErrorMessage(result);
            return Image;
        }


        /// <summary>
        /// 把区域边界值覆盖到图像上。.
        /// []=BradadexDrawRegionBoundary(BradadexImage image, int[] grayValue, int lineWidth)
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="grayValue">填充的灰度值</param>
        /// <param name="lineWidth">边界线宽</param>

        public BradadexImage BradadexDrawRegionBoundary(BradadexImage image, int[] grayValue, int lineWidth)
        {
            if (image == null || image.meta == IntPtr.Zero)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            BradadexImage retOut=new BradadexImage();
            var tmpregds = new BradadexRegions();
            // The regions are merged first, so the boundary is taken from one combined contour
            // rather than from each region separately.
            tmpregds = this.BradadexUnion1();
            int[] outRows, outColumns;
            tmpregds.BradadexGetRegionContour(out outRows, out outColumns);
            BradadexRegions tmpds = new BradadexRegions();
            // The contour points become a point region, and a square dilation of lineWidth by
            // lineWidth gives the line its thickness. For example, lineWidth 3 turns each contour
            // pixel into a 3x3 block.
            tmpds.BradadexGenRegionPoints(outRows, outColumns);
            // The assignment replaces tmpds with the dilated result, and only that result is
            // disposed further down.
            tmpds = tmpds.BradadexDilationRectangle1(lineWidth, lineWidth);
            // The thickened boundary is painted as a filled region, whatever fill type the caller
            // might expect.
            ErrorInfoEnum result = tool.bradadexPaintRegion(tmpds, image, ref retOut, grayValue, ERegionFillType.BRADADEX_REG_FILL);
            BradadexAPI.ErrorMessage(result);
            // Both temporaries own native buffers and are released before returning so they do not
            // wait for finalization.
            tmpregds.Dispose();
            tmpds.Dispose();
            return retOut;
        }

        /// <summary>
        /// 根据与一个参考点的距离选择区域.
        /// []=BradadexDistancePr(double[] row, double[] column, out double[] distanceMin, out double[] distanceMax)
        /// </summary>
        /// <param name="row">参考点的行坐标</param>
        /// <param name="column">参考点的列坐标</param>
        /// <param name="distanceMin">区域中心点到参考点的最小距离</param>
        /// <param name="distanceMax">区域中心点到参考点的最大距离</param> 
        public void BradadexDistancePr(double[] row, double[] column, out double[] distanceMin, out double[] distanceMax)
        {
            // The reference point arrays must be non-null and non-empty. Otherwise error -1111 is
            // reported.
            if (row == null || column == null || row.Length < 1 || column.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            distanceMin = new double[0];
            distanceMax = new double[0];
            ErrorInfoEnum reason = tool.bradadexDistancePr(this, row, column, ref distanceMin, ref distanceMax);
            BradadexAPI.ErrorMessage(reason);
        }

        #region 深拷贝Clone
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public BradadexRegions Clone()
        {
            BradadexRegions newObj = new BradadexRegions();
            // The copy starts at index 1 and covers nRegions entries, so region indices in this
            // engine are 1-based. An empty source asks for zero regions.
            ErrorInfoEnum reason = tool.bradadexCopyRegion(this, ref newObj, 1, this.nRegions);
            BradadexAPI.ErrorMessage(reason);
            return newObj;
        }
        #endregion


        /// <summary>
        /// 通过区域的特征选择另一个区域.
        /// []= BradadexSelectShapeProto(BradadexRegions pattern, ERegionShapeProto feature, double min, double max)
        /// </summary>
        /// <param name="pattern">原型区域,输入区域</param>
        /// <param name="feature">选择区域时的特征类型: SHAPE_AREA比较两个区域的面积; SHAPE_CONVEX比较两个区域的凸性; SHAPE_RECTANGULARITY比较两个区域的矩形度</param>
        /// <param name="min">特征的最小值</param>
        /// <param name="max">特征的最大值</param>
        /// <returns>从输入区域中选取后的区域</returns>
        public BradadexRegions BradadexSelectShapeProto(BradadexRegions pattern, ERegionShapeProto feature, double min, double max)
        {
            BradadexRegions dst = new BradadexRegions();
            ErrorInfoEnum reason = tool.bradadexSelectShapeProto(this, pattern, ref dst, feature, min, max);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        ///  区域补运算.
        /// []=BradadexComplement()
        /// </summary>
        public BradadexRegions BradadexComplement()
        {
            BradadexRegions dst = new BradadexRegions();
            BradadexRegions src = this;
            // A local copy of the reference is used because the tool takes the source by ref.
            ErrorInfoEnum reason = tool.bradadexComplement( ref src,ref dst);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 产生区域的对称区域.
        /// []=BradadexMirrorRegion(ERegionMirrorType mode, int widthHeight)
        /// </summary>
        /// <param name="mode">转换方式</param>
        /// <param name="widthHeight">图像的宽度或者高度</param>
        public BradadexRegions BradadexMirrorRegion(ERegionMirrorType mode, int widthHeight)
        {
            BradadexRegions dst = new BradadexRegions();
            BradadexRegions src = this;
            // The source is passed by ref through a local, so this object's reference is not
            // reassigned.
            ErrorInfoEnum reason = tool.bradadexMirrorRegion(ref src, ref dst, mode, widthHeight);
            BradadexAPI.ErrorMessage(reason);
            return dst;
        }

        /// <summary>
        /// 生成网格型区域.
        /// []=BradadexGenGridRegion(double rowSteps, double columnSteps,ERegionGridType type, int width, int height)
        /// </summary>
        /// <param name="rowSteps">在行方向上的像素点之间的距离</param>
        /// <param name="columnSteps">在列方向上的像素点之间的距离</param>
        /// <param name="type">输出的区域的类型</param>
        /// <param name="width">窗口(图像)的宽</param>
        /// <param name="height">窗口(图像)的高</param>
        public void BradadexGenGridRegion(double rowSteps, double columnSteps, ERegionGridType type, int width, int height)
        {
            // This object's own struct is passed in and the engine's result is adopted through
            // Update. The output does not go through updateRegion.
            BradadexRegionStruct outRegion = this.GetRegionStruct();
            int errorCode = RegionApi.bradadexGenGridRegion(ref outRegion, (float)rowSteps, (float)columnSteps, (int)type, width, height);
            BradadexAPI.ErrorMessage(errorCode);
            this.Update(outRegion);
        }


        /// <summary>
        /// 测试两区域是否相等.
        /// []= BradadexTestEqualRegion(BradadexRegions testRegion)
        /// </summary>
        /// <param name="testRegion">待测试的区域数组结构体</param>
        /// <returns>两个区域相等结果</returns>
        public int BradadexTestEqualRegion(BradadexRegions testRegion)
        {
            int diff = -1;
            BradadexRegionStruct rec1 = this.GetRegionStruct();
            BradadexRegionStruct rec2 = testRegion.GetRegionStruct();
            IntPtr countSvrIntPtr = IntPtr.Zero;
            int count = -1;
            int errorCode = RegionApi.bradadexTestEqualRegion(ref rec1, ref rec2, ref countSvrIntPtr, ref count);
            // The equality result is read only when the engine returns exactly one value. Any
            // other count leaves diff at -1 and reports error -1107.
            if (1 == count)
            {
                diff = MarshalTool.MarshalPtrToStruct<int>(countSvrIntPtr);
            }
            else
            {
                BradadexAPI.ErrorMessage(-1107);
            }

            BradadexAPI.ErrorMessage(errorCode);
            // The result tuple allocated by the engine is released here whether or not it was
            // read.
            RegionApi.bradadexClearRegionTuple(countSvrIntPtr);
            return diff;
        }

        /// <summary>
        /// 测试两区域是否相等.
        /// []= bradadexTestEqualRegion(BradadexRegions testRegion)
        /// </summary>
        /// <param name="testRegion">待测试的区域数组结构体</param>
        /// <returns>两个区域相等结果</returns>
        public int bradadexTestEqualRegion(BradadexRegions testRegion)
        {
            int diff = -1;
            BradadexRegionStruct rec1 = this.GetRegionStruct();
            BradadexRegionStruct rec2 = testRegion.GetRegionStruct();
            IntPtr recPtrSvr1 = IntPtr.Zero;
            int count = -1;
            int errorCode = RegionApi.bradadexTestEqualRegion(ref rec1, ref rec2, ref recPtrSvr1, ref count);
            if (1 == count)
            {
                diff = MarshalTool.MarshalPtrToStruct<int>(recPtrSvr1);
            }
            else
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            BradadexAPI.ErrorMessage(errorCode);
            RegionApi.bradadexClearRegionTuple(recPtrSvr1);
            return diff;
        }
        /// <summary>
        /// 【拓展】根据区域生成XLD.
        /// []= BradadexGenContourRegionXld(EContoursModelType mode)
        /// </summary>
        /// <param name="mode">轮廓生成方式</param>
        /// <returns>区域的XLD轮廓</returns>
        public BradadexContour.Params.BradadexContours BradadexGenContourRegionXld(BradadexContour.Params.EContoursModelType mode)
        {
            // The contour object is built from this region at the time of the call.
            BradadexContour.Params.BradadexContours contours = new BradadexContour.Params.BradadexContours(this, mode);
            return contours;
        }

    }
}

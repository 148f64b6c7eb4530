/*
 * Wraps one native metrology model handle and moves measurement data between managed double arrays
 * and the native API's float and int buffers. The usual call order is construct (or
 * BradadexCreateMetrologyModel), set the image size, add line or circle objects, optionally adjust
 * their parameters, apply the model to an image, then read edge points, result contours or numeric
 * results by object index. Each wrapper narrows its inputs to float or int, hands the native call
 * pointers or pinned array elements, converts returned floats back to double, and passes the
 * status code to BradadexAPI.ErrorMessage. All methods share metrologyHandle, and the isDisPose
 * flag keeps the handle from being released twice.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.BradadexContour.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.MeasureTool.BradadexMetrology
{
    /// <summary>
    /// 测量模型
    /// </summary>
    public class BradadexMetrologyModel : IDisposable
    {
        /// <summary>
        /// 测量模型析构
        /// </summary>
        ~BradadexMetrologyModel()
        {
            // The finalizer releases the handle only if Dispose or BradadexClearMetrologyModel has
            // not already done so; both of those leave the flag true and the handle zero, so this
            // branch is skipped after them.
            if (isDisPose == false)
            {
                if (metrologyHandle != IntPtr.Zero)
                {
                    int errorCode = MetrologyApi.bradadexClearMetrologyModel(ref metrologyHandle);
                    BradadexAPI.ErrorMessage(errorCode);
                    metrologyHandle = IntPtr.Zero;
                    isDisPose = true;
                }
            }
        }

        /// <summary>
        /// 模型handle
        /// </summary>
        public IntPtr metrologyHandle = IntPtr.Zero;

        /// <summary>
        /// Becomes true only when a non-zero handle is actually released, and is reset to false
        /// whenever a new handle is created. It guards the three release paths (finalizer, Dispose
        /// and BradadexClearMetrologyModel) against releasing the same handle twice.
        /// </summary>
        bool isDisPose = false;

        /// <summary>
        /// 测量模型构造函数
        /// </summary>
        public BradadexMetrologyModel( )
        {
            Dispose();
            int errorCode;
            // The native call writes the new model handle through the ref argument; every later
            // wrapper passes this handle back to the library.
            errorCode = MetrologyApi.bradadexCreateMetrologyModel(ref metrologyHandle);

            BradadexAPI.ErrorMessage(errorCode);
            // Arms release for the new handle, so Dispose or the finalizer will free it later.
            isDisPose = false;
        }

        /// <summary>
        /// 资源释放
        /// </summary>
        public void Dispose()
        {
            // Nothing is released when the flag is already true or the handle is zero. With a zero
            // handle the flag stays false, so a handle created later is still released.
            if (isDisPose == false)
            {
                if (metrologyHandle != IntPtr.Zero)
                {
                    int errorCode = MetrologyApi.bradadexClearMetrologyModel(ref metrologyHandle);
                    BradadexAPI.ErrorMessage(errorCode);
                    // Zeroing the field makes every later release path see IntPtr.Zero and skip
                    // the native clear.
                    metrologyHandle = IntPtr.Zero;
                    isDisPose = true;
                }
            }
        }

        /// <summary>
        /// 创建测量模型
        /// </summary>
        public void BradadexCreateMetrologyModel()
        {
            int nResult;
            // Calling this again replaces the model: the old handle is cleared first, so it is not
            // left allocated when the ref argument below is overwritten.
            if (metrologyHandle != IntPtr.Zero)
            {
                nResult = MetrologyApi.bradadexClearMetrologyModel(ref metrologyHandle);
                BradadexAPI.ErrorMessage(nResult);
                metrologyHandle = IntPtr.Zero;
            }
            int errorCode;
            errorCode = MetrologyApi.bradadexCreateMetrologyModel(ref metrologyHandle);

            BradadexAPI.ErrorMessage(errorCode);
            // Re-arms release even after an earlier BradadexClearMetrologyModel or Dispose, so the new
            // handle is freed later.
            isDisPose = false;
        }

        /// <summary>
        /// 设置模型对应测量图像的大小，必须和测量使用的图像大小保持一致
        /// </summary>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        public void BradadexSetMetrologyModelImageSize(int width, int height)
        {
            int errorCode;
            // The size must match the image later passed to BradadexApplyMetrologyModel.
            errorCode = MetrologyApi.bradadexSetMetrologyModelImageSize(metrologyHandle, width, height);

            BradadexAPI.ErrorMessage(errorCode);
        }

       /// <summary>
       /// 添加线段测量对象
       /// </summary>
       /// <param name="rowBegin">测量线段起始点行数组，范围[0, Image Height）</param>
       /// <param name="columnBegin">测量线段起始点列数组，范围[0, Image Width）</param>
       /// <param name="rowEnd">测量线段终止点行数组，范围[0, Image Height）</param>
       /// <param name="columnEnd">测量线段终止点列数组，范围[0, Image Width）</param>
       /// <param name="measureLength1">找边界点时，边界点两侧主要极性方向搜索范围（精确到像素）</param>
       /// <param name="measureLength2">找边界点时，边界点两侧次要极性方向搜索范围（精确到像素）</param>
       /// <param name="measureSigma">找边界点时，用于求导的高斯核参数（精度0.1像素）</param>
       /// <param name="measureThreshold">找边界点时，边界点附近明暗程度差异的阈值</param> 
       /// <param name="genParamName">规定模型算法参数名称数组</param>
       /// <param name="genParamValue">规定模型算法参数值数组</param>
       /// <returns>Metrology handle的索引</returns> 
       public int[] BradadexAddMetrologyObjectLineMeasure(double[] rowBegin, double[] columnBegin, double[] rowEnd, double[] columnEnd, double measureLength1, double measureLength2, double measureSigma
            , double measureThreshold, EBradadexMetrologyConfigParam[] genParamName, double[] genParamValue)
        {
            // The loop runs to rowBegin.Length, so columnBegin, rowEnd and columnEnd must be at
            // least that long or an IndexOutOfRangeException is thrown. Each line object is one
            // row/column start and end quadruple.
            int[] index = new int[rowBegin.Length];
            float[] sBeginRow = new float[rowBegin.Length];
            float[] sBeginCol = new float[columnBegin.Length];
            float[] sEndRow = new float[rowEnd.Length];
            float[] sEndCol = new float[columnEnd.Length];
            for (int i = 0; i < rowBegin.Length; i++)
            {
                // Coordinates are narrowed from double to float for the native API, which costs
                // precision; for example, 100.123456789 becomes about 100.12346.
                sBeginRow[i] = (float)rowBegin[i];
                sBeginCol[i] = (float)columnBegin[i];
                sEndRow[i] = (float)rowEnd[i];
                sEndCol[i] = (float)columnEnd[i];
            }
            // All four arrays are marshalled with rowBegin.Length elements. The pointers are
            // released with Marshal.FreeHGlobal once the native call returns.
            IntPtr pRow = MarshalTool.MarshalStructArrayToPtr(sBeginRow, rowBegin.Length);
            IntPtr pCol = MarshalTool.MarshalStructArrayToPtr(sBeginCol, rowBegin.Length);
            IntPtr pErow = MarshalTool.MarshalStructArrayToPtr(sEndRow, rowBegin.Length);
            IntPtr pEcol = MarshalTool.MarshalStructArrayToPtr(sEndCol, rowBegin.Length);
            float smeasureLength1 = (float)measureLength1;           // 找边界点时，边界点两侧主要极性方向搜索范围（精确到像素）
            float smeasureLength2 = (float)measureLength2;        // 找边界点时，边界点两侧次要极性方向搜索范围（精确到像素）
            // The cast truncates toward zero: a measureSigma of 2.9 is sent as FilterHalfSize 2,
            // and 0.5 is sent as 0.
            int filterHalfSize = (int)measureSigma;// 找边界点时，用于求导的高斯核参数（精度0.1像素）
            float smeasureThreshold = (float)measureThreshold;    // 找边界点时，边界点附近明暗程度差异的阈值
            // 规定模型算法参数名称数组
            int[] GenParamName = new int[genParamName.Length];
            // 规定模型算法参数值数组
            float[] GenParamValue = new float[genParamValue.Length];
            // Enum members are sent as their int codes, paired by position with genParamValue.
            // genParamValue must have at least as many entries as genParamName. With no names,
            // ParamNum is 0.
            for (int i = 0; i < genParamName.Length; i++)
            {
                GenParamName[i] = (int)genParamName[i];
                GenParamValue[i] = (float)genParamValue[i];
            }
           
            IntPtr pGenParamName = MarshalTool.MarshalStructArrayToPtr(GenParamName, GenParamName.Length);
            IntPtr pGenParamValue = MarshalTool.MarshalStructArrayToPtr(GenParamValue, GenParamValue.Length);
            // A fixed-size output buffer for the object indices. Only the first rowBegin.Length
            // entries are read back below.
            int[] pTemp = new int[40800];
            IntPtr pIndex = MarshalTool.MarshalStructArrayToPtr(pTemp, 40800);

            // The index pointer is passed by ref, so the indices are read from whatever pointer
            // value the native call leaves in pIndex.
            int nResult = MetrologyApi.bradadexAddMetrologyObjectLineMeasure(metrologyHandle, pRow, pCol, pErow, pEcol, rowBegin.Length, smeasureLength1
                , smeasureLength2, filterHalfSize, smeasureThreshold, pGenParamName, pGenParamValue, GenParamName.Length, ref pIndex);
           

            Marshal.FreeHGlobal(pRow);
            Marshal.FreeHGlobal(pCol);
            Marshal.FreeHGlobal(pErow);
            Marshal.FreeHGlobal(pEcol);
            // The indices must be read before pIndex is freed two lines below, because the read
            // goes through that pointer.
            int[] outIndex = MarshalTool.MarshalPtrToStructArray1<int>(pIndex, rowBegin.Length);
            Marshal.FreeHGlobal(pGenParamName);
            Marshal.FreeHGlobal(pGenParamValue);
            Marshal.FreeHGlobal(pIndex);
            // The status is reported only after every unmanaged buffer has been freed, so that
            // memory is released before the error is handled.
            BradadexAPI.ErrorMessage(nResult);
            return outIndex;
        }

        /// <summary>
        /// 添加圆测量对象
        /// </summary>
        /// <param name="row">圆心行数组，单位像素，0≤row＜Image Height </param>
        /// <param name="column">圆心列数组，单位像素，0≤column＜Image Height </param>
        /// <param name="radius">圆半径数组，单位像素</param>
        /// <param name="measureLength1">找边界点时，边界点内外侧主要极性方向搜索范围（精确到像素）</param>
        /// <param name="measureLength2">找边界点时，边界点内外侧次要极性方向搜索范围（精确到像素）</param>
        /// <param name="measureSigma">找边界点时，用于求导的高斯核参数（精度0.1像素）</param>
        /// <param name="MeasureThreshold">规定模型算法参数值</param>
        /// <param name="genParamName">规定模型算法参数名称</param>
        /// <param name="genParamValue">规定模型算法参数值</param>
        /// <returns>Metrology handle的索引</returns> 
        public int[] BradadexAddMetrologyObjectCircleMeasure(double[] row, double[] column, double[] radius
            , double measureLength1, double measureLength2, double measureSigma, double MeasureThreshold, EBradadexMetrologyConfigParam[] genParamName
            , double[] genParamValue)
        {
            // The loop runs to row.Length, so column and radius must be at least that long. The
            // object count passed to the native call is radius.Length.
            int[] index = new int[row.Length];
            float[] sRow = new float[row.Length];
            float[] sCol = new float[column.Length];
            float[] sRadius = new float[radius.Length];
            for (int i = 0; i < row.Length; i++)
            {
                sRow[i] = (float)row[i];
                sCol[i] = (float)column[i];
                sRadius[i] = (float)radius[i];
            }
            IntPtr pRow = MarshalTool.MarshalStructArrayToPtr(sRow, row.Length);
            IntPtr pCol = MarshalTool.MarshalStructArrayToPtr(sCol, sCol.Length);
            IntPtr pRadius = MarshalTool.MarshalStructArrayToPtr(sRadius, sRadius.Length);

            float smeasureLength1 = (float)measureLength1;
            float smeasureLength2 = (float)measureLength2;
            // As for lines, the sigma is truncated to an integer half-size; for example, 1.5
            // becomes 1.
            int filterHalfSize = (int)measureSigma;
            float smeasureThreshold = (float)MeasureThreshold;
            int[] GenParamName = new int[genParamName.Length];
            float[] GenParamValue = new float[genParamValue.Length];
            for (int i = 0; i < genParamName.Length; i++)
            {
                GenParamName[i] = (int)genParamName[i];
                GenParamValue[i] = (float)genParamValue[i];
            }
            // A fixed output buffer for indices; one int per circle (row.Length entries) is read
            // back after the call.
            int[] pTemp = new int[40800];
            IntPtr pGenParamName = MarshalTool.MarshalStructArrayToPtr(GenParamName, GenParamName.Length);
            IntPtr pGenParamValue = MarshalTool.MarshalStructArrayToPtr(GenParamValue, GenParamValue.Length);
            IntPtr pIndex = MarshalTool.MarshalStructArrayToPtr(pTemp, pTemp.Length);
            int nResult = MetrologyApi.bradadexAddMetrologyObjectCircleMeasure(metrologyHandle, pRow, pCol, pRadius, sRadius.Length, smeasureLength1
              , smeasureLength2, filterHalfSize, smeasureThreshold, pGenParamName, pGenParamValue, genParamName.Length, ref pIndex);

            // The read goes through pIndex, so it has to run before pIndex is freed below.
            index = MarshalTool.MarshalPtrToStructArray1<int>(pIndex, row.Length);

            Marshal.FreeHGlobal(pRow);
            Marshal.FreeHGlobal(pCol);
            Marshal.FreeHGlobal(pRadius);
            Marshal.FreeHGlobal(pGenParamName);
            Marshal.FreeHGlobal(pGenParamValue);
            // Freeing happens before ErrorMessage, so the unmanaged buffers are released before
            // the status is handled.
            Marshal.FreeHGlobal(pIndex);
            BradadexAPI.ErrorMessage(nResult);
            return index;
        }

        /// <summary>
        /// 设置测量模型参数
        /// </summary>
        /// <param name="index">测量对象的index，与测量对象一一对应，CALLING_UP：入参</param>
        /// <param name="genParamName">需要修改的测量对象参数名称</param>
        /// <param name="genParamValue">需要修改的测量对象参数值</param>
        public void BradadexSetMetrologyObjectParam(int[] index, EBradadexMetrologyConfigParam[] genParamName, double[] genParamValue)
        {
            // Values are sized by the name count, so genParamValue must be at least as long as
            // genParamName.
            int[] GenParamName = new int[genParamName.Length];
            float[] GenParamValue = new float[genParamName.Length];
            for (int i = 0; i < genParamName.Length; i++)
            {
                GenParamName[i] = (int)genParamName[i];
                GenParamValue[i] = (float)genParamValue[i];
            }

            // Passing ref to element 0 pins the managed array and gives the native code the
            // address of its first element. Because of this, index and genParamName must both be
            // non-empty, or index[0] and GenParamName[0] throw IndexOutOfRangeException before the
            // call is made.
            int nResult = MetrologyApi.bradadexSetMetrologyObjectParam(metrologyHandle, ref index[0], index.Length, ref GenParamName[0], GenParamName.Length,
                ref GenParamValue[0]);
            BradadexAPI.ErrorMessage(nResult);
        }

        /// <summary>
        /// 获取测量对象参数
        /// </summary>
        /// <param name="index">测量对象的index，与测量对象一一对应，CALLING_UP：入参</param>
        /// <param name="genParamName">测量对象参数名称，注意transition为int类型，其余为float类型</param>
        public double[] BradadexGetMetrologyObjectParam(int[] index, EBradadexMetrologyConfigParam[] genParamName)
        {
            // A preallocated float buffer for the returned values. Its pointer is passed by ref so
            // the native call can fill it.
            float[] temp = new float[40800];
            IntPtr pTemp = MarshalTool.MarshalStructArrayToPtr(temp, 40800);
            int[] GenParamName = new int[genParamName.Length];
            // Starts at -1, so if the native call does not set a count, no values are read and the
            // result stays empty.
            int outParamNum = -1;
            float[] fParameter = new float[0];
            double[] dParameter = new double[0];
            for (int i = 0; i < genParamName.Length; i++)
            {
                GenParamName[i] = (int)genParamName[i];
            }

            int nResult = MetrologyApi.bradadexGetMetrologyObjectParam(metrologyHandle, ref index[0], index.Length, ref GenParamName[0], GenParamName.Length,
                ref pTemp, ref outParamNum);
            // Values are read only when the call succeeds and reports a positive count. In every
            // other case the caller gets an empty array, not null.
            if (nResult == (int)ErrorInfoEnum.BRADADEX_SYS_OK && outParamNum > 0)
            {
                fParameter = MarshalTool.MarshalPtrToStructArray1<float>(pTemp, outParamNum);
                dParameter = new double[outParamNum];
                for (int i = 0; i < outParamNum; i++)
                {
                    // Each float is widened to double. The native API returns transition as an
                    // int-typed value, but it is still read here through a float array.
                    dParameter[i] = fParameter[i];
                }
            }
            // Freed on every path, whether or not values were read.
            Marshal.FreeHGlobal(pTemp);
            BradadexAPI.ErrorMessage(nResult);
            return dParameter;
        }

        /// <summary>
        /// 应用测量模型
        /// </summary>
        /// <param name="Image">输入图像</param>
        public void BradadexApplyMetrologyModel(BradadexImage Image)
        {
            // The image should have the size set with BradadexSetMetrologyModelImageSize.
            var image = Image.GetImageStruct();
            // The image struct is passed by ref so the native call can read it. Its dimensions
            // should match the size set for the model.
            int nResult = MetrologyApi.bradadexApplyMetrologyModel(ref image, metrologyHandle);
            BradadexAPI.ErrorMessage(nResult);
        }

        /// <summary>
        /// 获取测量对象的标记边缘点
        /// </summary>
        /// <param name="index">测量对象的 index</param>
        /// <param name="transition">边缘的明暗特征</param>
        /// <param name="row">标记边缘点的行坐标</param>
        /// <param name="column">标记边缘点的列坐标</param>
        /// <returns>测量对象轮廓</returns>
        public BradadexContours BradadexGetMetrologyObjectMeasures(int[] index, EBradadexMetrologyPolar transition
            , out double[] row, out double[] column)
        {
            // A new contour's struct is passed by ref for the native call to fill, then copied
            // back with Update. Update runs even when the call fails.
            BradadexContours contour = new BradadexContours();
            var contourStruct = contour.GetBradadexContourStruct();
            IntPtr pRow = IntPtr.Zero;
            IntPtr pCol = IntPtr.Zero;
            int length = -1;
            // Both outputs default to empty arrays, so a failed call or a zero length gives the
            // caller empty arrays, not null.
            row = new double[0];
            column = new double[0];
            // index must be non-empty because index[0] is passed by ref. The row and column
            // pointers and the point count are all set by the native call.
            int nResult = MetrologyApi.bradadexGetMetrologyObjectMeasures(ref contourStruct, metrologyHandle, ref index[0], index.Length,
                (int)transition, ref pRow, ref pCol, ref length);
            BradadexAPI.ErrorMessage(nResult);
            if (nResult == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                if (length > 0)
                {
                    // Reads length floats through each returned pointer, then widens them to
                    // double. For example, a length of 3 yields three row/column pairs.
                    float[] fRow = MarshalTool.MarshalPtrToStructArray1<float>(pRow, length);
                    float[] fCol = MarshalTool.MarshalPtrToStructArray1<float>(pCol, length);
                    row = new double[length];
                    column = new double[length];
                    for (int i = 0; i < length; i++)
                    {
                        row[i] = fRow[i];
                        column[i] = fCol[i];
                    }
                }   
            }
            
            // Copies the native-filled struct back into the managed contour object returned to the
            // caller.
            contour.Update(contourStruct);
            return contour;
        }

        /// <summary>
        /// 获取测量模型结果对象轮廓
        /// </summary>
        /// <param name="index">测量对象的 index</param>
        /// <param name="instance">结果对象索引</param>
        /// <param name="resolution">图像分辨率，1表示一个像素1mm</param>
        /// <returns>结果对象轮廓</returns>
        public BradadexContours BradadexGetMetrologyObjectResultContour(int[] index, int instance, double resolution)
        {
            // Same pattern as BradadexGetMetrologyObjectMeasures: a fresh contour's struct is
            // filled by the native call and copied back with Update.
            BradadexContours contour = new BradadexContours();
            var contourStruct = contour.GetBradadexContourStruct();
            // The resolution is narrowed to float, and index must be non-empty because index[0] is
            // passed by ref.
            int nResult = MetrologyApi.bradadexGetMetrologyObjectResultContour(ref contourStruct, metrologyHandle, ref index[0], index.Length,
                 (float)resolution);
            BradadexAPI.ErrorMessage(nResult);
            contour.Update(contourStruct);
            return contour;
        }


        /// <summary>
        /// 获取测量模型结果对象结果
        /// </summary>
        /// <param name="index">测量对象的index</param>
        /// <param name="instance">结果对象索引</param>
        /// <param name="genParamName">结果对象的数据名称，形如：result_row</param>
        /// <param name="genParamValue">结果对象的数据名称对应的值，形如：result_row对应的0.3664</param>
        public double[] BradadexGetMetrologyObjectResult(int[] index, int instance, EBradadexMetrologyGenParamName[] genParamName
            , EBradadexMetrologyGenParamValue[] genParamValue)
        {
            // Both enum arrays are sent as int codes, each with its own count, so genParamName and
            // genParamValue may differ in length.
            int[] nGenParamName = new int[genParamName.Length];
            int[] nGenParamValue = new int[genParamValue.Length];
            // A preallocated float output buffer. Its pointer is passed by ref and read only for
            // the count the native call reports.
            float[] temp = new float[40800];
            IntPtr pTemp = MarshalTool.MarshalStructArrayToPtr(temp, 40800);
            int outParamNum = -1;
            double[] dParameter = new double[0];
            for (int i = 0; i < genParamName.Length; i++)
            {
                nGenParamName[i] = (int)genParamName[i];

            }
            for (int i = 0; i < genParamValue.Length; i++)
            {
                nGenParamValue[i] = (int)genParamValue[i];
            }
            // genParamName and genParamValue must both be non-empty, as must index, because each
            // one's element 0 is passed by ref.
            int nResult = MetrologyApi.bradadexGetMetrologyObjectResult(metrologyHandle, ref index[0], index.Length, ref nGenParamName[0]
                , genParamName.Length, ref nGenParamValue[0], nGenParamValue.Length, ref pTemp, ref outParamNum);
            // As in BradadexGetMetrologyObjectParam, values are converted only on success with a
            // positive count; otherwise an empty array is returned.
            if (nResult == (int)ErrorInfoEnum.BRADADEX_SYS_OK && outParamNum > 0)
            {
                dParameter = new double[outParamNum];
                float[] fParameter = MarshalTool.MarshalPtrToStructArray1<float>(pTemp, outParamNum);
                for (int i = 0; i < outParamNum; i++)
                {
                    dParameter[i] = fParameter[i];
                }
            }
            BradadexAPI.ErrorMessage(nResult);
            // The buffer is freed after ErrorMessage here, which is the reverse of the order used
            // in the other getters.
            Marshal.FreeHGlobal(pTemp);
            return dParameter;
        }

        /// <summary>
        /// 清空测量模型
        /// </summary>
        public void BradadexClearMetrologyModel()
        {
            // This performs the same release as Dispose. Afterwards the object can be reused only
            // through BradadexCreateMetrologyModel.
            if (isDisPose == false)
            {
                // With a zero handle nothing happens and the flag stays false.
                if (metrologyHandle != IntPtr.Zero)
                {
                    int errorCode = MetrologyApi.bradadexClearMetrologyModel(ref metrologyHandle);
                    BradadexAPI.ErrorMessage(errorCode);
                    metrologyHandle = IntPtr.Zero;
                    // Setting the flag makes Dispose and the finalizer skip release until
                    // BradadexCreateMetrologyModel creates a new handle.
                    isDisPose = true;
                }
            }
        }
    }
}

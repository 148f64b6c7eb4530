/*
 * Wraps a native XLD contour library in managed methods that return ErrorInfoEnum. Most public
 * methods take a struct snapshot of each wrapper argument, pass it by ref to the matching
 * BradadexContourApi function, write changed output structs back with Update and cast the native
 * int status. Measurement methods receive one native buffer per result plus a contour count. They
 * copy the buffers into managed arrays through MarshalTool and hand each pointer to
 * bradadexClearContourXldTuple. Coordinate arrays built on the managed side go to unmanaged memory
 * and are freed with Marshal.FreeHGlobal after the call.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using BelreTra.Common;
using BelreTra.Region.Params;

namespace BelreTra.BradadexContour
{
    /// <summary>
    /// The class declares no fields, so calls on one instance share no state and the class itself
    /// imposes no call order. Every result reaches the caller through ref parameters, Update on the
    /// passed wrappers and the returned ErrorInfoEnum.
    /// </summary>
    public class BradadexContourTool : IDisposable
    {
        /// <summary>
        /// 兼容旧版本，无实际作用，已弃用
        /// </summary>
        public BradadexContourTool()
        {
            
        }
        /// <summary>
        /// 兼容旧版本，无实际作用，已弃用
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public BradadexContourTool(int width, int height)
        {

        }

        /// <summary>
        /// 兼容旧版本，无实际作用，已弃用
        /// </summary>
        /// <param name="imgWidth"></param>
        /// <param name="imgHeight"></param>
        [Obsolete("兼容旧版本，无实际作用，已弃用")]
        public IntPtr bradadexCreateContourXldHandle(int imgWidth, int imgHeight)
        {
            // Unlike the other obsolete members, this one still calls into the native library. It
            // returns the raw pointer unchanged, without wrapping it in any managed object.
            IntPtr ptrObj = BradadexContourApi.bradadexCreateContourXldHandle(imgWidth, imgHeight);
            return ptrObj;
        }

        /// <summary>
        /// The finalizer has an empty body, like Dispose, so nothing in this class releases native
        /// contour, region or image memory.
        /// </summary>
        ~BradadexContourTool()
        {
            
        }

        /// <summary>
        /// 兼容旧版本，无实际作用，已弃用
        /// </summary>
        /// <returns></returns>
        [Obsolete("兼容旧版本，无实际作用，已弃用")]
        public ErrorInfoEnum bradadexResetContourXldHandle()
        {
            // Returns BRADADEX_SYS_OK without calling the native library, so any caller that still
            // checks this result always sees success.
            return (ErrorInfoEnum)ErrorInfoEnum.BRADADEX_SYS_OK;
        }

        /// <summary>
        /// 创建一个空的XLD轮廓
        /// </summary>
        /// <param name="bradadexContours">空XLD轮廓</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexCreateEmptyContourXld(
            ref Params.BradadexContours bradadexContours)
        {
            // The native call gets a fresh default struct, not one read from the caller's object,
            // so the empty contour never mixes with whatever bradadexContours held before.
            Params.BradadexContourStruct stBradadexContours = new Params.BradadexContourStruct();
            int iRet = BradadexContourApi.bradadexCreateEmptyContourXld(
                ref stBradadexContours);
            // Dispose runs on the caller's object before Update loads the new struct into it.
            // Without this, the object's previous contents would not be released before they are
            // replaced.
            bradadexContours.Dispose();
            bradadexContours.Update(stBradadexContours);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 释放XLD轮廓
        /// </summary>
        /// <param name="contourObj"></param>
        /// <returns></returns>
        internal ErrorInfoEnum bradadexClearContourXld(
           BelreTra.BradadexContour.Params.BradadexContours contourObj)
        {
            // Internal release path. It reads the struct from the wrapper and hands it to the
            // native clear function by ref.
            BelreTra.BradadexContour.Params.BradadexContourStruct stcontourObj =
                contourObj.GetBradadexContourStruct();
            // After the call the struct is not passed back through Update, so contourObj keeps the
            // struct values it had before the release.
            int iRet = BradadexContourApi.bradadexClearContourXld(ref stcontourObj);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 基于机器视觉区域创建XLD轮廓
        /// </summary>
        /// <param name="regSrc">输入机器视觉区域</param>
        /// <param name="contours">XLD轮廓</param>
        /// <param name="model">生成XLD轮廓方法</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexGenContourRegionXld(
            BelreTra.Region.Params.BradadexRegions regSrc,
            ref Params.BradadexContours contours,
            Params.EContoursModelType model)
        {
            // Only a snapshot of the region is passed. The region wrapper is never updated, so
            // regSrc is read-only from the caller's point of view.
            Region.Params.BradadexRegionStruct stmvpRegions = regSrc.GetRegionStruct();
            Params.BradadexContourStruct stBradadexContours = contours.GetBradadexContourStruct();
            // The enum is sent as its underlying int, so the EContoursModelType values must match
            // the numbering the native function expects.
            int iRet = BradadexContourApi.bradadexGenContourRegionXld(ref stmvpRegions,
                ref stBradadexContours,
                (int)model);
            // Update runs whatever iRet is, so contours reflects the native struct even when the
            // call reports an error.
            contours.Update(stBradadexContours);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 合并两个XLD轮廓
        /// </summary>
        /// <param name="contourSrc1">输入XLD轮廓，原始对象1</param>
        /// <param name="contourSrc2">输入XLD轮廓，原始对象2</param>
        /// <param name="contourConcat">输出XLD轮廓，结果对象</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexConcatContourXld(
            Params.BradadexContours contourSrc1,
            Params.BradadexContours contourSrc2,
            ref Params.BradadexContours contourConcat)
        {
            // Both sources are passed by ref but never written back. Only contourConcat receives
            // the post-call struct.
            Params.BradadexContourStruct stContourSrc1 = contourSrc1.GetBradadexContourStruct();
            Params.BradadexContourStruct stContourSrc2 = contourSrc2.GetBradadexContourStruct();
            // The destination's current struct is read first and handed in, so the native side
            // receives the existing destination object rather than an empty one.
            Params.BradadexContourStruct stContourConcat = contourConcat.GetBradadexContourStruct();
            int iRet = BradadexContourApi.bradadexConcatContourXld(ref stContourSrc1, ref stContourSrc2, ref stContourConcat);
            contourConcat.Update(stContourConcat);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 得到XLD轮廓的点坐标
        /// </summary>
        /// <param name="bradadexContours">XLD轮廓</param>
        /// <param name="rows">点的行坐标数组</param>
        /// <param name="cols">点的列坐标数组</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexGetContourXld(
            Params.BradadexContours bradadexContours,
            ref float[] rows,
            ref float[] cols)
        {
            // new IntPtr() equals IntPtr.Zero, so both pointers start as null and only hold
            // buffers if the native call fills them.
            IntPtr rowPtr = new IntPtr();
            IntPtr colPtr = new IntPtr();
            int pointCount = 0;
            // The out arrays are reset to empty before the call, so a failed query leaves them
            // empty instead of keeping the caller's earlier arrays.
            rows = new float[0];
            cols = new float[0];
            Params.BradadexContourStruct stBradadexContours =
                bradadexContours.GetBradadexContourStruct();
            // On return, rowPtr and colPtr point at native float buffers and pointCount holds how
            // many points they contain.
            int iRet = BradadexContourApi.bradadexGetContourXld(
                ref stBradadexContours,
                ref rowPtr,
                ref colPtr,
                ref pointCount);
            // Any non-zero status skips copying and releasing and is returned as-is, with rows and
            // cols still empty.
            if (iRet == 0)
            {
                rows = new float[pointCount];
                cols = new float[pointCount];
                // With pointCount == 0 nothing is copied, but both pointers are still handed to
                // bradadexClearContourXldTuple below.
                if (pointCount != 0)
                {
                    // Each array is copied before its buffer is cleared, because the managed
                    // arrays are the only copies kept once the pointers go back. For example,
                    // pointCount 5 yields five floats per array, 20 bytes read from each buffer.
                    rows = MarshalTool.MarshalPtrToStructArray<float>(rowPtr, pointCount).ToArray();
                    cols = MarshalTool.MarshalPtrToStructArray<float>(colPtr, pointCount).ToArray();
                }
                // After these two lines iRet holds the release status of colPtr, so a successful
                // read with a failed second release reports an error.
                iRet = BelreTra.BradadexContour.BradadexContourApi.bradadexClearContourXldTuple(rowPtr);
                iRet = BelreTra.BradadexContour.BradadexContourApi.bradadexClearContourXldTuple(colPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 选择XLD轮廓
        /// </summary>
        /// <param name="contourSrc">输入XLD轮廓</param>
        /// <param name="contourDst">输出XLD轮廓</param>
        /// <param name="index">输入轮廓索引数组</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSelectContourXld(
            Params.BradadexContours contourSrc,
            ref Params.BradadexContours contourDst,
            int[] index)
        {
            // Both snapshots are taken before validation, but nothing is sent to the native side
            // when the index check fails.
            Params.BradadexContourStruct stContourSrc = contourSrc.GetBradadexContourStruct();
            Params.BradadexContourStruct stContourDst = contourDst.GetBradadexContourStruct();

            int iRet = -1;
            // Rejects an empty array and any array containing 0. For example, {1, 3} reaches the
            // native call, while {0, 2} or {} returns BRADADEX_ERR_INPUT_CONTROL_VALUE and leaves
            // contourDst untouched.
            if (index.Length != 0 && !index.Contains(0))
            {
                // ref index[0] passes the address of the first element of the pinned array, and
                // index.Length tells the native side how many ints follow.
                iRet = BradadexContourApi.bradadexSelectContourXld(ref stContourSrc, ref stContourDst, ref  index[0], index.Length);
                contourDst.Update(stContourDst);
                return (ErrorInfoEnum)iRet;
            }
            // Reached only when the index check rejects the input.
            return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
        }

        /// <summary>
        /// 得到XLD轮廓的面积和中心坐标
        /// </summary>
        /// <param name="contourSrc">输入XLD轮廓对象</param>
        /// <param name="area">XLD轮廓的面积数组</param>
        /// <param name="row">圆形区域的行坐标数组</param>
        ///  <param name="column">圆形区域的列坐标数组</param>
        ///    <param name="pointOrder">XLD轮廓方向数组</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexAreaCenterContourXld(
            Params.BradadexContours contourSrc,
            ref float[] area,
            ref float[] row,
            ref float[] column,
            ref int[] pointOrder)
        {
            // Four pointers, one per result array, all starting at IntPtr.Zero.
            IntPtr areaIntPtr = new IntPtr();
            IntPtr rowIntPtr = new IntPtr();
            IntPtr colIntPtr = new IntPtr();
            IntPtr pointIntPtr = new IntPtr();
            int contourCount = 0;
            // Empty defaults so that a failing native call hands back zero-length arrays, never
            // null ones or stale arrays from the caller.
            area = new float[0];
            row = new float[0];
            column = new float[0];
            pointOrder = new int[0];
            Params.BradadexContourStruct stContourSrc = contourSrc.GetBradadexContourStruct();
            // One native call fills four buffers and a single count. The area, row and column
            // buffers hold floats, while the point-order buffer holds ints.
            int iRet = BradadexContourApi.bradadexAreaCenterContourXld(ref stContourSrc,
                ref areaIntPtr,
                ref rowIntPtr,
                ref colIntPtr,
                ref pointIntPtr,
                ref contourCount);
            // All four output arrays share the single count contourCount, one entry per contour.
            if (iRet == 0)
            {
                // These zero-length or sized arrays are what the caller receives when contourCount
                // is 0.
                area = new float[contourCount];
                row = new float[contourCount];
                column = new float[contourCount];
                pointOrder = new int[contourCount];
                if (contourCount != 0)
                {
                    // For contourCount 2, each call reads two elements, so area becomes a
                    // two-entry float array and pointOrder a two-entry int array, matched by index
                    // to the same contour.
                    area = MarshalTool.MarshalPtrToStructArray<float>(areaIntPtr, contourCount).ToArray();
                    row = MarshalTool.MarshalPtrToStructArray<float>(rowIntPtr, contourCount).ToArray();
                    column = MarshalTool.MarshalPtrToStructArray<float>(colIntPtr, contourCount).ToArray();
                    pointOrder = MarshalTool.MarshalPtrToStructArray<int>(pointIntPtr, contourCount).ToArray();

                }
                // The buffers are released even when contourCount is 0. The method returns the status of
                // the last release, not of the query.
                iRet = BelreTra.BradadexContour.BradadexContourApi.bradadexClearContourXldTuple(areaIntPtr);
                iRet = BelreTra.BradadexContour.BradadexContourApi.bradadexClearContourXldTuple(rowIntPtr);
                iRet = BelreTra.BradadexContour.BradadexContourApi.bradadexClearContourXldTuple(colIntPtr);
                iRet = BelreTra.BradadexContour.BradadexContourApi.bradadexClearContourXldTuple(pointIntPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 得到区域轮廓的高度、宽度、高度宽度率
        /// </summary>
        /// <param name="contour">输入区域轮廓对象数组</param>
        /// <param name="height">轮廓的高度数组</param>
        /// <param name="width">轮廓的宽度数组</param>
        /// <param name="ratio">轮廓的高度宽度比例数组</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexHeightWidthRatioContourXld(
            Params.BradadexContours contour,
            ref float[] height,
            ref float[] width,
            ref float[] ratio)
        {
            // Three result pointers and a shared count. The third pointer, ratioName, receives the
            // ratio buffer.
            IntPtr heightIntPtr = new IntPtr();
            IntPtr widthIntPtr = new IntPtr();
            IntPtr ratioName = new IntPtr();
            int contourCount = 0;
            // Empty defaults for the failure path, so a non-zero status returns three empty
            // arrays.
            height = new float[0];
            width = new float[0];
            ratio = new float[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // The native side fills height, width and ratio buffers that are all indexed by
            // contour.
            int iRet = BradadexContourApi.bradadexHeightWidthRatioContourXld(ref stContour,
                ref heightIntPtr,
                ref widthIntPtr,
                ref ratioName,
                ref contourCount);
            // Release happens only on success. On failure the pointers are left as they were
            // returned and the raw status is passed back.
            if (iRet == 0)
            {
                height = new float[contourCount];
                width = new float[contourCount];
                ratio = new float[contourCount];
                if (contourCount != 0)
                {
                    // Index i of height, width and ratio all describe the same contour. For
                    // example, with contourCount 3, ratio[1] belongs to the same contour as
                    // height[1] and width[1].
                    height = MarshalTool.MarshalPtrToStructArray<float>(heightIntPtr, contourCount).ToArray();
                    width = MarshalTool.MarshalPtrToStructArray<float>(widthIntPtr, contourCount).ToArray();
                    ratio = MarshalTool.MarshalPtrToStructArray<float>(ratioName, contourCount).ToArray();
                }
                // The three releases overwrite iRet in turn, so the value returned is the status
                // of releasing ratioName.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(heightIntPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(widthIntPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(ratioName);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 得到区域轮廓的行列坐标和半径
        /// </summary>
        /// <param name="contour">输入区域轮廓对象数组</param>
        /// <param name="row">轮廓的行坐标数组</param>
        /// <param name="column">轮廓的列坐标数组</param>
        /// <param name="radius">轮廓的半径数组</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSmallestCircleContourXld(
            Params.BradadexContours contour,
            ref float[] row,
            ref float[] column,
            ref float[] radius)
        {
            // One pointer each for the circle centre row, centre column and radius.
            IntPtr rowINptr = new IntPtr();
            IntPtr columnINptr = new IntPtr();
            IntPtr radiusINptr = new IntPtr();
            int contourCount = 0;
            // Defaults returned unchanged when the native call fails.
            row = new float[0];
            column = new float[0];
            radius = new float[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // contourCount comes back as the number of circles, one per contour in the input.
            int iRet = BradadexContourApi.bradadexSmallestCircleContourXld(
                ref stContour,
                ref rowINptr,
                ref columnINptr,
                ref radiusINptr,
                ref contourCount);
            // On success all three buffers are released even if contourCount is 0, in contrast to
            // methods that also require a positive count.
            if (iRet == 0)
            {
                row = new float[contourCount];
                column = new float[contourCount];
                radius = new float[contourCount];
                if (contourCount != 0)
                {
                    // For contourCount 2, row, column and radius each get two floats, and entry i
                    // describes the smallest circle of contour i.
                    row = MarshalTool.MarshalPtrToStructArray<float>(rowINptr, contourCount).ToArray();
                    column = MarshalTool.MarshalPtrToStructArray<float>(columnINptr, contourCount).ToArray();
                    radius = MarshalTool.MarshalPtrToStructArray<float>(radiusINptr, contourCount).ToArray();
                }
                // The returned status is that of the last release, the radius buffer's.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(rowINptr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(columnINptr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(radiusINptr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算XLD轮廓的圆度。
        /// </summary>
        /// <param name="contour">输入区域轮廓对象</param>
        /// <param name="circularity">XLD轮廓的圆度数组</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexCircularityContourXld(
        Params.BradadexContours contour, 
            ref float[] circularity)
        {
            // One result buffer and its count.
            IntPtr circularityIntPtr = new IntPtr();
            int contourCount = 0;
            // Stays empty whenever the status is non-zero or contourCount is 0.
            circularity = new float[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // The native side returns one circularity value per contour in the buffer.
            int iRet = BradadexContourApi.bradadexCircularityContourXld(
                ref stContour, 
                ref circularityIntPtr, 
                ref contourCount);
            // Here the buffer is copied and released only when contourCount > 0. With a zero count the
            // returned pointer is never passed to bradadexClearContourXldTuple, unlike methods that
            // release whenever iRet is 0.
            if (iRet == 0 && contourCount > 0)
            {
                // The array is reallocated and then replaced by the copy, so its final length is
                // contourCount. For example, 4 contours give 4 floats.
                circularity = new float[contourCount];
                circularity = MarshalTool.MarshalPtrToStructArray<float>(circularityIntPtr, contourCount).ToArray();
                // A successful call with contours returns the release status rather than the query
                // status.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(circularityIntPtr);

            }
            return (ErrorInfoEnum)iRet;

        }

        /// <summary>
        /// 计算XLD轮廓的矩形度。
        /// </summary>
        /// <param name="contour">输入XLD轮廓。</param>
        /// <param name="rectangularity">输出XLD轮廓的矩形度数组</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexRectangularityContourXld(
            Params.BradadexContours contour, 
            ref float[] rectangularity)
        {
            // Single result pointer for the rectangularity values.
            IntPtr rectangularityIntPtr = new IntPtr();
            int contourCount = 0;
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // Set after the struct is read but before the native call, so the empty default is in
            // place on every failure path.
            rectangularity = new float[0];
            int iRet = BradadexContourApi.bradadexRectangularityContourXld(
                ref stContour, 
                ref rectangularityIntPtr, 
                ref contourCount);
            // Copying and releasing need both success and at least one contour. With a zero count
            // the method returns the query status and an empty array.
            if (iRet == 0 && contourCount > 0)
            {
                rectangularity = new float[contourCount];
                // contourCount floats are read. For example, 3 contours yield 12 bytes copied into
                // a 3-entry array.
                rectangularity = MarshalTool.MarshalPtrToStructArray<float>(rectangularityIntPtr, contourCount).ToArray();
                iRet = BradadexContourApi.bradadexClearContourXldTuple(rectangularityIntPtr);

            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算 XLD 轮廓的紧凑性。 
        /// </summary>
        /// <param name="contour">输入XLD轮廓</param>
        /// <param name="compactness">输出XLD轮廓包围的面积与轮廓的周长比</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexCompactnessContourXld(
            Params.BradadexContours contour, 
            ref float[] compactness)
        {
            // One buffer plus count for the compactness values.
            IntPtr compactnessIntPtr = new IntPtr();
            int contourCount = 0;
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            compactness = new float[0];
            int iRet = BradadexContourApi.bradadexCompactnessContourXld(
                ref stContour, 
                ref compactnessIntPtr, 
                ref contourCount);
            // This method releases the buffer whenever the call succeeds, including when contourCount is 0.
            if (iRet == 0)
            {
                // With contourCount 0 the caller gets an empty array, and the buffer is still
                // released below.
                compactness = new float[contourCount];
                if (contourCount != 0)
                {
                    // Copying happens before the release on the next line, because the managed
                    // copy is all that remains afterwards.
                    compactness = MarshalTool.MarshalPtrToStructArray<float>(compactnessIntPtr, contourCount).ToArray();
                }
                iRet = BradadexContourApi.bradadexClearContourXldTuple(compactnessIntPtr);

            }
            return (ErrorInfoEnum)iRet;

        }

        /// <summary>
        /// 计算 XLD 轮廓的凸度。
        /// </summary>
        /// <param name="contour">输入XLD轮廓</param>
        /// <param name="convexity">输出XLD轮廓的凸度</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexConvexityContourXld(
            Params.BradadexContours contour, 
            ref float[] convexity)
        {
            // Pointer and count for the convexity values.
            IntPtr convexityIntPtr = new IntPtr();
            int contourCount = 0;
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            convexity = new float[0];
            // The native call fills one float per contour.
            int iRet = BradadexContourApi.bradadexConvexityContourXld(
                ref stContour, 
                ref convexityIntPtr, 
                ref contourCount);
            // Both a success status and a positive count are needed before copying. Otherwise the
            // empty default from above is returned.
            if (iRet == 0 && contourCount > 0)
            {
                convexity = new float[contourCount];
                // The copy is made before the buffer goes back, so convexity keeps the values
                // afterwards.
                convexity = MarshalTool.MarshalPtrToStructArray<float>(convexityIntPtr, contourCount).ToArray();
                iRet = BradadexContourApi.bradadexClearContourXldTuple(convexityIntPtr);

            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算指定XLD轮廓的中心惯性矩。
        /// </summary>
        /// <param name="contour">输入XLD轮廓</param>
        /// <param name="m11">中心惯性矩M11</param>
        /// <param name="m20">中心惯性矩M20</param>
        /// <param name="m02">中心惯性矩M02</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexMomentsContourXld(
            Params.BradadexContours contour,
            ref float[] m11,
            ref float[] m20,
            ref float[] m02)
        {
            // Three pointers for the m11, m20 and m02 moment buffers.
            IntPtr m11INPtr = new IntPtr();
            IntPtr m20INPtr = new IntPtr();
            IntPtr m02INPtr = new IntPtr();
            int contourCount = 0;
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // Empty defaults, returned unchanged on failure.
            m11 = new float[0];
            m20 = new float[0];
            m02 = new float[0];
            // All three buffers share contourCount, so index i in each refers to the same contour.
            int iRet = BradadexContourApi.bradadexMomentsContourXld(
                ref stContour,
                ref m11INPtr,
                ref m20INPtr,
                ref m02INPtr,
                ref contourCount);
            // This variant releases the buffers on success even when contourCount is 0, unlike
            // bradadexMomentsPointsContourXld.
            if (iRet == 0)
            {
                m11 = new float[contourCount];
                m20 = new float[contourCount];
                m02 = new float[contourCount];
                if (contourCount != 0)
                {
                    // For contourCount 2, each of the three arrays gets two floats.
                    m11 = MarshalTool.MarshalPtrToStructArray<float>(m11INPtr, contourCount).ToArray();
                    m20 = MarshalTool.MarshalPtrToStructArray<float>(m20INPtr, contourCount).ToArray();
                    m02 = MarshalTool.MarshalPtrToStructArray<float>(m02INPtr, contourCount).ToArray();
                }
                // iRet ends as the release status of m02INPtr.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(m11INPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(m20INPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(m02INPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算XLD轮廓的中心惯性矩。
        /// </summary>
        /// <param name="contour">输入XLD轮廓</param>
        /// <param name="m11">中心惯性矩M11</param>
        /// <param name="m20">中心惯性矩M20</param>
        /// <param name="m02">中心惯性矩M02</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexMomentsPointsContourXld(
            Params.BradadexContours contour,
            ref float[] m11,
            ref float[] m20,
            ref float[] m02)
        {
            // Same three moment buffers as bradadexMomentsContourXld, but filled by the
            // points-based native function.
            IntPtr m11INPtr = new IntPtr();
            IntPtr m20INPtr = new IntPtr();
            IntPtr m02INPtr = new IntPtr();
            int contourCount = 0;
            m11 = new float[0];
            m20 = new float[0];
            m02 = new float[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // Fills the three buffers and contourCount on success.
            int iRet = BradadexContourApi.bradadexMomentsPointsContourXld(
                ref stContour,
                ref m11INPtr,
                ref m20INPtr,
                ref m02INPtr,
                ref contourCount);
            // Unlike bradadexMomentsContourXld, copying and release both need contourCount > 0, so
            // a zero count skips the release entirely.
            if (iRet == 0 && contourCount > 0)
            {
                m11 = new float[contourCount];
                m20 = new float[contourCount];
                m02 = new float[contourCount];
                m11 = MarshalTool.MarshalPtrToStructArray<float>(m11INPtr, contourCount).ToArray();
                m20 = MarshalTool.MarshalPtrToStructArray<float>(m20INPtr, contourCount).ToArray();
                m02 = MarshalTool.MarshalPtrToStructArray<float>(m02INPtr, contourCount).ToArray();
                // The buffers are released only after all three copies are made.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(m11INPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(m20INPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(m02INPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算XLD轮廓相应的椭圆的轴及其方向。
        /// </summary>
        /// <param name="contour">输入XLD轮廓对象</param>
        /// <param name="ra">长轴的长度</param>
        /// <param name="rb">短轴的长度</param>
        /// <param name="phi">长轴的方向</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexEllipticAxisContourXld(
            Params.BradadexContours contour,
            ref float[] ra,
            ref float[] rb,
            ref float[] phi)
        {
            // Three pointers, filled by the native call, for the major axis, minor axis and
            // orientation buffers.
            IntPtr stRa = new IntPtr();
            IntPtr stRb = new IntPtr();
            IntPtr stPhi = new IntPtr();
            int contourCount = 0;
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // Set after the struct snapshot. These empty arrays are what the caller gets on
            // failure or a zero count.
            ra = new float[0];
            rb = new float[0];
            phi = new float[0];
            int iRet = BradadexContourApi.bradadexEllipticAxisContourXld(
                ref stContour,
                ref stRa,
                ref stRb,
                ref stPhi,
                ref contourCount);
            // Both conditions must hold. For example, a success with contourCount 0 returns
            // BRADADEX_SYS_OK-equivalent status with three empty arrays.
            if (iRet == 0 && contourCount > 0)
            {
                ra = new float[contourCount];
                rb = new float[contourCount];
                phi = new float[contourCount];
                // The ra, rb and phi arrays line up by contour index, so ra[i] and rb[i] are the
                // axes of contour i.
                ra = MarshalTool.MarshalPtrToStructArray<float>(stRa, contourCount).ToArray();
                rb = MarshalTool.MarshalPtrToStructArray<float>(stRb, contourCount).ToArray();
                phi = MarshalTool.MarshalPtrToStructArray<float>(stPhi, contourCount).ToArray();
                // The final status is the release status of stPhi.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(stRa);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(stRb);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(stPhi);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算XLD轮廓相应的椭圆的轴及其方向。
        /// </summary>
        /// <param name="contour">输入XLD轮廓对象</param>
        /// <param name="ra">长轴的长度</param>
        /// <param name="rb">短轴的长度</param>
        /// <param name="phi">长轴的方向</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexEllipticAxisPointsContourXld(
            Params.BradadexContours contour,
            ref float[] ra,
            ref float[] rb,
            ref float[] phi)
        {
            // Pointers for the points-based variant of the ellipse axes.
            IntPtr raIntPtr = new IntPtr();
            IntPtr rbIntPtr = new IntPtr();
            IntPtr phiIntPtr = new IntPtr();
            int contourCount = 0;
            ra = new float[0];
            rb = new float[0];
            phi = new float[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // Calls the points-based native function with the same output layout as
            // bradadexEllipticAxisContourXld.
            int iRet = BradadexContourApi.bradadexEllipticAxisPointsContourXld(
                ref stContour,
                ref raIntPtr,
                ref rbIntPtr,
                ref phiIntPtr,
                ref contourCount);
            // Copy and release happen only for a positive count.
            if (iRet == 0 && contourCount > 0)
            {
                ra = new float[contourCount];
                rb = new float[contourCount];
                phi = new float[contourCount];
                // Three float reads of contourCount elements each, made before any buffer is
                // released.
                ra = MarshalTool.MarshalPtrToStructArray<float>(raIntPtr, contourCount).ToArray();
                rb = MarshalTool.MarshalPtrToStructArray<float>(rbIntPtr, contourCount).ToArray();
                phi = MarshalTool.MarshalPtrToStructArray<float>(phiIntPtr, contourCount).ToArray();
                iRet = BradadexContourApi.bradadexClearContourXldTuple(raIntPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(rbIntPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(phiIntPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算XLD轮廓的偏心率及其他形态因子。
        /// </summary>
        /// <param name="contour">输入XLD轮廓对象</param>
        /// <param name="anisometry">轮廓伸长率（长轴/短轴）</param>
        /// <param name="bulkiness">轮廓膨化</param>
        /// <param name="structureFactor">结构因子（反映化的偏心率，突出轮廓细长的状况）</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexEccentricityContourXld(
            Params.BradadexContours contour,
            ref float[] anisometry,
            ref float[] bulkiness,
            ref float[] structureFactor)
        {
            // Three pointers, one each for the anisometry, bulkiness and structure-factor buffers.
            IntPtr anisometryIntPtr = new IntPtr();
            IntPtr bulkinessIntPtr = new IntPtr();
            IntPtr structureFactorIntPtr = new IntPtr();
            int contourCount = 0;
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            anisometry = new float[0];
            bulkiness = new float[0];
            structureFactor = new float[0];
            // One call fills all three buffers and the shared count.
            int iRet = BradadexContourApi.bradadexEccentricityContourXld(
                ref stContour,
                ref anisometryIntPtr,
                ref bulkinessIntPtr,
                ref structureFactorIntPtr,
                ref contourCount);
            // When the count is 0 or the call fails, nothing is copied or released and the three
            // arrays stay empty.
            if (iRet == 0 && contourCount > 0)
            {
                anisometry = new float[contourCount];
                bulkiness = new float[contourCount];
                structureFactor = new float[contourCount];
                // For contourCount 3, each of anisometry, bulkiness and structureFactor becomes a
                // 3-entry array indexed by contour.
                anisometry = MarshalTool.MarshalPtrToStructArray<float>(anisometryIntPtr, contourCount).ToArray();
                bulkiness = MarshalTool.MarshalPtrToStructArray<float>(bulkinessIntPtr, contourCount).ToArray();
                structureFactor = MarshalTool.MarshalPtrToStructArray<float>(structureFactorIntPtr, contourCount).ToArray();
                // Releases run in the same order as the copies, and the last one decides the
                // returned status.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(anisometryIntPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(bulkinessIntPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(structureFactorIntPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算XLD轮廓的偏心率。
        /// </summary>
        /// <param name="contour">输入XLD轮廓对象</param>
        /// <param name="anisometry">轮廓伸长率（长轴/短轴）</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexEccentricityPointsContourXld(
            Params.BradadexContours contour,
            ref float[] anisometry)
        {
            // Single anisometry buffer from the points-based native function.
            IntPtr anisometryIntPtr = new IntPtr();
            int contourCount = 0;
            anisometry = new float[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // Only anisometry is produced here, with none of the other shape factors.
            int iRet = BradadexContourApi.bradadexEccentricityPointsContourXld(
                ref stContour,
                ref anisometryIntPtr,
                ref contourCount);
            // The copy needs a positive count. Otherwise the empty default is returned with the
            // query status.
            if (iRet == 0 && contourCount > 0)
            {
                anisometry = new float[contourCount];
                // The buffer is released right after the copy, and its release status becomes the
                // return value.
                anisometry = MarshalTool.MarshalPtrToStructArray<float>(anisometryIntPtr, contourCount).ToArray();
                iRet = BradadexContourApi.bradadexClearContourXldTuple(anisometryIntPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 得到XLD轮廓包含点的数目。
        /// </summary>
        /// <param name="contour">输入XLD轮廓对象</param>
        /// <param name="length">XLD轮廓包含点的数目</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexContourPointNumContourXld(
            Params.BradadexContours contour,
            ref int[] length)
        {
            // Pointer for an int buffer, one entry per contour.
            IntPtr contourIntPtr = new IntPtr();
            int contourCount = 0;
            // The default stays empty on failure.
            length = new int[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            int iRet = BradadexContourApi.bradadexContourPointNumContourXld(
                ref stContour,
                ref contourIntPtr,
                ref contourCount);
            // There is no contourCount != 0 guard here, so MarshalPtrToStructArray is called even with a
            // zero count.
            if (iRet == 0)
            {
                // The values are ints, not floats. For example, two contours with 10 and 25 points
                // give {10, 25}.
                length = new int[contourCount];
                length = MarshalTool.MarshalPtrToStructArray<int>(contourIntPtr, contourCount).ToArray();
                // The buffer is released on every success, so the returned status is that of this
                // release.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(contourIntPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算XLD轮廓的方向角。
        /// </summary>
        /// <param name="contour">输入XLD轮廓对象</param>
        /// <param name="phi">返回XLD轮廓角度</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexOrientationContourXld(
            Params.BradadexContours contour,
            ref float[] phi)
        {
            // Pointer and count for one orientation angle per contour.
            IntPtr phiNPtr = new IntPtr();
            int contourCount = 0;
            phi = new float[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // Fills phiNPtr with contourCount floats on success.
            int iRet = BradadexContourApi.bradadexOrientationContourXld(ref stContour,
                ref phiNPtr,
               ref contourCount);
            // A failed query or an empty result returns the empty array set above.
            if (iRet == 0 && contourCount > 0)
            {
                phi = new float[contourCount];
                // Copied before the release below, which invalidates the caller's access to the
                // native buffer.
                phi = MarshalTool.MarshalPtrToStructArray<float>(phiNPtr, contourCount).ToArray();
                iRet = BradadexContourApi.bradadexClearContourXldTuple(phiNPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算XLD轮廓的方向角。
        /// </summary>
        /// <param name="contour">输入XLD轮廓对象</param>
        /// <param name="phi">返回XLD轮廓角度弧度</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexOrientationPointsContourXld(
            Params.BradadexContours contour,
            ref float[] phi)
        {
            // Pointer for the points-based orientation values.
            IntPtr phiNPtr = new IntPtr();
            int contourCount = 0;
            phi = new float[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // Same output layout as bradadexOrientationContourXld: one float per contour.
            int iRet = BradadexContourApi.bradadexOrientationPointsContourXld(
                ref stContour,
                ref phiNPtr,
                ref contourCount);
            // Copy and release require success and a positive count.
            if (iRet == 0 && contourCount > 0)
            {
                phi = new float[contourCount];
                // For contourCount 2, phi becomes a two-entry array.
                phi = MarshalTool.MarshalPtrToStructArray<float>(phiNPtr, contourCount).ToArray();
                iRet = BradadexContourApi.bradadexClearContourXldTuple(phiNPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算XLD轮廓的最大直径。
        /// </summary>
        /// <param name="contour">输入XLD轮廓</param>
        /// <param name="row1">xld轮廓第一个点的行坐标</param>
        /// <param name="column1">xld轮廓第一个点的列坐标</param>
        /// <param name="row2">XLD轮廓最后一个点的行坐标</param>
        /// <param name="column2">XLD轮廓最后一个点的列坐标</param>
        /// <param name="diameter">通过前一个点的最远点的对角数组</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDiameterContourXld(
            Params.BradadexContours contour,
            ref float[] row1,
            ref float[] column1,
            ref float[] row2,
            ref float[] column2,
            ref float[] diameter)
        {
            // Five pointers, filled by the native call: two end points, given as row and column,
            // and the diameter length.
            IntPtr row1NPtr = new IntPtr();
            IntPtr column1NPtr = new IntPtr();
            IntPtr row2NPtr = new IntPtr();
            IntPtr column2NPtr = new IntPtr();
            IntPtr diameterNPtr = new IntPtr();
            int contourCount = 0;
            // All five outputs default to empty arrays for the failure and zero-count paths.
            row1 = new float[0];
            column1 = new float[0];
            row2 = new float[0];
            column2 = new float[0];
            diameter = new float[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // The argument order is row1, column1, row2, column2, diameter, and the copies below
            // read the pointers in the same order.
            int iRet = BradadexContourApi.bradadexDiameterContourXld(
                ref stContour,
                ref row1NPtr, 
                ref column1NPtr,
                ref row2NPtr, 
                ref column2NPtr,
                ref diameterNPtr,
                ref contourCount);
            // Entry i of every array describes contour i's diameter. For example, row1[i],
            // column1[i] and row2[i], column2[i] are the two end points of that diameter.
            if (iRet == 0 && contourCount > 0)
            {
                row1 = new float[contourCount];
                column1 = new float[contourCount];
                row2 = new float[contourCount];
                column2 = new float[contourCount];
                diameter = new float[contourCount];
                // This inner check is always true, because the outer condition already requires
                // contourCount > 0.
                if (contourCount != 0)
                {
                    row1 = MarshalTool.MarshalPtrToStructArray<float>(row1NPtr, contourCount).ToArray();
                    column1 = MarshalTool.MarshalPtrToStructArray<float>(column1NPtr, contourCount).ToArray();
                    row2 = MarshalTool.MarshalPtrToStructArray<float>(row2NPtr, contourCount).ToArray();
                    column2 = MarshalTool.MarshalPtrToStructArray<float>(column2NPtr, contourCount).ToArray();
                    diameter = MarshalTool.MarshalPtrToStructArray<float>(diameterNPtr, contourCount).ToArray();
                }
                // Five releases, and iRet finally holds the status of releasing diameterNPtr.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(row1NPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(column1NPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(row2NPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(column2NPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(diameterNPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 分割XLD轮廓！
        ///（1）mode=1指定分割点。
        /// （2）mode=2首先进行插值，连续地进行分割，可能会产生冗长线条。
        ///（3）mode=3不插值，分段线性化线条XLD轮廓的点。
        /// </summary>
        /// <param name="contourSrc">输入XLD轮廓</param>
        /// <param name="contourDst">返回XLD轮廓，输出轮廓</param>
        /// <param name="mode">分割模式</param>
        /// <param name="smoothCont">smoothCont是一个奇数（否则，smoothCont+1将被使用），使用的轮廓点（SmoothCont的两边）的数量（局部）回归直线。</param>
        /// <param name="maxLineDist1">mode=2; mode=3maxLineDist是一个经验常数。是原始点进行分割，插入的最大距离（圆角）。从原点到分段线的最大距离线
        /// mode=1目前数值是-1为了满足所有计算扩充时计算不被丢弃的话，计算到最靠近分割线点的距离。mode=2和mode=3是浮动点数 E [1, inf] 这个最大距离不能超
        ///过轮廓分割线，并且不同的最大距离可以是被分割的考虑到分割数线的长度之间的角（见下文）：这可以使长线段比短线段有更多的最大距离。</param>
        /// <param name="maxLineDist2">Maxlinedist2对所有模式适用，并仅结合Maxlinedist1使用。如果maxlinedist2！=-1, 
        /// 将计算看作两组线性并计算真正误差（那些放置在xld顶端）的最大距离，maxlinedist1是最大的极限值，当两行连在一起时，过度差别变成较大。
        /// 此标准独立于maxlinedist1。maxlinedist2[px] E [0.1, inf].MaxLineDist1≥MaxLineDist2则如果'mode =1'不适用，必须指定1
        /// </param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSegmentContoursXld(
            Params.BradadexContours contourSrc,
            ref Params.BradadexContours contourDst,
            int mode, int smoothCont,
            float maxLineDist1,
            float maxLineDist2)
        {
            // Source and destination snapshots. Only the destination is written back.
            Params.BradadexContourStruct stContourSrc = contourSrc.GetBradadexContourStruct();
            Params.BradadexContourStruct stContourDst = contourDst.GetBradadexContourStruct();
            // mode, smoothCont and both distances are passed unchanged, so any range rules are
            // enforced by the native function, not here.
            int iRet = BradadexContourApi.bradadexSegmentContoursXld(
                ref stContourSrc,
                ref stContourDst,
                mode,
                smoothCont,
                maxLineDist1,
                maxLineDist2);
            // contourDst is updated whatever the status is, so on failure it reflects the struct
            // the native side left behind.
            contourDst.Update(stContourDst);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 基于XLD轮廓的特征选择轮廓。
        /// </summary>
        /// <param name="contourSrc">输入轮廓</param>
        /// <param name="contourDst">返回轮廓</param>
        /// <param name="features">要检查的轮廓的特征</param>
        /// <param name="operation">用于高级选择的逻辑算子</param>
        /// <param name="min">轮廓最小值特征</param>
        /// <param name="max">轮廓最大值特征</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSelectShapeContoursXld(
            Params.BradadexContours contourSrc, 
            ref Params.BradadexContours contourDst, 
            BelreTra.BradadexContour.Params.EContoursShapeType[] features, 
            int operation, 
            float[] min, 
            float[] max)
        {
            // An empty feature list is rejected before any struct is read or any native call is
            // made.
            if (features.Length == 0)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            // Converts each EContoursShapeType to its int value. For example, two features become
            // a two-entry int array in the same order.
            int[] tempFeat = new int[features.Count()];
            for (int i = 0; i < tempFeat.Count(); i++)
            {
                tempFeat[i] = (int)features[i];
            }
            // Snapshots are taken only after the feature check succeeds.
            Params.BradadexContourStruct stContourSrc = contourSrc.GetBradadexContourStruct();
            Params.BradadexContourStruct stContourDst = contourDst.GetBradadexContourStruct();

            // tempFeat, min and max are each passed as a reference to their first element with a
            // separate length. min and max must hold at least one element, because index 0 is read
            // from each. Their lengths are passed independently of features.Length.
            int iRet = BradadexContourApi.bradadexSelectShapeContoursXld(
                ref stContourSrc,
                ref stContourDst,
                ref tempFeat[0],
                features.Length,
                operation, 
                ref min[0], 
                min.Length,
                ref max[0],
                max.Length);
            // The destination takes the post-call struct on every status.
            contourDst.Update(stContourDst);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 提取XLD轮廓的面积和质心。
        /// </summary>
        /// <param name="contour">输入XLD轮廓</param>
        /// <param name="area">R返回XLD轮廓的区域</param>
        /// <param name="row">返回轮廓质心的行坐</param>
        /// <param name="column">返回轮廓质心的列坐标</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexAreaCenterPointsContourXld(
            Params.BradadexContours contour, 
            ref int[] area,
            ref float[] row,
            ref float[] column)
        {
            // Three pointers: area as ints, and the centroid row and column as floats.
            IntPtr areaNPtr = new IntPtr();
            IntPtr rowNPtr = new IntPtr();
            IntPtr columnNPtr = new IntPtr();
            int contourCount = 0;
            // Unlike bradadexAreaCenterContourXld, area here is an int array.
            area = new int[0];
            row = new float[0];
            column = new float[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // The native call fills the three buffers and one shared count.
            int iRet = BradadexContourApi.bradadexAreaCenterPointsContourXld(
                ref stContour,
                ref areaNPtr,
                ref rowNPtr,
                ref columnNPtr,
                ref contourCount);
            // Copy and release happen only for success with at least one contour.
            if (iRet == 0 && contourCount > 0)
            {
                 area = new int[contourCount];
                 row = new float[contourCount];
                 column = new float[contourCount];
                // This inner check is always true, because the outer condition already requires
                // contourCount > 0.
                if (contourCount != 0)
                {
                    // For contourCount 2, area receives two ints and row and column two floats
                    // each, matched by contour index.
                    area = MarshalTool.MarshalPtrToStructArray<int>(areaNPtr, contourCount).ToArray();
                    row = MarshalTool.MarshalPtrToStructArray<float>(rowNPtr, contourCount).ToArray();
                    column = MarshalTool.MarshalPtrToStructArray<float>(columnNPtr, contourCount).ToArray();
                }
                // The returned status ends up as that of the column buffer's release.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(areaNPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(rowNPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(columnNPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 判断一个轮廓是否封闭。
        /// </summary>
        /// <param name="contour">输入XLD轮廓对象</param>
        /// <param name="isCloseds">如果轮廓是封闭的返回1，如果轮廓不是封闭的返回0</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexTestClosedContourXld(
            Params.BradadexContours contour,
             ref int[] isCloseds)
        {
            // Pointer for an int buffer of closed flags.
            IntPtr isClosedsNPtr = new IntPtr();
            int contourCount = 0;
            isCloseds = new int[0];
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // One flag per contour comes back in isClosedsNPtr.
            int iRet = BradadexContourApi.bradadexTestClosedContourXld(
                ref stContour, 
                ref isClosedsNPtr, 
                ref contourCount);
            // Any success releases the buffer, including a zero count.
            if (iRet == 0)
            {
                isCloseds = new int[contourCount];
                if (contourCount != 0)
                {
                    // For three contours the result might be {1, 0, 1}, with each entry following
                    // the 1 or 0 meaning given in the doc comment.
                    isCloseds = MarshalTool.MarshalPtrToStructArray<int>(isClosedsNPtr, contourCount).ToArray();
                }
                // This release status is what the method returns.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(isClosedsNPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 检查轮廓是否自交。
        /// </summary>
        /// <param name="contour">输入XLD轮廓对象</param>
        /// <param name="closeXLD"> (1: 连接轮廓闭合米特之间的最后一个点和第一个点。); (0: 轮廓的第一个和最后一个点不连接。)</param>
        /// <param name="doesIntersect">每个输入轮廓1表示自交，0表示未自交</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexTestSelfIntersectionContourXld(
            Params.BradadexContours contour, 
            int closeXLD, 
            ref int[] doesIntersect)
        {
            // Pointer for the per-contour self-intersection flags.
            IntPtr doesIntersectNPtr = new IntPtr();
            int contourCount = 0;
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            doesIntersect = new int[0];
            // closeXLD is sent as-is, so only the values the native function accepts have effect.
            // The doc comment lists 1 and 0.
            int iRet = BradadexContourApi.bradadexTestSelfIntersectionContourXld(
                ref stContour, 
                closeXLD,
                ref doesIntersectNPtr, 
                ref contourCount);
            // On success the buffer is released even when contourCount is 0.
            if (iRet == 0)
            {
                doesIntersect = new int[contourCount];
                if (contourCount != 0)
                {
                    // One int per contour, copied before the release below.
                    doesIntersect = MarshalTool.MarshalPtrToStructArray<int>(doesIntersectNPtr, contourCount).ToArray();
                }
                iRet = BradadexContourApi.bradadexClearContourXldTuple(doesIntersectNPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 拷贝XLD轮廓。
        /// </summary>
        /// <param name="contourSrc">输入XLD轮廓。</param>
        /// <param name="contourDst">输出XLD轮廓对象</param>
        /// <param name="index">开始复制XLD轮廓起点</param>
        /// <param name="numObj">数量</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexCopyContourXld(
            Params.BradadexContours contourSrc,
            ref Params.BradadexContours contourDst,
            int index,
            int numObj)
        {
            // stContourDst holds the struct read from contourSrc, and stContourSrc holds the one
            // read from contourDst.
            Params.BradadexContourStruct stContourDst = contourSrc.GetBradadexContourStruct();
            Params.BradadexContourStruct stContourSrc = contourDst.GetBradadexContourStruct();
            // The struct from contourSrc goes first and the struct from contourDst goes second,
            // followed by the start index and count, unchanged.
            int iRet = BradadexContourApi.bradadexCopyContourXld(
                ref stContourDst,
                ref stContourSrc,
                index,
                numObj);
            // The second struct, which came from contourDst, is written back into contourDst.
            contourDst.Update(stContourSrc);
            return (ErrorInfoEnum)iRet;
        }



        /// <summary>
        /// 将图像上的XLD轮廓显示到图片上。
        /// </summary>
        /// <param name="contourSrc">输入xld轮廓</param>
        /// <param name="imgDst">图片指针</param>
        /// <param name="channel">显示通道</param>
        /// <param name="color">轮廓颜色</param>
        /// <param name="width">图片宽</param>
        /// <param name="heigh">图片高</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexContourXldToImage(
            Params.BradadexContours contourSrc,
            ref Common.Params.BradadexImage imgDst,
            int channel,
            ToolInterface.Params.BradadexColor color,
            int width,
            int heigh)
        {
            
            // Starts as IntPtr.Zero, which is what the native call receives for a default colour.
            IntPtr colorIntPtr = new IntPtr();
            // A default-valued BradadexColor is treated as "no colour" and passed as a null pointer.
            // Any other colour is copied to unmanaged memory for the duration of the call.
            if (!color.Equals(new ToolInterface.Params.BradadexColor()))
            {
                // The colour struct is copied into unmanaged memory. This copy is freed with
                // Marshal.FreeHGlobal after the native call below.
                colorIntPtr = MarshalTool.MarshalStructureToPtr(color);
            }
            // Snapshots of the contour and the target image.
            Params.BradadexContourStruct stContourSrc = contourSrc.GetBradadexContourStruct();
            Common.Params.BradadexImageStruct imgDstStruct = imgDst.GetImageStruct();

            // width and heigh are passed directly, separately from the image struct.
            int iRet = BradadexContourApi.bradadexContourXldToImage(
                ref stContourSrc, 
                ref imgDstStruct,
                channel,
                colorIntPtr,
                width,
                heigh);
            // The free runs only for a colour that was actually marshalled, and always after the
            // native call has returned, whatever its status.
            if (colorIntPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(colorIntPtr);
            }
            // The image wrapper takes the post-call struct, so any pixels the native side drew are
            // visible through imgDst.
            imgDst.Update(imgDstStruct);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 在指定图片中画XLD轮廓
        /// </summary>
        /// <param name="contourSrc">输入XLD轮廓</param>
        /// <param name="imgSrc">输入图片对象，原始图片</param>
        /// <param name="imgDst">输出图片对象，显示XLD轮廓的图片</param>
        /// <param name="channel">输出通道</param>
        /// <param name="color">颜色对象</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDrawContourXld(
            Params.BradadexContours contourSrc,
            ref Common.Params.BradadexImage imgSrc,
            ref Common.Params.BradadexImage imgDst,
            int channel,
            ToolInterface.Params.BradadexColor color)
        {
            // Starts at IntPtr.Zero, so nothing is freed unless a colour was marshalled.
            IntPtr colorIntPtr = IntPtr.Zero;
            // A default BradadexColor passes IntPtr.Zero, leaving the colour choice to the native side.
            if (!color.Equals(new ToolInterface.Params.BradadexColor()))
            {
                colorIntPtr = MarshalTool.MarshalStructureToPtr(color);
            }

            // Snapshots of the contour and both images.
            Params.BradadexContourStruct stContourSrc = contourSrc.GetBradadexContourStruct();
            Common.Params.BradadexImageStruct imgSrcStruct = imgSrc.GetImageStruct();
            Common.Params.BradadexImageStruct imgDstStruct = imgDst.GetImageStruct();

            // The source and destination image structs are both passed by ref.
            int iRet = BradadexContourApi.bradadexDrawContourXld(ref stContourSrc, ref imgSrcStruct, ref imgDstStruct, channel, colorIntPtr);

            // The marshalled colour is freed right after the call, so it is valid only for the
            // duration of that call.
            if (colorIntPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(colorIntPtr);
            }

            // Both images are updated, because both structs were passed by ref and either may have
            // been changed by the native call.
            imgSrc.Update(imgSrcStruct);
            imgDst.Update(imgDstStruct);

            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 获取图像XLD轮廓长度。
        /// </summary>
        /// <param name="contourSrc">输入XLD轮廓对象</param>
        /// <param name="length">XLD轮廓的长度</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexLengthContourXld(
            Params.BradadexContours contourSrc, 
            ref float[] length)
        {
            // Pointer and count for one length value per contour.
            IntPtr distanceNPtr = new IntPtr();
            int contourCount = 0;
            Params.BradadexContourStruct stContourSrc = contourSrc.GetBradadexContourStruct();
            // contourCount is still 0 at this point, so length starts as an empty array.
            length = new float[contourCount];

            // On success, distanceNPtr holds contourCount floats.
            int iRet = BradadexContourApi.bradadexLengthContourXld(ref stContourSrc, ref distanceNPtr, ref contourCount);
            // A zero count or a failure returns the empty array created above.
            if (iRet == 0 && contourCount > 0)
            {
                length = new float[contourCount];
                // For contourCount 3, length becomes three floats, one per contour.
                length = MarshalTool.MarshalPtrToStructArray<float>(distanceNPtr, contourCount).ToArray();
                iRet = BradadexContourApi.bradadexClearContourXldTuple(distanceNPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算轮廓的最小外接矩形（平行于坐标轴）。 
        /// </summary>
        /// <param name="contourSrc">输入XLD轮廓。</param>
        /// <param name="row1">矩形左上角点的y坐标数组</param>
        /// <param name="column1">矩形左上角点的x坐标数组</param>
        /// <param name="row2">矩形右下角点的y坐标数组</param>
        /// <param name="column2">矩形右下角点的x坐标数组</param>
        public ErrorInfoEnum bradadexSmallestRectangle1ContourXld(
            Params.BradadexContours contourSrc, 
            ref float[] row1, 
            ref float[] column1, 
            ref float[] row2, 
            ref float[] column2)
        {
            // Four pointers for the axis-parallel rectangle corners. They are declared in a
            // different order from the one the native call takes.
            IntPtr row1NPtr = new IntPtr();
            IntPtr row2NPtr = new IntPtr() ;
            IntPtr column1NPtr = new IntPtr() ;
            IntPtr column2NPtr = new IntPtr();
            int contourCount = 0;
           
            Params.BradadexContourStruct stContourSrc = contourSrc.GetBradadexContourStruct();
            // Empty defaults, returned on failure.
            row1 = new float[0];
            row2 = new float[0];
            column1 = new float[0];
            column2 = new float[0];
            // The native argument order is row1, column1, row2, column2. Each pointer is matched
            // to its array by name, not by position.
            int iRet = BradadexContourApi.bradadexSmallestRectangle1ContourXld(
                ref stContourSrc, 
                ref row1NPtr, 
                ref column1NPtr, 
                ref row2NPtr, 
                ref column2NPtr, 
                ref contourCount);
            // On success every buffer is released, even with a zero count.
            if (iRet == 0)
            {
                row1 = new float[contourCount];
                row2 = new float[contourCount];
                column1 = new float[contourCount];
                column2 = new float[contourCount];
                if (contourCount != 0)
                {
                    // For contourCount 2, each corner array gets two floats, and index i gives
                    // contour i's upper-left and lower-right corners.
                    row1 = MarshalTool.MarshalPtrToStructArray<float>(row1NPtr, contourCount).ToArray();
                    row2 = MarshalTool.MarshalPtrToStructArray<float>(row2NPtr, contourCount).ToArray();
                    column1 = MarshalTool.MarshalPtrToStructArray<float>(column1NPtr, contourCount).ToArray();
                    column2 = MarshalTool.MarshalPtrToStructArray<float>(column2NPtr, contourCount).ToArray();
                }
                // The last release, of column2NPtr, sets the returned status.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(row1NPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(row2NPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(column1NPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(column2NPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 计算 XLD 轮廓的最小外接矩形（任意角度）。 
        /// </summary>
        /// <param name="contourSrc">输入XLD轮廓。</param>
        /// <param name="row">矩形中心点的y坐标</param>
        /// <param name="column">矩形中心点的x坐标</param>
        /// <param name="phi">矩形的方向</param>
        /// <param name="length1">矩形的长度</param>
        /// <param name="length2">矩形的宽度</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSmallestRectangle2ContourXld(
            Params.BradadexContours contourSrc,
            ref float[] row,
            ref float[] column,
            ref float[] phi,
            ref float[] length1,
            ref float[] length2)
        {
            // Five pointers for the rotated rectangle: centre row and column, angle and two
            // half-lengths.
            IntPtr rowNPtr = new IntPtr();
            IntPtr columnNPtr = new IntPtr();
            IntPtr phiNPtr = new IntPtr();
            IntPtr length1NPtr = new IntPtr();
            IntPtr length2NPtr = new IntPtr();
            int contourCount = 0;
            Params.BradadexContourStruct stContourSrc = contourSrc.GetBradadexContourStruct();
            // All five outputs start empty for the failure path.
            row = new float[0];
            column = new float[0];
            phi = new float[0];
            length1 = new float[0];
            length2 = new float[0];
            // One call fills all five buffers and the shared count.
            int iRet = BradadexContourApi.bradadexSmallestRectangle2ContourXld(
                ref stContourSrc,
                ref rowNPtr,
                ref columnNPtr,
                ref phiNPtr,
                ref length1NPtr,
                ref length2NPtr,
                ref contourCount);
            // On success, release happens even when contourCount is 0.
            if (iRet == 0)
            {
                row = new float[contourCount];
                column = new float[contourCount];
                phi = new float[contourCount];
                length1 = new float[contourCount];
                length2 = new float[contourCount];
                if (contourCount != 0)
                {
                    // Entry i of row, column, phi, length1 and length2 together describe the
                    // rotated rectangle of contour i.
                    row = MarshalTool.MarshalPtrToStructArray<float>(rowNPtr, contourCount).ToArray();
                    column = MarshalTool.MarshalPtrToStructArray<float>(columnNPtr, contourCount).ToArray();
                    phi = MarshalTool.MarshalPtrToStructArray<float>(phiNPtr, contourCount).ToArray();
                    length1 = MarshalTool.MarshalPtrToStructArray<float>(length1NPtr, contourCount).ToArray();
                    length2 = MarshalTool.MarshalPtrToStructArray<float>(length2NPtr, contourCount).ToArray();
                }
                // The status returned is that of releasing length2NPtr.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(rowNPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(columnNPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(phiNPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(length1NPtr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(length2NPtr);
            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 根据一组坐标创建二维XLD轮廓。
        /// </summary>
        /// <param name="contour">XLD输出轮廓对象</param>
        /// <param name="row">测量多边形的y行坐标</param>
        /// <param name="col">测量多边形的x列坐标</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexGenContourPolygonXld(
            ref Params.BradadexContours contour,
            float[] row,
            float[] col)
        {
            // An empty row or col is rejected before any marshalling or native call, and the
            // contour is left untouched.
            if (row.Length == 0 || col.Length == 0)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            // The point count is taken from row alone. For example, with four row values and four
            // col values, four points are sent.
            int pointCount = row.Length;

            // Copies the row and col arrays into unmanaged buffers owned by this method.
            IntPtr rowPtr = MarshalTool.MarshalStructArrayToPtr(row, pointCount);
            IntPtr colPtr = MarshalTool.MarshalStructArrayToPtr(col, pointCount);
            // Unlike the measurement methods, the buffers go in as plain pointers, not by ref,
            // because here they are inputs.
            int iRet = BradadexContourApi.bradadexGenContourPolygonXld(
                ref stContour,
                rowPtr,
                colPtr,
                pointCount);
            // The contour is updated before the buffers are freed, whatever iRet is.
            contour.Update(stContour);

            // The input coordinate buffers are allocated on the managed side, so they are freed
            // with FreeHGlobal, not with bradadexClearContourXldTuple, which releases native-owned
            // result buffers.
            Marshal.FreeHGlobal(rowPtr);
            Marshal.FreeHGlobal(colPtr);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 提取XLD轮廓的线段。
        /// </summary>
        /// <param name="contourSrc">输入XLD轮廓对象</param>
        /// <param name="algorithm">线检测算法</param>
        /// <param name="maxNumPoints">最大的点数</param>
        /// <param name="clippingPoints">控制裁剪过程</param>
        /// <param name="iterations">重复次数</param>
        /// <param name="clippingFactor">裁剪系数</param>
        /// <param name="rowBegin">线条检测起始点的一组行坐标</param>
        /// <param name="colBegin">线条检测起始点的一组列高标</param>
        /// <param name="rowEnd">检测线末端点的行坐标</param>
        /// <param name="colEnd">检测线末端点的列坐标</param>
        /// <param name="nr">检测线规范化法向量的行坐标</param>
        /// <param name="nc">检测线规范化法向量的列坐标</param>
        /// <param name="dist">从这条线到所产生的线条检测起始点和终端点集合的距离</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexFitLineContourXld(
            ref Params.BradadexContours contourSrc,
            int algorithm,
            int maxNumPoints,
            int clippingPoints,
            int iterations,
            float clippingFactor,
            ref float[] rowBegin, 
            ref float[] colBegin,
            ref float[] rowEnd,
            ref float[] colEnd, 
            ref float[] nr,
            ref float[] nc,
            ref float[] dist)
        {
            // Seven pointers, one per fitted-line result, plus a shared count.
            IntPtr rowBeginINptr = new IntPtr();
            IntPtr colBeginINptr = new IntPtr();
            IntPtr rowEndINptr = new IntPtr();
            IntPtr colEndINptr = new IntPtr();
            IntPtr nrINptr = new IntPtr();
            IntPtr ncINptr = new IntPtr();
            IntPtr distINptr = new IntPtr();

            // All seven outputs start empty so that a failed call returns empty arrays.
            int contourCount = 0;
            rowBegin = new float[0] ;
            colBegin = new float[0];
            rowEnd = new float[0];
            colEnd = new float[0];
            nr = new float[0];
            nc = new float[0];
            dist = new float[0];
            // contourSrc is passed by ref to this method but is never updated afterwards. Only its
            // snapshot goes to the native call.
            Params.BradadexContourStruct cotourSrc = contourSrc.GetBradadexContourStruct();
            // The fitting parameters are passed unchanged, followed by the seven result pointers
            // in the same order as the out arrays.
            int iRet = BradadexContourApi.bradadexFitLineContourXld(
                ref cotourSrc,
                algorithm,
                maxNumPoints,
                clippingPoints,
                iterations,
                clippingFactor,
                ref rowBeginINptr, 
                ref colBeginINptr,
                ref rowEndINptr,
                ref colEndINptr, 
                ref nrINptr,
                ref ncINptr,
                ref distINptr,
                ref contourCount);
            // Every fitted-line output array has one entry per contour, all sharing the count contourCount.
            if (iRet == 0)
            {
                rowBegin = new float[contourCount];
                colBegin = new float[contourCount];
                rowEnd = new float[contourCount];
                colEnd = new float[contourCount];
                nr = new float[contourCount];
                nc = new float[contourCount];
                dist = new float[contourCount];
                // For contourCount 2, each of the seven arrays gets two floats. rowBegin[i],
                // colBegin[i], rowEnd[i] and colEnd[i] describe contour i's line, and nr[i], nc[i]
                // and dist[i] belong to the same line.
                if (contourCount != 0)
                {
                    rowBegin = MarshalTool.MarshalPtrToStructArray<float>(rowBeginINptr, contourCount).ToArray();
                    colBegin = MarshalTool.MarshalPtrToStructArray<float>(colBeginINptr, contourCount).ToArray();
                    rowEnd = MarshalTool.MarshalPtrToStructArray<float>(rowEndINptr, contourCount).ToArray();
                    colEnd = MarshalTool.MarshalPtrToStructArray<float>(colEndINptr, contourCount).ToArray();
                    nr = MarshalTool.MarshalPtrToStructArray<float>(nrINptr, contourCount).ToArray();
                    nc = MarshalTool.MarshalPtrToStructArray<float>(ncINptr, contourCount).ToArray();
                    dist = MarshalTool.MarshalPtrToStructArray<float>(distINptr, contourCount).ToArray();


                }
                // All seven buffers are released on every success, and the distance buffer's
                // release decides the returned status.
                iRet = BradadexContourApi.bradadexClearContourXldTuple(rowBeginINptr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(colBeginINptr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(rowEndINptr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(colEndINptr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(nrINptr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(ncINptr);
                iRet = BradadexContourApi.bradadexClearContourXldTuple(distINptr);

            }
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 使用给定的二维仿射变换改变XLD轮廓的近似值。 
        /// </summary>
        /// <param name="contour">XLD轮廓对象合成二维仿射变换矩阵</param>
        /// <param name="contourAffineTrans">返回XLD轮廓 </param>
        /// <param name="homMat">齐次矩阵</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexAffineTransContourXld(
            Params.BradadexContours contour, 
            ref Params.BradadexContours contourAffineTrans,
            Common.Params.BradadexHomMat homMat)
        {
            // Only the output contour is written back. The input and the matrix are read-only
            // here.
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            Params.BradadexContourStruct stContourAffine = contourAffineTrans.GetBradadexContourStruct();
            // The matrix wrapper supplies its struct through getHomMatStruct, which is passed by
            // ref like the contour structs.
            Common.Params.BradadexHomMatStruct stHomMat = homMat.getHomMatStruct();
            int iRet = BradadexContourApi.bradadexAffineTransContourXld(
                ref stContour, 
                ref stContourAffine, 
                ref stHomMat);
            // The transformed contour takes the post-call struct whether or not the call
            // succeeded.
            contourAffineTrans.Update(stContourAffine);
            return (ErrorInfoEnum)iRet;
        }



        /// <summary>
        /// 生成一个交叉的XLD。
        /// </summary>
        /// <param name="cross">XLD输出轮廓对象</param>
        /// <param name="row">交叉中心点的y坐标</param>
        /// <param name="col">交叉中心点的x坐标</param>
        /// <param name="size">交叉的长度</param>
        /// <param name="angle">交叉线的方向</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexGenCrossContourXld(
            ref Params.BradadexContours cross,
            float[] row,
           float[] col,
            float size,
            float angle)
        {
            // Snapshot of the cross contour that receives the result.
            Params.BradadexContourStruct stCross = cross.GetBradadexContourStruct();
            // Both row and col are passed as references to their first elements, so each must hold
            // at least one value. The number of crosses comes from row.Length.
            int iRet = BradadexContourApi.bradadexGenCrossContourXld(
                ref stCross,
                ref row[0],
                ref col[0],
                row.Length,
                size,
                angle);
            // Writes the generated crosses back into cross.
            cross.Update(stCross);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 生成一个长方形XLD。
        /// </summary>
        /// <param name="contourDst">返回输出轮廓</param>
        /// <param name="row">旋转矩形的中心行坐标</param>
        /// <param name="column">旋转矩形中心的列坐标</param>
        /// <param name="phi">矩形的方向</param>
        /// <param name="length1">矩形的长度</param>
        /// <param name="length2">矩形的宽度</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexGenRectangle2ContourXld(
            ref Params.BradadexContours contourDst, 
            float[] row,
            float[] column,
            float[] phi, 
            float[] length1, 
            float[] length2)
        {
            // Snapshot of the destination that receives the rectangles.
            Params.BradadexContourStruct stContourDst = contourDst.GetBradadexContourStruct();
            // All five arrays are passed by their first element, and the count comes from
            // length2.Length. For example, three entries in each array produce a count of 3.
            int iRet = BradadexContourApi.bradadexGenRectangle2ContourXld(
                ref stContourDst,
                ref row[0], ref column[0], ref phi[0], ref length1[0], ref length2[0],
                length2.Length);
            // The destination is updated whatever the status is.
            contourDst.Update(stContourDst);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 对XLD轮廓进行排序。
        /// </summary>
        /// <param name="contour">输入XLD轮廓</param>
        /// <param name="sortedContour">XLD输出排序后的轮廓</param>
        /// <param name="sortMode">0 表示按行坐标排序 1 表示按列坐标排序 2 表示按第一个点之间的二次距离排序</param>
        /// <param name="isRiseorder">
        /// 0序列中的元素按照相反的松弛顺序排序。 
        ///1序列中的元素按递增顺序排序</param>
        /// <param name="IsCol">
        /// 0使用序列轮廓的第一个点
        /// 1使用序列轮廓的中心进行排序
        /// </param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSortContourXld(
            Params.BradadexContours contour,
            ref Params.BradadexContours sortedContour,
            int sortMode, 
            bool isRiseorder,
            bool IsCol)
        {
            // Maps the bool to 0 or 1. For example, isRiseorder true gives 1 and false gives 0.
            int resOrder = 0;
            if (isRiseorder)
            {
                resOrder = 1;
            }
            Params.BradadexContourStruct stContour = contour.GetBradadexContourStruct();
            Params.BradadexContourStruct stSortedContour = sortedContour.GetBradadexContourStruct();
            // sortMode is passed unchanged, and IsCol becomes 0 or 1 through Convert.ToInt32,
            // matching the 0/1 values listed in the doc comment.
            int iRet = BradadexContourApi.bradadexSortContourXld(
                ref stContour,
                ref stSortedContour, sortMode,
                resOrder,
                Convert.ToInt32(IsCol));
            // Only the sorted output is written back. The input contour keeps its struct.
            sortedContour.Update(stSortedContour);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 生成一个弧形XLD，一个圆弧XLD。
        /// </summary>
        /// <param name="contCircle">返回输出轮廓</param>
        /// <param name="row">圆弧的中心行坐标</param>
        /// <param name="column">圆弧的中心列坐标</param>
        /// <param name="radius">圆弧的半径</param>
        /// <param name="startPhi">从正X轴逆时针到圆的起始角度</param>
        /// <param name="endPhi">从正X轴逆时针到结束角度</param>
        /// <param name="pointOrder">给出所建XLD对象的点的排列的方向</param>
        /// <param name="resolution">近似于一个完整的圆（实验值为1.5,应大于0.1)</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexGenCircleContourXld(
                ref Params.BradadexContours contCircle,
                double[] row,
                double[] column,
                double[] radius,
                double[] startPhi,
                double[] endPhi,
                Params.EContourPointOrderType[] pointOrder,
                double resolution)
        {
            if (null == row |
                null == column |
                null == radius |
                null == startPhi |
                null == endPhi |
                null == pointOrder |
                row.Length < 1 |
                column.Length < 1 |
                radius.Length < 1 |
                startPhi.Length < 1 |
                endPhi.Length < 1 |
                pointOrder.Length < 1
                )
            {
                Common.BradadexAPI.ErrorMessage(-1111);
            }

            // Snapshot of the contour that receives the arcs.
            Params.BradadexContourStruct contStruct = contCircle.GetBradadexContourStruct();

            // Every float buffer is sized by row.Length, so column, radius, startPhi, endPhi and
            // pointOrder must hold at least that many entries, because the loop below indexes them
            // by row's count.
            float[] srow = new float[row.Length];
            float[] scolumn = new float[row.Length];
            float[] sradius = new float[row.Length];
            float[] sstartPhi = new float[row.Length];
            float[] sendPhi = new float[row.Length];
            int[] spointOrder = new int[row.Length];

            // Narrows each double to float and each EContourPointOrderType to its int value. For
            // example, a radius of 12.5 becomes 12.5f, and values beyond float precision are
            // rounded.
            for (int i = 0; i < row.Length; i++)
            {
                srow[i] =(float) row[i];
                scolumn[i] =(float) column[i];
                sradius[i] =(float) radius[i];
                sstartPhi[i] =(float) startPhi[i];
                sendPhi[i] =(float) endPhi[i];
                spointOrder[i] = (int)pointOrder[i];
            }

            // Six unmanaged input buffers, each holding row.Length elements. They are owned here
            // and freed after the call.
            IntPtr srowPtr = MarshalTool.MarshalStructArrayToPtr(srow, row.Length);
            IntPtr scolumnPtr= MarshalTool.MarshalStructArrayToPtr(scolumn, row.Length);
            IntPtr sradiusPtr= MarshalTool.MarshalStructArrayToPtr(sradius, row.Length);
            IntPtr sstartPhiPtr= MarshalTool.MarshalStructArrayToPtr(sstartPhi, row.Length);
            IntPtr sendPhiPtr= MarshalTool.MarshalStructArrayToPtr(sendPhi, row.Length);
            IntPtr spointOrderPtr = MarshalTool.MarshalStructArrayToPtr(spointOrder, row.Length);

            // resolution is also narrowed to float, and row.Length tells the native side how many
            // arcs to build.
            int iRet = BradadexContourApi.bradadexGenCircleContourXld(
                ref contStruct,
                srowPtr,
                scolumnPtr,
                sradiusPtr,
                sstartPhiPtr,
                sendPhiPtr,
                spointOrderPtr,
                (float)resolution,
                row.Length);
            // All six buffers are freed before the contour is updated, and this happens whatever
            // iRet is.
            Marshal.FreeHGlobal(srowPtr);
            Marshal.FreeHGlobal(scolumnPtr);
            Marshal.FreeHGlobal(sradiusPtr);
            Marshal.FreeHGlobal(sstartPhiPtr);
            Marshal.FreeHGlobal(sendPhiPtr);
            Marshal.FreeHGlobal(spointOrderPtr);
            // contCircle takes the generated arcs from the post-call struct.
            contCircle.Update(contStruct);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 转换XLD各种几种形状
        /// </summary>
        /// <param name="contourSrc">输入XLD轮廓</param>
        /// <param name="contourDst">变换后的XLD轮廓</param>
        /// <param name="type">选择XLD轮廓o形状 1=Convex; 2=Rectangle2; 3=Rectangle1;</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexShapeTransXld(
            ref Params.BradadexContours contourSrc, 
            ref Params.BradadexContours contourDst,
            BelreTra.BradadexContour.Params.EContourShapeType type)
        {
            // Both contours are snapshotted, and both are written back after the call.
            Params.BradadexContourStruct stContourSrc = contourSrc.GetBradadexContourStruct();
            Params.BradadexContourStruct stContourDst = contourDst.GetBradadexContourStruct();
            // The shape type is passed as its int value, so the numbering listed in the doc
            // comment must match the enum.
            int iRet = BradadexContourApi.bradadexShapeTransXld(
                ref stContourSrc,
                ref stContourDst, 
                (int)type);
            // The source struct was passed by ref, so its post-call state is written back into
            // contourSrc as well as into contourDst.
            contourSrc.Update(stContourSrc);
            contourDst.Update(stContourDst);
            return (ErrorInfoEnum)iRet;
        }

        /// <summary>
        /// 生成一个与原始的XLD平行的XLD轮廓。
        /// </summary>
        /// <param name="contours">输入原始的XLD轮廓</param>
        /// <param name="parallelContours">返回平行轮廓</param>
        /// <param name="mode">平行轮廓的模式</param>
        /// <param name="distance">原始XLD平行轮廓的距离</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexGenParallelContourXld(
            ref Params.BradadexContours contours, 
            ref Params.BradadexContours parallelContours, 
            int mode,
            float distance)
        {
            // Snapshots of the original and the parallel output contour.
            Params.BradadexContourStruct stContours = contours.GetBradadexContourStruct();
            Params.BradadexContourStruct stParallelContours =
                parallelContours.GetBradadexContourStruct();
            // mode and distance are passed unchanged to the native function.
            int iRet = BradadexContourApi.bradadexGenParallelContourXld(
                ref stContours, 
                ref stParallelContours,
                mode,
                distance);
            // Both wrappers are updated, because both structs were passed by ref.
            contours.Update(stContours);
            parallelContours.Update(stParallelContours);
            return (ErrorInfoEnum)iRet;

        }

        /// <summary>
        /// Dispose has an empty body and releases nothing, so disposing this tool leaves every
        /// contour and image wrapper it touched unchanged.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

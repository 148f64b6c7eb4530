/*
 * Repairs and geometrically transforms fixed-point depth frames whose samples are 16-bit Z codes,
 * optionally followed by one-byte white and R, G, B planes. Region mending works in place: each
 * ROI's codes are converted to real depths, the in-range ones are averaged over eight horizontal
 * slices in parallel, and out-of-range pixels are overwritten with that mean code. The transform
 * path inverts a 2×3 affine matrix and, for every destination pixel, maps back into the source and
 * bilinearly interpolates Z and the auxiliary planes. It does this once on the CPU with
 * Parallel.For and once as a Cudafy kernel with a grid-stride loop. The managed and struct
 * overloads of the mend only unwrap their argument and reach the pointer overload, which does the
 * work.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Cudafy;
using Cudafy.Host;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BraveTro
{
    public partial class Process
    {
        #region 区域点云(深度图像)修复处理算法已完成 最近修改日期2018/2/1

        /// <summary>
        /// 深度区域(深度图像)修复(传统的对象引用类型的接口)
        /// </summary>
        /// <param name="dataFrame">图像帧数据结构体(托管类型)</param>
        /// <param name="regionTopLeftPtX">ROI顶部左坐标X数组</param>
        /// <param name="regionTopLeftPtY">ROI顶部左坐标Y数组</param>
        /// <param name="regionWidth">ROI宽度数组</param>
        /// <param name="regionHeight">ROI长度数组</param>
        /// <param name="lowThreshold">顶部和底部的低阈值数组</param>
        /// <param name="highThreshold">顶部和底部的高阈值数组</param>
        /// <param name="validPtCount">最小参与深度计算点数</param>
        /// <param name="regionOffsetX">ROI修正偏移中心点坐标X距离</param>
        /// <param name="regionOffsetY">ROI修正偏移中心点坐标Y距离</param>
        public static void PostProcessRegionMend(ManagedDataFrameFixZMapSimpleStruct dataFrame, ushort[] regionTopLeftPtX,
            ushort[] regionTopLeftPtY, ushort[] regionWidth, ushort[] regionHeight, float[] lowThreshold, float[] highThreshold, uint validPtCount,
            short regionOffsetX = 0, short regionOffsetY = 0)
        {
            // The managed frame is copied into unmanaged memory so the pointer overload can work
            // on it, and the result is copied back into dataFrame. Only then is the unmanaged
            // memory released, so the caller sees the mended depths in its own object.
            UnmanagedDataFrameFixZMapSimpleStruct unmgdFrameStruct = dataFrame.ToUnmanagedFixZMapSimple();
            PostProcessRegionMend(unmgdFrameStruct, regionTopLeftPtX, regionTopLeftPtY, regionWidth, regionHeight, lowThreshold, highThreshold, validPtCount, regionOffsetX, regionOffsetY);
            unmgdFrameStruct.CopyToManagedFixZMapSimple(dataFrame);
            unmgdFrameStruct.FreeHGlobalMemory();
        }

        /// <summary>
        /// 深度区域(深度图像)修复(传统的指针类型的接口)
        /// </summary>
        /// <param name="dataFrame">图像帧数据结构体(非托管类型)</param>
        /// <param name="regionTopLeftPtX">ROI顶部左坐标X数组</param>
        /// <param name="regionTopLeftPtY">ROI顶部左坐标Y数组</param>
        /// <param name="regionWidth">ROI宽度数组</param>
        /// <param name="regionHeight">ROI长度数组</param>
        /// <param name="lowThreshold">顶部和底部的低阈值数组</param>
        /// <param name="highThreshold">顶部和底部的高阈值数组</param>
        /// <param name="validPtCount">最小参与深度计算点数</param>
        /// <param name="regionOffsetX">ROI修正偏移中心点坐标X距离</param>
        /// <param name="regionOffsetY">ROI修正偏移中心点坐标Y距离</param>
        public static unsafe void PostProcessRegionMend(UnmanagedDataFrameFixZMapSimpleStruct dataFrame, ushort[] regionTopLeftPtX,
           ushort[] regionTopLeftPtY, ushort[] regionWidth, ushort[] regionHeight, float[] lowThreshold, float[] highThreshold, uint validPtCount,
           short regionOffsetX = 0, short regionOffsetY = 0)
        {
            // Splits the struct into its header and data pointer and does nothing else. Format
            // checking and all validation happen in the pointer overload.
            PostProcessRegionMend(dataFrame.FrameInfo, dataFrame.Data, regionTopLeftPtX, regionTopLeftPtY, regionWidth, regionHeight, lowThreshold, highThreshold, validPtCount, regionOffsetX, regionOffsetY);
        }

        /// <summary>
        /// 深度区域(深度图像)修复(传统的指针类型的接口)
        /// </summary>
        /// <param name="frameInfo">图像帧头信息</param>
        /// <param name="dataPtr">图像数据区</param>
        /// <param name="regionTopLeftPtX">ROI顶部左坐标X数组</param>
        /// <param name="regionTopLeftPtY">ROI顶部左坐标Y数组</param>
        /// <param name="regionWidth">ROI宽度数组</param>
        /// <param name="regionHeight">ROI长度数组</param>
        /// <param name="lowThreshold">顶部和底部的低阈值数组</param>
        /// <param name="highThreshold">顶部和底部的高阈值数组</param>
        /// <param name="validPtCount">最小参与深度计算点数</param>
        /// <param name="regionOffsetX">ROI修正偏移中心点坐标X距离</param>
        /// <param name="regionOffsetY">ROI修正偏移中心点坐标Y距离</param>
        public static unsafe void PostProcessRegionMend(HeadPackStructType frameInfo, byte* dataPtr, ushort[] regionTopLeftPtX,
            ushort[] regionTopLeftPtY, ushort[] regionWidth, ushort[] regionHeight, float[] lowThreshold, float[] highThreshold, uint validPtCount,
            short regionOffsetX = 0, short regionOffsetY = 0)
        {
            // Any missing or empty array, or threshold arrays whose lengths differ from each other
            // or from regionHeight, makes the call a silent no-op. The ROI loop is bounded by
            // regionTopLeftPtX.Length, so every other array must hold at least that many entries.
            if (regionTopLeftPtX == null || regionTopLeftPtX.Length == 0 ||
                regionTopLeftPtY == null || regionTopLeftPtY.Length == 0 ||
                regionWidth == null || regionWidth.Length == 0 || 
                regionHeight == null || regionHeight.Length == 0 ||
                lowThreshold == null || lowThreshold.Length == 0 ||
                highThreshold == null || highThreshold.Length == 0 ||
                highThreshold.Length != lowThreshold.Length ||
                highThreshold.Length != regionHeight.Length) return;
            // Only the FixZMapSimple layout, a plane of 16-bit Z codes, is mended; other formats
            // return with the buffer untouched.
            if (frameInfo.DataInfo.DataFormat != DataFormatType.FixZMapSimple) return;
            ushort* fixedPointPtr, fixedPointPtrNew;
            // Pixel (x, y) is addressed everywhere below as x + y * xPixResolution.
            int xPixResolution = frameInfo.DataInfo.XPixResolution;
            int yPixResolution = frameInfo.DataInfo.YPixResolution;
            // A stored code c stands for the depth c * zInc + z0, and the thresholds are compared
            // in this depth unit, not in raw codes. Example: z0 = 100 and zInc = 0.5 turn code 40
            // into depth 120.
            float z0 = frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
            float zInc = frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
            int pntCntInFrame = xPixResolution * yPixResolution;
            // Byte size of one Z code, used only to size the private copy.
            int pntPrecision = sizeof(short);
            int valPtCnt = (int)validPtCount;

            //1.提取顶部和底部图像数据到新内存中
            fixedPointPtrNew = (ushort*)dataPtr;//双精度网格化图像数据源图像的内存

            //2.缓存区拷贝图像数据
            int i1dataLen = xPixResolution * yPixResolution * pntPrecision;//图像数据长度
            //2.1 为源图像分配缓存区内存
            byte* srcMemPrt = (byte*)(void*)Marshal.AllocHGlobal(xPixResolution * yPixResolution * pntPrecision);
            //2.2拷贝 zDataPtr_t 源图像数据到 srcMemPrt 临时内存区中，从而临时存储源图像数据。
            Utils.CopyMemory((IntPtr)(void*)srcMemPrt, (IntPtr)(void*)dataPtr, (uint)i1dataLen);
            // Reads start from this private copy while writes go to dataPtr through
            // fixedPointPtrNew.
            fixedPointPtr = (ushort*)srcMemPrt;//双精度网格化图像数据缓存图像的内存

            #region 将修复的处理过程，以多ROI区域修复的方式开展修复，并将修复的数据，由临时内存兵写回到源图像内存中
            //最核心的双处理算法处理，对每个ROI区域分i1terraceCount长段处理，将每段的数据的平均值的平均值算出，最后最后由各段的平均值求平均值，
            //即为最终的平均值，使用最终的平均值，以递推的方式修正ROI中的深度数据
            //如果以这种方式修改深度图像，最终深度图像的尺寸质量仍然存在问题，于是考虑使用模糊处理的方式对ROI区域图像处理
            const int i1terraceCountTemp = 8;
            // One pass per ROI, in array order.
            for (int radius = 0; radius < regionTopLeftPtX.Length; radius++)
            {
                //将多段大小的数曲偏移数据求平均值，然后将多段的平均值求平均值并记录下来，该平均值为每个ROI中总的平均值。
                //将以该均值进行偏差阈值比较过滤，并且更新ROI区域内的深度图像数据
                #region 计算顶部层的ROI总平均值
                float[] fSums = new float[i1terraceCountTemp];
                // Each slice accumulates into its own element of fSums and iCounts, which lets the
                // eight parallel tasks run without locks.
                int[] iCounts = new int[i1terraceCountTemp];
                // The offsets shift every ROI by the same amount and the rectangle is not clipped.
                // Each shifted rectangle must therefore lie inside the frame, or the pointer reads
                // and writes leave the buffer.
                int regionTopLeftX = regionTopLeftPtX[radius] + regionOffsetX;
                int regionTopLeftY = regionTopLeftPtY[radius] + regionOffsetY;
                int regionW = regionWidth[radius];
                int regionH = regionHeight[radius];
                // Slice height is rounded up so eight slices cover the whole ROI. Example: regionH
                // = 20 gives slices of 3 rows; slice 6 is clamped to rows 18–19, and slice 7
                // starts at row 21, past the end, so it contributes nothing.
                int regionSliceH = (int)Math.Ceiling(((double)regionH) / i1terraceCountTemp);
                float highTh = highThreshold[radius];
                float lowTh = lowThreshold[radius];
                        //顶部层台阶的深度偏移均值计算
                        Parallel.For(0, i1terraceCountTemp, i1indexOffset =>
                        {
                            float fz_sum = 0;
                            int iz_count = 0;
                            int yStart = regionTopLeftY + i1indexOffset * regionSliceH;
                            // Clamps a slice to the ROI bottom. A slice that starts below it gets
                            // yEnd < yStart, and its loop does not run.
                            int yEnd = yStart + regionSliceH > regionTopLeftY + regionH ? regionTopLeftY + regionH : yStart + regionSliceH;
                            for (int y = yStart; y < yEnd; y++)
                            {
                                for (int x = regionTopLeftX; x < regionTopLeftX + regionW; x++)
                                {
                                    ushort fZPos = (ushort)((ushort)(*(fixedPointPtr + x + y * xPixResolution)));
                                    float fPos = (fZPos) * zInc + z0;
                                    // Only depths inside [lowTh, highTh], bounds included, enter
                                    // the mean; the same inclusive bounds decide below which
                                    // pixels are kept.
                                    if (fPos <= highTh && fPos >= lowTh)
                                    {
                                        fSums[i1indexOffset] += fPos;
                                        iCounts[i1indexOffset]++;
                                    }
                                }
                            }
                        });
                // Adding the slice totals gives the plain mean of all in-range pixels of the ROI,
                // each pixel weighted equally, not a mean of slice means.
                float fSum = Enumerable.Sum(fSums);
                int iCount = Enumerable.Sum(iCounts);
                // An ROI with fewer in-range pixels than validPtCount is left unchanged, as is one
                // with no in-range pixel when validPtCount is 0. Skipping also skips the pointer
                // switch at the end of the loop body.
                if (iCount == 0 || iCount < valPtCnt) continue;
                // Converts the mean depth back to a code, with the cast truncating toward zero.
                // Example: z0 = 100, zInc = 0.5 and a mean of 110.3 give 10.3 / 0.5 = 20.6, so
                // code 20.
                ushort zMeanFixPoint = (ushort)((fSum / (float)iCount - z0) / zInc);
                        //顶部层台阶的深度图像的更新
                        Parallel.For(regionTopLeftY, regionTopLeftY + regionH, y =>
                        {
                            for (int x = regionTopLeftX; x < regionTopLeftX + regionW; x++)
                            {
                                ushort fZPos = (ushort)((ushort)(*(fixedPointPtr + x + y * xPixResolution)));
                                float fPos = (fZPos) * zInc + z0;
                                // Pixels outside the thresholds get the ROI mean code, and
                                // in-range pixels are written back unchanged. Writing them back
                                // matters while the source is still the private copy.
                                if (fPos > highTh || fPos < lowTh) fZPos = zMeanFixPoint;
                                *(fixedPointPtrNew + x + y * xPixResolution) = fZPos;
                            }
                        });
                #endregion
                // Once an ROI has been mended, reads come straight from the caller's buffer. A
                // later ROI that overlaps an earlier one then computes its mean from codes already
                // replaced.
                fixedPointPtr = fixedPointPtrNew;//双精度网格化图像数据源图像的内存
            }
            #endregion

            // srcMemPrt still holds the copy's address even after fixedPointPtr was redirected, so
            // the copy is released here on every path past the format check.
            Marshal.FreeHGlobal((IntPtr)(void*)srcMemPrt);
        }
        #endregion

        #region 彩色或黑白的数组图像等比变换处理已完成 最近修改日期2019/9/7

        /// <summary>
        /// RGB图像或白光强图像插值灰度(Cpu平台)
        /// </summary>
        /// <param name="srcPtr">图像数据源内存</param>
        /// <param name="imageWidth">图像宽度</param>
        /// <param name="imageHeight">图像高度</param>
        /// <param name="indexFloatX">x坐标系浮点数</param>
        /// <param name="indexFloatY">y坐标系浮点数</param>
        /// <param name="indexValid">图像索引是否有效</param>
        /// <returns>插值灰度值</returns>
        private static unsafe byte GetInterpolationGray_Cpu(byte* srcPtr, int imageWidth, int imageHeight, float indexFloatX, float indexFloatY, bool indexValid)
        {
            // Truncates toward zero rather than flooring, so a coordinate such as -0.4 maps to
            // index 0. When indexValid is true, the caller has already placed indexX and indexY
            // inside the image.
            int indexX = indexFloatX < 0 ? (int)Math.Ceiling(indexFloatX) : (int)Math.Floor(indexFloatX);
            int indexY = indexFloatY < 0 ? (int)Math.Ceiling(indexFloatY) : (int)Math.Floor(indexFloatY);
            if (indexValid)//2X2 都有效，可以直接插值替换
            {
                byte fGrayVal00 = srcPtr[indexX + imageWidth * indexY];
                // A right or lower neighbour past the image edge is replaced by the top-left
                // sample, so the last column and row interpolate only with themselves.
                byte fGrayVal10 = !(indexX + 1 < imageWidth) ? fGrayVal00 : srcPtr[indexX + 1 + imageWidth * indexY];
                byte fGrayVal01 = !(indexY + 1 < imageHeight) ? fGrayVal00 : srcPtr[indexX + imageWidth * (indexY + 1)];
                byte fGrayVal11 = !(indexX + 1 < imageWidth && indexY + 1 < imageHeight) ? fGrayVal00 : srcPtr[(indexX + 1) + imageWidth * (indexY + 1)];
                // The bilinear weights are the fractional parts. Example: indexFloatX = 2.25, v00
                // = 100 and v10 = 200 give 0.25 * 200 + 0.75 * 100 = 125. Each row result is
                // truncated to byte before the vertical blend.
                byte fGrayVal0 = (byte)((indexFloatX - indexX) * fGrayVal10 + (indexX + 1 - indexFloatX) * fGrayVal00);
                byte fGrayVal1 = (byte)((indexFloatX - indexX) * fGrayVal11 + (indexX + 1 - indexFloatX) * fGrayVal01);
                return (byte)((indexFloatY - indexY) * fGrayVal1 + (indexY + 1 - indexFloatY) * fGrayVal0);
            }
            else if (!indexValid)//2X2 至少有一个点无效，直接使用临近点值替换
            {
                // Clamps each index to [0, size - 1], so an out-of-image coordinate takes the
                // nearest edge pixel instead of being interpolated.
                int indexX1 = 0, indexY1 = 0;
                if (indexX < 0) indexX1 = 0;
                else if (!(indexX < imageWidth)) indexX1 = imageWidth - 1;
                else indexX1 = indexX;
                if (indexY < 0) indexY1 = 0;
                else if (!(indexY < imageHeight)) indexY1 = imageHeight - 1;
                else indexY1 = indexY;
                return srcPtr[indexX1 + imageWidth * indexY1];
            }
            else return 0;
        }

        /// <summary>
        /// RGB图像或白光强图像插值灰度(Gpu平台)
        /// </summary>
        /// <param name="srcPtr">图像数据源内存</param>
        /// <param name="imageWidth">图像宽度</param>
        /// <param name="imageHeight">图像高度</param>
        /// <param name="indexFloatX">x坐标系浮点数</param>
        /// <param name="indexFloatY">y坐标系浮点数</param>
        /// <param name="indexValid">图像索引是否有效</param>
        /// <returns>插值灰度值</returns>
        [Cudafy(eCudafyType.Device)]
        private static byte GetInterpolationGray_Gpu(byte[] srcPtr, int imageWidth, int imageHeight, float indexFloatX, float indexFloatY, bool indexValid)
        {
            // Runs as a Cudafy device function on a byte array instead of a pointer. GMath
            // replaces Math, and the arithmetic otherwise matches GetInterpolationGray_Cpu step
            // for step.
            int indexX = indexFloatX < 0 ? (int)GMath.Ceiling(indexFloatX) : (int)GMath.Floor(indexFloatX);
            int indexY = indexFloatY < 0 ? (int)GMath.Ceiling(indexFloatY) : (int)GMath.Floor(indexFloatY);
            if (indexValid)//2X2 都有效，可以直接插值替换
            {
                // Same edge fallback as the CPU version: a neighbour that is past the edge takes
                // the value of v00.
                byte fGrayVal00 = srcPtr[indexX + imageWidth * indexY];
                byte fGrayVal10 = !(indexX + 1 < imageWidth) ? fGrayVal00 : srcPtr[indexX + 1 + imageWidth * indexY];
                byte fGrayVal01 = !(indexY + 1 < imageHeight) ? fGrayVal00 : srcPtr[indexX + imageWidth * (indexY + 1)];
                byte fGrayVal11 = !(indexX + 1 < imageWidth && indexY + 1 < imageHeight) ? fGrayVal00 : srcPtr[(indexX + 1) + imageWidth * (indexY + 1)];
                byte fGrayVal0 = (byte)((indexFloatX - indexX) * fGrayVal10 + (indexX + 1 - indexFloatX) * fGrayVal00);
                byte fGrayVal1 = (byte)((indexFloatX - indexX) * fGrayVal11 + (indexX + 1 - indexFloatX) * fGrayVal01);
                return (byte)((indexFloatY - indexY) * fGrayVal1 + (indexY + 1 - indexFloatY) * fGrayVal0);
            }
            else if (!indexValid)//2X2 至少有一个点无效，直接使用临近点值替换
            {
                int indexX1 = 0, indexY1 = 0;
                if (indexX < 0) indexX1 = 0;
                else if (!(indexX < imageWidth)) indexX1 = imageWidth - 1;
                else indexX1 = indexX;
                if (indexY < 0) indexY1 = 0;
                else if (!(indexY < imageHeight)) indexY1 = imageHeight - 1;
                else indexY1 = indexY;
                return srcPtr[indexX1 + imageWidth * indexY1];
            }
            else return 0;
        }

        /// <summary>
        /// 后初理变换数组(嵌入式设备中的Cpu与Ocl多指令多线程运算框架协同处理，当Win平台中未安装Ocl平台时，Cpu平台单独处理)
        /// </summary>
        /// <param name="frameInfo">图像帧信息</param>
        /// <param name="srcDataPtr">原始图像数据非托管指针</param>
        /// <param name="zArrayPtr">Z数组数据输出指针，若输入参数中为null，不输出该数据，则可以节省运行时间(T/F)</param>
        /// <param name="auxiliaryWhiteArrayPtr">辅助白图像数据输出指针，若输入参数中为null，不输出该数据，则可以节省运行时间(T/F)</param>
        /// <param name="auxiliaryRGBArrayPtr">辅助RGB图像数据输出指针，若输入参数中为null，不输出该数据，则可以节省运行时间(T/F)</param>
        /// <param name="transformMatrix">矩阵变换数组矩阵支持(缩放(倍数)、平移(像素)、旋转(角度、顺时针为正、逆时针为负))</param>
        private static unsafe bool PostProcessTransformImage_Cpu(HeadPackStructType frameInfo, byte* srcDataPtr,
            byte* zArrayPtr, byte* auxiliaryWhiteArrayPtr, byte* auxiliaryRGBArrayPtr, float[] transformMatrix)
        {
            // Returns false, with every buffer untouched, unless the frame is FixZMapSimple; past
            // that check the result is always true.
            bool bRet = true;
            if (frameInfo.DataInfo.DataFormat != DataFormatType.FixZMapSimple) return false;

            //1.从输入参数中提取相应的结构体
            int imageWidth = frameInfo.DataInfo.XPixResolution;
            int imageHeight = frameInfo.DataInfo.YPixResolution;
            bool hasAuxiliaryWhiteImage = frameInfo.HasAuxiliaryWhiteImage;
            bool hasAuxiliaryRGBImage = frameInfo.HasAuxiliaryRGBImage;
            //2.提取图像数据
            //2.1分配数据
            int i1PntCntInFrame = imageWidth * imageHeight;//一帧数据的像素点数
            // The buffer size follows the frame layout: 2 bytes of Z per pixel, then 1 byte of
            // white if present, then three 1-byte R, G, B planes if present. Example: 640 × 480
            // with both gives 614400 + 307200 + 921600 = 1843200 bytes.
            int i1dataLen = i1PntCntInFrame * sizeof(short);//分配所有图像需要的内存数
            if (hasAuxiliaryWhiteImage) i1dataLen += (i1PntCntInFrame);
            if (hasAuxiliaryRGBImage) i1dataLen += (3 * i1PntCntInFrame);
            ushort* srcZPtr = (ushort*)srcDataPtr;
            byte* srcWhiteImagePtr = !hasAuxiliaryWhiteImage ? (byte*)(0) : (byte*)(srcDataPtr + sizeof(short) * i1PntCntInFrame);
            // The R plane follows the white plane when there is one and otherwise starts right
            // after Z; G and B follow R at one plane each. An absent plane gets a null pointer.
            byte* srcRImagePtr = !hasAuxiliaryRGBImage ? (byte*)(0) : (byte*)(srcWhiteImagePtr != (byte*)0 ? srcDataPtr + sizeof(short) * i1PntCntInFrame + i1PntCntInFrame : srcDataPtr + sizeof(short) * i1PntCntInFrame);
            byte* srcGImagePtr = !hasAuxiliaryRGBImage ? (byte*)(0) : (byte*)(srcRImagePtr + i1PntCntInFrame);
            byte* srcBImagePtr = !hasAuxiliaryRGBImage ? (byte*)(0) : (byte*)(srcRImagePtr + i1PntCntInFrame + i1PntCntInFrame);
            
            //3.为处理后的图像分配缓存区，用于保存处理后的图像
            byte* dstImagePtr = (byte*)(void*)Marshal.AllocHGlobal(i1dataLen);
            ushort* dstZPtr = (ushort*)dstImagePtr;
            // The destination planes use the same offsets as the source, so the whole buffer can
            // be copied back in one block.
            byte* dstWhiteImagePtr = !hasAuxiliaryWhiteImage ? (byte*)(0) : (byte*)(dstImagePtr + sizeof(short) * i1PntCntInFrame);
            byte* dstRImagePtr = !hasAuxiliaryRGBImage ? (byte*)(0) : (byte*)(dstWhiteImagePtr != (byte*)0 ? dstImagePtr + sizeof(short) * i1PntCntInFrame + i1PntCntInFrame : dstImagePtr + sizeof(short) * i1PntCntInFrame);
            byte* dstGImagePtr = !hasAuxiliaryRGBImage ? (byte*)(0) : (byte*)(dstRImagePtr + i1PntCntInFrame);
            byte* dstBImagePtr = !hasAuxiliaryRGBImage ? (byte*)(0) : (byte*)(dstRImagePtr + i1PntCntInFrame + i1PntCntInFrame);

            //4.求变换矩阵
            Matrix matrix = new Matrix(transformMatrix[0], transformMatrix[2], transformMatrix[1], transformMatrix[3], transformMatrix[4], transformMatrix[5]);
            // Mapping runs backward: each destination pixel looks up where it came from, so every
            // output pixel gets exactly one value.
            matrix.Invert();//进行矩阵求逆获得反变换矩阵
            float[] invTransformMatrix = matrix.Elements;
            float invTransformMatrixM11 = invTransformMatrix[0];
            // Elements are in the order M11, M12, M21, M22, Dx, Dy.
            float invTransformMatrixM12 = invTransformMatrix[1];
            float invTransformMatrixM21 = invTransformMatrix[2];
            float invTransformMatrixM22 = invTransformMatrix[3];
            float invTransformMatrixDx = invTransformMatrix[4];
            float invTransformMatrixDy = invTransformMatrix[5];

            //5.按像素点进行矩阵变换
            #region 矩阵变换处理

            #region Cpu多线程setp1：由于矩阵运算不复杂多，不考虑分割为多线程进行

            //计算Z数据
            //注：CPU上由于不涉及到同时在内存中绘制图像，故，不受多线程多GDI执行时的线程安全问题的影响，
            //有关线程安全的问题只在GPU是才发生，矩阵变换运算和绘图操作和使用矩阵变换操作都是特有的共享资源
#pragma warning disable 0162
            Parallel.For(0,
            imageHeight,
           indexHeight =>
           {
               // Each iteration writes only its own destination pixel and reads only the separate
               // source buffer, so rows can run in parallel without locks.
               for (int indexWidth = 0; indexWidth < imageWidth; indexWidth++)
               {
                   int currXNew = (int)indexWidth;
                   int currYNew = (int)indexHeight;//0：上下反射;1：左右反射;2：无反射
                   //注：在GDI+中由于一个窗体多个GDI同时使用，1号GDI会将0号GDI的属性变量覆盖，故，不能在blockIdx与blockDim的构成的运算空间中的各运行线程
                   //    内重新定义矩阵对象进行图像变换，只能将重新定义的矩阵对象各元素值传入到各个运算线程中单图像变换处理，否则图像变换无效表现出来的结果就是
                   //    原图像数据不变。
                   float indexFloatX1 = (currXNew) * invTransformMatrixM11 + (currYNew) * invTransformMatrixM21 + invTransformMatrixDx;
                   // Uses the GDI+ row-vector form: source x = x·M11 + y·M21 + Dx and source y =
                   // x·M12 + y·M22 + Dy. Example: a pure 2× scale inverts to 0.5, so destination
                   // (10, 4) reads source (5, 2).
                   float indexFloatY1 = (currXNew) * invTransformMatrixM12 + (currYNew) * invTransformMatrixM22 + invTransformMatrixDy;
                   int indexX = indexFloatX1 < 0 ? (int)Math.Ceiling(indexFloatX1) : (int)Math.Floor(indexFloatX1);
                   int indexY = indexFloatY1 < 0 ? (int)Math.Ceiling(indexFloatY1) : (int)Math.Floor(indexFloatY1);
                   // This tests only the top-left cell of the 2×2 neighbourhood; the other three
                   // neighbours are checked one by one below.
                   bool indexValid = indexX >= 0 && indexY >= 0 && indexX < imageWidth && indexY < imageHeight;
                   // Zero Z marks an invalid point. If the top-left sample is 0 or outside the
                   // image, the destination gets 0.
                   if (indexValid && srcZPtr[indexX + indexY * imageWidth] != 0)//Z偏移修正失败判为无效点
                   {
                       ushort fGrayVal00 = *(srcZPtr + indexX + imageWidth * indexY);
                       // A neighbour that is outside the image or 0 is replaced by v00, so invalid
                       // points do not pull the result toward zero. Example: at x = 10.5 with v00
                       // = 1000 and v10 = 0, v10 becomes 1000 and the row value stays 1000 instead
                       // of 500.
                       ushort fGrayVal10 = !(indexX + 1 < imageWidth && *(srcZPtr + indexX + 1 + imageWidth * indexY) != 0) ? fGrayVal00 : *(srcZPtr + indexX + 1 + imageWidth * indexY);
                       ushort fGrayVal01 = !(indexY + 1 < imageHeight && *(srcZPtr + indexX + imageWidth * (indexY + 1)) != 0) ? fGrayVal00 : *(srcZPtr + indexX + imageWidth * (indexY + 1));
                       ushort fGrayVal11 = !(indexX + 1 < imageWidth && indexY + 1 < imageHeight && *(srcZPtr + indexX + 1 + imageWidth * (indexY + 1)) != 0) ? fGrayVal00 : *(srcZPtr + indexX + 1 + imageWidth * (indexY + 1));
                       // The horizontal blend comes first and the vertical blend second; each
                       // stage truncates to ushort.
                       ushort fGrayVal0 = (ushort)((indexFloatX1 - indexX) * fGrayVal10 + (indexX + 1 - indexFloatX1) * fGrayVal00);
                       ushort fGrayVal1 = (ushort)((indexFloatX1 - indexX) * fGrayVal11 + (indexX + 1 - indexFloatX1) * fGrayVal01);
                       *(dstZPtr + currXNew + imageWidth * currYNew) = (ushort)((indexFloatY1 - indexY) * fGrayVal1 + (indexY + 1 - indexFloatY1) * fGrayVal0);
                   }
                   else *(dstZPtr + currXNew + imageWidth * currYNew) = 0;

                   //计算辅助数据
                   if (hasAuxiliaryWhiteImage)
                   { *(dstWhiteImagePtr + currXNew + imageWidth * currYNew) = GetInterpolationGray_Cpu(srcWhiteImagePtr, imageWidth, imageHeight, indexFloatX1, indexFloatY1, indexValid); }
                   // Auxiliary planes use the bounds-only validity, not the Z zero test. They
                   // therefore receive interpolated or edge values even where Z is set to 0.
                   if (hasAuxiliaryRGBImage)
                   {
                       *(dstRImagePtr + currXNew + imageWidth * currYNew) = GetInterpolationGray_Cpu(srcRImagePtr, imageWidth, imageHeight, indexFloatX1, indexFloatY1, indexValid);
                       *(dstGImagePtr + currXNew + imageWidth * currYNew) = GetInterpolationGray_Cpu(srcGImagePtr, imageWidth, imageHeight, indexFloatX1, indexFloatY1, indexValid);
                       *(dstBImagePtr + currXNew + imageWidth * currYNew) = GetInterpolationGray_Cpu(srcBImagePtr, imageWidth, imageHeight, indexFloatX1, indexFloatY1, indexValid);
                   }
               }
           });
#pragma warning restore 0162
            #endregion
            #endregion

            //6.处理后的数据写回缓存中
            Utils.CopyMemory((IntPtr)(void*)srcDataPtr, (IntPtr)(void*)dstImagePtr, (uint)i1dataLen);
            // The caller's frame buffer is overwritten in place with the whole transformed buffer;
            // the optional output pointers then receive copies of individual planes.
            if (zArrayPtr != (byte*)0) Utils.CopyMemory((IntPtr)(void*)zArrayPtr, (IntPtr)(void*)dstImagePtr, (uint)(sizeof(short) * i1PntCntInFrame));
            if (auxiliaryWhiteArrayPtr != (byte*)0) Utils.CopyMemory((IntPtr)(void*)auxiliaryWhiteArrayPtr, (IntPtr)(void*)dstWhiteImagePtr, (uint)i1PntCntInFrame);
            // R, G and B are copied as one block of 3 × pixel-count bytes because the three planes
            // are contiguous in the destination buffer.
            if (auxiliaryRGBArrayPtr != (byte*)0) Utils.CopyMemory((IntPtr)(void*)auxiliaryRGBArrayPtr, (IntPtr)(void*)dstRImagePtr, 3 * (uint)i1PntCntInFrame);

            // The temporary buffer is released only after all copies out of it are done.
            Marshal.FreeHGlobal((IntPtr)(void*)dstImagePtr);
            return bRet;
        }

        /// <summary>
        /// 后初理变换数组(Cuda平台专用)
        /// </summary>
        /// <param name="imageWidth">图像宽度(T)</param>
        /// <param name="imageHeight">图像高度(T)</param>
        /// <param name="transformMatrixInv">矩阵变换数组矩阵支持(缩放(倍数)、平移(像素)、旋转(角度、顺时针为正、逆时针为负))(MC)</param>
        /// <param name="hasAuxiliaryWhiteImage">是否有白光图像(MC)</param>
        /// <param name="hasAuxiliaryRGBImage">是否有彩色图像(MC)</param>
        /// <param name="srcZPtr">L系统Z图像数据源内存(G/C)</param>
        /// <param name="srcWhitePtr">L系统White图像数据源内存(G/C)</param>
        /// <param name="srcRPtr">L系统R图像数据源内存(G/C)</param>
        /// <param name="srcGPtr">L系统G图像数据源内存(G/C)</param>       
        /// <param name="srcBPtr">L系统B图像数据源内存(G/C)</param>
        /// <param name="dstZPtr">L系统Z图像数据目标内存(G/C)</param>
        /// <param name="dstWhitePtr">L系统White图像数据目标内存(G/C)</param>
        /// <param name="dstRPtr">L系统R图像数据目标内存(G/C)</param>
        /// <param name="dstGPtr">L系统G图像数据目标内存(G/C)</param>
        /// <param name="dstBPtr">L系统B图像数据目标内存(G/C)</param>
        [Cudafy]
        private static void PostProcessTransformImage_Gpu(GThread thread, int imageWidth, int imageHeight, float[] transformMatrixInv, int hasAuxiliaryWhiteImage, int hasAuxiliaryRGBImage,
            ushort[] srcZPtr, byte[] srcWhitePtr, byte[] srcRPtr, byte[] srcGPtr, byte[] srcBPtr,
            ushort[] dstZPtr, byte[] dstWhitePtr, byte[] dstRPtr, byte[] dstGPtr, byte[] dstBPtr)
        {
            // Grid-stride loop: each thread starts at its global index and advances by the total
            // thread count until all pixels are covered. Example: blockDim 256 and gridDim 4 give
            // a step of 1024, so thread 5 of block 1 handles pixels 261, 1285, 2309 and so on.
            int i1globalIndex = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int i1globalIndexStep = thread.blockDim.x * thread.gridDim.x;
            int i1allCount = imageWidth * imageHeight;
            // Index 2 multiplies the row coordinate and index 1 feeds the Y result. An array in
            // Matrix.Elements order (M11, M12, M21, M22, Dx, Dy) therefore yields the same mapping
            // as the CPU path, whatever the local names suggest.
            float transformMatrixInvM11_r1 = transformMatrixInv[0]; float transformMatrixInvM12_r1 = transformMatrixInv[2];
            float transformMatrixInvM21_r1 = transformMatrixInv[1]; float transformMatrixInvM22_r1 = transformMatrixInv[3];
            float transformMatrixInvDx_r1 = transformMatrixInv[4]; float transformMatrixInvDy_r1 = transformMatrixInv[5];
            while (i1globalIndex < i1allCount)//显式for并行化
            {
                int currXNew = i1globalIndex % imageWidth;
                // Advancing the index right after reading the coordinates is harmless, since
                // currXNew and currYNew already hold this pixel.
                int currYNew = i1globalIndex / imageWidth; i1globalIndex += i1globalIndexStep;//0：上下反射;1：左右反射;2：无反射
                //注：在GDI+中由于一个窗体多个GDI同时使用，1号GDI会将0号GDI的属性变量覆盖，故，不能在blockIdx与blockDim的构成的运算空间中的各运行线程
                //    内重新定义矩阵对象进行图像变换，只能将重新定义的矩阵对象各元素值传入到各个运算线程中单图像变换处理，否则图像变换无效表现出来的结果就是
                //    原图像数据不变。
                float indexFloatX1 = (currXNew) * transformMatrixInvM11_r1 + (currYNew) * transformMatrixInvM12_r1 + transformMatrixInvDx_r1;
                float indexFloatY1 = (currXNew) * transformMatrixInvM21_r1 + (currYNew) * transformMatrixInvM22_r1 + transformMatrixInvDy_r1;
                // Flooring differs from the CPU path's truncation toward zero. A source coordinate
                // between -1 and 0 is invalid here but maps to index 0 on the CPU, so the first
                // row and column can differ between the two platforms.
                int indexX = (int)GMath.Floor(indexFloatX1); int indexY = (int)GMath.Floor(indexFloatY1);
                bool indexValid = indexX >= 0 && indexY >= 0 && indexX < imageWidth && indexY < imageHeight;
                // Same rules as the CPU path: a zero or out-of-image top-left sample gives 0, and
                // zero or missing neighbours fall back to v00.
                if (indexValid && srcZPtr[indexX + indexY * imageWidth] != 0)//Z偏移修正失败判为无效点
                {
                    ushort fGrayVal00 = srcZPtr[indexX + imageWidth * indexY];
                    ushort fGrayVal10 = !(indexX + 1 < imageWidth && srcZPtr[indexX + 1 + imageWidth * indexY] != 0) ? fGrayVal00 : srcZPtr[indexX + 1 + imageWidth * indexY];
                    ushort fGrayVal01 = !(indexY + 1 < imageHeight && srcZPtr[indexX + imageWidth * (indexY + 1)] != 0) ? fGrayVal00 : srcZPtr[indexX + imageWidth * (indexY + 1)];
                    ushort fGrayVal11 = !(indexX + 1 < imageWidth && indexY + 1 < imageHeight && srcZPtr[(indexX + 1) + imageWidth * (indexY + 1)] != 0) ? fGrayVal00 : srcZPtr[(indexX + 1) + imageWidth * (indexY + 1)];
                    ushort fGrayVal0 = (ushort)((indexFloatX1 - indexX) * fGrayVal10 + (indexX + 1 - indexFloatX1) * fGrayVal00);
                    ushort fGrayVal1 = (ushort)((indexFloatX1 - indexX) * fGrayVal11 + (indexX + 1 - indexFloatX1) * fGrayVal01);
                    dstZPtr[currXNew + imageWidth * currYNew] = (ushort)((indexFloatY1 - indexY) * fGrayVal1 + (indexY + 1 - indexFloatY1) * fGrayVal0);
                }
                else dstZPtr[currXNew + imageWidth * currYNew] = 0;

                //计算辅助数据
                if (hasAuxiliaryWhiteImage != 0)
                { dstWhitePtr[currXNew + imageWidth * currYNew] = GetInterpolationGray_Gpu(srcWhitePtr, imageWidth, imageHeight, indexFloatX1, indexFloatY1, indexValid); }
                // The flags are ints rather than bools, and any nonzero value enables a plane;
                // arrays for disabled planes are never indexed.
                if (hasAuxiliaryRGBImage != 0)
                {
                    // Each colour plane is interpolated separately from the same source
                    // coordinates, so R, G and B stay aligned with the Z result.
                    dstRPtr[currXNew + imageWidth * currYNew] = GetInterpolationGray_Gpu(srcRPtr, imageWidth, imageHeight, indexFloatX1, indexFloatY1, indexValid);
                    dstGPtr[currXNew + imageWidth * currYNew] = GetInterpolationGray_Gpu(srcGPtr, imageWidth, imageHeight, indexFloatX1, indexFloatY1, indexValid);
                    dstBPtr[currXNew + imageWidth * currYNew] = GetInterpolationGray_Gpu(srcBPtr, imageWidth, imageHeight, indexFloatX1, indexFloatY1, indexValid);
                }
            }
        }
        #endregion
    }
}

/*
 * Computes the volume between a calibrated height image and a base plane, inside an optional
 * rectangular ROI. Execute checks a license feature, reads the image's calibration transforms,
 * reduces the ROI to a polygon and a clamped bounding box, and copies the height and mask pixels
 * into managed arrays. It then visits each pixel of the box, converts it to a calibrated 3D point,
 * and takes its signed distance to the plane. Pixels on the chosen side and at or above the
 * threshold add their distance times the pixel area and are marked in the diagnostic image.
 * Failures come back in Message, including any exception thrown during the calculation.
 */
using System;
using System.Runtime.Serialization;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro3D;
using System.Runtime.InteropServices;

//添加授权管理类
using Algorithm.License;

namespace ELLEVEL
{
    public class VolumeCalculator_Process : CogSerializableChangedEventBase, ICloneable
    {
        // 绑定授权码
        private int _featureCode = 2048;

        // reference授权管理类
        private LicenseService _licenseManager = LicenseService.Instance;


        //以下这些才是流程，详细的处理流程已包含其中
        public VolumeCalculator_Process()
        {
        }

        /// <summary>
        /// This constructor supports the Clone method
        /// </summary>
        public VolumeCalculator_Process(VolumeCalculator_Process other)
        {
        }

        // Constructor for deserialization
        private VolumeCalculator_Process(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region ICloneable Members

        /// <summary>
        /// The copy constructor copies nothing, so a clone matches a newly built instance.
        /// </summary>
        public object Clone()
        {
            return (new VolumeCalculator_Process(this));
        }
        #endregion

        #region Public Members
        
        //计算高度图相对基准平面的体积
        public VolumeCalculator_Result Execute(CogImage16Range image, Cog3DPlane basePlane, double heightMinThreshold, int roiType, CogRectangle roi, int calculateMethod)
        {
            // Early returns leave the result with zero counts and zero volume, plus a message.
            VolumeCalculator_Result result = new VolumeCalculator_Result();//计算结果
            result.Message = "";
            result.Volume = 0;
            result.TotalPixels = 0;
            result.UsedPixels = 0;

            // Only a return value of exactly 1 for the feature code allows the run; any other
            // value returns a non-empty message, which the tool reports as Error.
            if (1 != this._licenseManager.GetFeatureData(_featureCode))
            {
                string message = "使用期限已到";
                result.Message = message;
                return result;
            }

            if (image == null)
            {
                result.Message = "Input image is null!";
                return result;
            }

            // Any exception turns into the message, and counts summed before the throw stay in the
            // result.
            try
            {
                //获取input图片的角度信息
                ICogTransform2D transform2d = image.GetTransform(CogImageSpaceConstants.CalibratedImageSpace,
                                    CogImageSpaceConstants.RawPixelSpace);

                double mappedX0 = 0;
                double mappedX1 = 0;
                double mappedY0 = 0;
                double mappedY1 = 0;

                // Maps calibrated (0,0) and (0,1) to raw pixels. If the second point lands on a
                // lower row, for example rows 100 and 99.5, raw Y runs against calibrated Y, so
                // scaleY is negated.
                transform2d.MapPoint(0, 0, out mappedX0, out mappedY0);
                transform2d.MapPoint(0, 1, out mappedX1, out mappedY1);

                //获取input图片的比例信息和平移信息
                Cog3DTransformLinear transform3d = image.GetTransform3D(CogImageSpaceConstants.CalibratedImageSpace,
                                    CogImageSpaceConstants.RawPixelSpace) as Cog3DTransformLinear;

                //比例scale
                double scaleZ = transform3d.GetMatrix().ScaleZ;
                double scaleX = transform3d.GetMatrix().ScaleX;
                double scaleY = transform3d.GetMatrix().ScaleY;

                //如果图片角度绕x轴顺时针旋转180度，绕z轴顺时针旋转180度，需要将Y轴比例反正
                if (mappedY1 < mappedY0)
                    scaleY *= -1;

                //平移things
                double transX = transform3d.Translation.X;
                double transY = transform3d.Translation.Y;
                double transZ = transform3d.Translation.Z;

                //初始化位置信息
                int x0 = 0;
                // With no ROI, the box is the whole image.
                int y0 = 0;
                int xRight = image.Width;
                int yLeft = image.Height;

                // The minimums start at the image size and the maximums at 0, so the first ROI
                // corner replaces both.
                double xMin = image.Width;
                double yMin = image.Height;
                double xMax = 0;
                double yMax = 0;

                CogPolygon p = new CogPolygon();


                //如果ROI选项不为0，即已选中ROI区域
                if (roiType > 0)
                {
                    //获取ROI区域存储的位置信息
                    double left = roi.X;
                    double right = roi.X + roi.Width;
                    double top = roi.Y;
                    double bottom = roi.Y + roi.Height;

                    //将区域四个点的坐标信息单独保存到四个点数组里面
                    double[] xArray = new double[4];
                    double[] yArray = new double[4];

                    //获代表取ROI所在坐标系的角度信息，并落实到每个x，y坐标点中
                    var tRoi = image.GetTransform(roi.CoordinateSpaceName, roi.SelectedSpaceName);
                    tRoi.MapPoint(left, top, out xArray[0], out yArray[0]);
                    tRoi.MapPoint(left, bottom, out xArray[1], out yArray[1]);
                    tRoi.MapPoint(right, bottom, out xArray[2], out yArray[2]);
                    tRoi.MapPoint(right, top, out xArray[3], out yArray[3]);

                    //遍历所有点，保存x，y值
                    for (int i = 0; i < 4; i++)
                    {
                        p.AddVertex(xArray[i], yArray[i], i);

                        if (xArray[i] < xMin)
                            xMin = xArray[i];

                        if (xArray[i] > xMax)
                            xMax = xArray[i];

                        if (yArray[i] < yMin)
                            yMin = yArray[i];

                        if (yArray[i] > yMax)
                            yMax = yArray[i];
                    }

                    // The clamp keeps the loop indices inside the pixel arrays.
                    if (xMin < 0)
                        xMin = 0;
                    if (xMax > image.Width)
                        xMax = image.Width;
                    if (yMin < 0)
                        yMin = 0;
                    if (yMax > image.Height)
                        yMax = image.Height;

                    // The casts truncate. For example, xMin 10.7 and xMax 50.9 give x0 = 10 and
                    // xRight = 50, so columns 10 to 49 are visited.
                    x0 = (int)xMin;
                    y0 = (int)yMin;
                    xRight = (int)xMax;
                    yLeft = (int)yMax;
                }

                // Access pixel data directly for performance,将图片所有的像素信息拷贝到一维数组里面
                CogImage16Grey heightImg = image.GetPixelData();

                ICogImage16PixelMemory heightImgMem = heightImg.Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, heightImg.Width, heightImg.Height);

                IntPtr heightScan0 = heightImgMem.Scan0;
                int heightStride = heightImgMem.Stride;
                int heightImgWidth = heightImgMem.Width;
                int heightImgHeight = heightImgMem.Height;
                Int16[] heightArray = new Int16[heightStride * heightImgHeight];
                Marshal.Copy(heightScan0, heightArray, 0, heightArray.Length);

                // A mask value other than 0 marks a valid height pixel.
                CogImage8Grey maskImg = image.GetMaskData();
                ICogImage8PixelMemory maskImgMem = maskImg.Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, maskImg.Width, maskImg.Height);
                IntPtr maskScan0 = maskImgMem.Scan0;
                int maskStride = maskImgMem.Stride;
                int maskImgWidth = maskImgMem.Width;
                int maskImgHeight = maskImgMem.Height;
                Byte[] maskArray = new Byte[maskStride * maskImgHeight];
                Marshal.Copy(maskScan0, maskArray, 0, maskArray.Length);
                
                //We'll create an image that shows which pixels are used for the volume
                //
                // Pixel codes: 15 = used, 7 = not used
                const int DiagPixelCodeOffset = 7;
                const int GoodDiagPixelCode = 8 + DiagPixelCodeOffset;
                const int BadDiagPixelCode = 0 + DiagPixelCodeOffset;

                int pxlCntsStride = 0;
                IntPtr pxlCntScan0 = IntPtr.Zero;
                ICogImage8PixelMemory pixelCountsDiagImg = null;

                //分配诊断图片
                if ((xRight > x0) && (yLeft > y0))
                {
                    result.PixelCountsDiagImage = new CogImage8Grey(xRight - x0, yLeft - y0);

                    pixelCountsDiagImg = result.PixelCountsDiagImage.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, result.PixelCountsDiagImage.Width, result.PixelCountsDiagImage.Height);

                    pxlCntsStride = pixelCountsDiagImg.Stride;
                    int pxlCntsHeight = pixelCountsDiagImg.Height;
                    pxlCntScan0 = pixelCountsDiagImg.Scan0;
                }
                
                // With roiType 0, the box is the full image, so the check only skips empty boxes.
                if (((roiType == 0) || ((xRight > x0) && (yLeft > y0))))
                {
                    double ptX = 0;
                    double ptY = 0;
                    double ptZ = 0;
                    double absScaleX = Math.Abs(scaleX);
                    double absScaleY = Math.Abs(scaleY);
                    double normX = basePlane.Normal.X;
                    double normY = basePlane.Normal.Y;
                    double normZ = basePlane.Normal.Z;

                    // The normal is scaled to unit length so that z1 below is a true distance; a
                    // zero normal ends the run.
                    double norm = Math.Sqrt(normX * normX + normY * normY + normZ * normZ);

                    if (norm == 0)
                    {
                        result.Message = "Input normal is null!";
                        if (pixelCountsDiagImg != null)
                            pixelCountsDiagImg.Dispose();
                        return result;
                    }
                    normX /= norm;
                    normY /= norm;
                    normZ /= norm;

                    //得到平面公式中的d
                    double d = -basePlane.Offset / norm;
                    double z1 = 0;
                    unsafe
                    {
                        byte* pxlCntPtr = (byte*)pxlCntScan0;

                        //遍历所有图片中的坐标点
                        for (int y = y0; y < yLeft; y++)
                        {
                            int offsetHeightImg = y * heightStride;
                            int offsetMaskImg = y * maskStride;

                            // Diagnostic rows and columns are relative to the box origin (x0, y0).
                            byte* pxlCntRowPtr = pxlCntPtr + (y - y0) * pxlCntsStride;

                            for (int x = x0; x < xRight; x++)
                            {
                                // A pixel counts as inside the ROI when its distance to the
                                // polygon is below 0.
                                bool useRoiPixel = (roiType == 0) || (p.DistanceToPoint(x, y) < 0);

                                if (useRoiPixel)
                                {
                                    //判断当前像素点是否有效，如果mask图片中的像素不为0，则当前像素有效
                                    if (maskArray[offsetMaskImg + x] != 0)
                                    {
                                        // TotalPixels counts each valid pixel in the ROI, whether
                                        // or not it passes the threshold.
                                        result.TotalPixels++;//计算总有效像素个数

                                        ptX = (x) * scaleX + transX;
                                        ptY = (y) * scaleY + transY;

                                        //heightImg中保存的是高度信息
                                        ptZ = ((ushort)heightArray[offsetHeightImg + x]) * scaleZ + transZ;

                                        //计算当前像素点在图片平面上的高度
                                        z1 = normX * ptX + normY * ptY + normZ * ptZ + d;

                                        // calculateMethod 0 keeps only points above the plane (z1
                                        // > 0); any other value keeps z1 <= 0. For example, with
                                        // threshold 0.5, z1 = 0.7 passes for method 0 and z1 =
                                        // -0.7 passes for method 1.
                                        if ((Math.Abs(z1) >= heightMinThreshold) && ((z1 > 0) == (calculateMethod == 0)))
                                        {

                                            // Each used pixel adds a column: its distance to the
                                            // plane times the absolute pixel footprint
                                            // |scaleX|·|scaleY|.
                                            result.Volume += Math.Abs(z1) * absScaleX * absScaleY;
                                            result.UsedPixels++;
                                            pxlCntRowPtr[x - x0] = GoodDiagPixelCode;
                                        }
                                        else
                                        {
                                            pxlCntRowPtr[x - x0] = BadDiagPixelCode;
                                        }
                                    }
                                    else
                                    {
                                        pxlCntRowPtr[x - x0] = BadDiagPixelCode;
                                    }
                                }
                                else
                                {
                                    pxlCntRowPtr[x - x0] = BadDiagPixelCode;
                                }
                            }
                        }
                    }//$unsafe
                }

                // The pixel memory is released only after all rows are written.
                if (pixelCountsDiagImg != null)
                    pixelCountsDiagImg.Dispose();

                // With no ROI, both offsets stay 0.
                result.OffsetX = x0;
                result.OffsetY = y0;
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
            }

            return result;
        }

        #endregion       
    }
}

/*
 * Wraps a native image classifier as a VisionPro serializable tool. Execute checks the license and
 * can crop the input to a rectangle. It builds the engine on first use from ClsModelPath and the
 * tool settings, then hands the pixel buffer to the engine. The returned label and score become a
 * coloured graphic label inside a ClassifyToolResults. Each property setter raises OnChanged with
 * one Sf bit flag, and the engine, once created, is cached in the ClassifyEngine property for
 * later calls. A failed license check, a null model path or an unsupported image type is reported
 * only through ClassifyToolResults.Message; other failures are thrown.
 */
using System;
using System.Drawing;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ImageProcessing;
using System.Runtime.Serialization;
using System.IO;
using System.ComponentModel;
using System.Drawing.Imaging;
using Algorithm.License;

namespace ELLEVEL
{
    /// <summary>
    /// 分类工具
    /// </summary>
    [Serializable]
    public class Classify : Cognex.VisionPro.Implementation.CogSerializableChangedEventBase, ICloneable
    {
        /// <summary>
        /// 初始化分类工具
        /// </summary>
        public Classify()
        {
            // Defaults are four for the kernel count, which becomes the engine's CPU thread count,
            // GPU use on, and both display flags on. The model path and engine start null, so
            // Execute reports a missing path until ClsModelPath is set.
            _processKernel = 4;
            _isDisplayROIRegion = true;
            _isDisplayLabel = true;
            _isOpenGpu = true;
        }
        /// <summary>
        /// 拷贝构造函数
        /// </summary>
        /// <param name="other"></param>
        public Classify(Classify other)
        {
            _processKernel = other._processKernel;
            _isDisplayROIRegion = other._isDisplayROIRegion;
            _isDisplayLabel = other._isDisplayLabel;
            _isOpenGpu = other._isOpenGpu;
        }

        /// <summary>
        /// Constructor for deserialized data.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private Classify(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {

        }
        #region Property
        /// <summary>
        /// 设置推理测试引擎
        /// </summary>
        public ClassifyEngine ClassifyEngine
        {
            get
            {
                return _Engine;
            }
            set
            {
                // Engines are compared by reference. Assigning null makes the next Execute build a
                // fresh engine from the current model path and settings.
                if (value != _Engine)
                {
                    _Engine = value;
                    OnChanged(SfClassifyEngine);
                }
            }
        }

        /// <summary>
        /// 分类模型路径
        /// </summary>
        public string ClsModelPath
        {
            get
            {
                return _clsModelPath;
            }
            set
            {
                // Changing the path after an engine exists does not reload the model, because
                // Execute only builds an engine while ClassifyEngine is null.
                if (value != _clsModelPath)
                {
                    _clsModelPath = value;
                    OnChanged(SfClsModelPath);
                }
            }
        }

        /// <summary>
        /// This value is handed to the engine as its CPU thread count, the fourth ClassifyParameter
        /// argument, at the moment Execute builds the engine.
        /// </summary>
        public ushort ProcessKernel
        {
            get
            {
                return _processKernel;
            }
            set
            {
                if (value != _processKernel)
                {
                    _processKernel = value;
                    OnChanged(SfProcessKernel);
                }
            }
        }

        public bool IsOpenGPU
        {
            get
            {
                return _isOpenGpu;
            }
            set
            {
                if (value != _isOpenGpu)
                {
                    _isOpenGpu = value;
                    OnChanged(SfIsOpenGPU);
                }
            }
        }
        /// <summary>
        /// 是否显示ROI区域选中框
        /// </summary>
        public bool IsDisplayROIRegion
        {
            get
            {
                return _isDisplayROIRegion;
            }
            set
            {
                if (value != _isDisplayROIRegion)
                {
                    _isDisplayROIRegion = value;
                    OnChanged(SfIsDisplayROIRegion);
                }
            }
        }
        /// <summary>
        /// 是否显示结果标签
        /// </summary>
        public bool IsDisplayLabel
        {
            get
            {
                return _isDisplayLabel;
            }
            set
            {
                if (value != _isDisplayLabel)
                {
                    _isDisplayLabel = value;
                    OnChanged(SfIsDisplayLabel);
                }
            }
        }
        #endregion
        #region Const StataFlags
        /// <summary>
        /// 分类模型路径
        /// </summary>
        public const long SfClsModelPath = (1 << 0);
        /// <summary>
        /// 推理模型
        /// </summary>
        public const long SfClassifyEngine = (1 << 1);
        /// <summary>
        /// Each flag is a distinct bit (1, 2, 4, 8, 16, 32), so several changes can be combined in
        /// one mask. SfNextSf (64) is the first bit left free.
        /// </summary>
        public const long SfProcessKernel = (1 << 2);
        /// <summary>
        /// 是否开启GPU
        /// </summary>
        public const long SfIsOpenGPU = (1 << 3);
        /// <summary>
        /// 是否显示ROI区域选中框
        /// </summary>
        public const long SfIsDisplayROIRegion = (1 << 4);
        /// <summary>
        /// 是否显示结果标签
        /// </summary>
        public const long SfIsDisplayLabel = (1 << 5);
        /// <summary>
        /// next free flag bit
        /// </summary>
        protected const long SfNextSf = (1 << 6);
        #endregion
            #region  ICloneable 成员
            /// <summary>
            /// Copy this object
            /// </summary>
            /// <returns>Returns a copy of this object.</returns>
        public object Clone()
        {
            return new Classify(this);
        }
        #endregion
        #region Method
        /// <summary>
        /// 执行分类工具
        /// </summary>
        /// <param name="InputImage">输入图像</param>
        /// <param name="roiRegion">需识别区域</param>
        /// <returns></returns>
        public ClassifyToolResults Execute(ICogImage InputImage, CogRectangle roiRegion)
        {
            ClassifyToolResults toolResutls = new ClassifyToolResults();
            // Any value other than exactly 1 from the license service for this tool's feature code
            // stops the run here, before the model path or image is examined.
            if (1 != LicenseManager.GetFeatureData(FeatureCode))
            {
                string message = "没有匹配该工具的License或该工具的授权许可已过期(No matching License for the tool or the authorization license for the tool has expired)";
                toolResutls.Message = message;
                return toolResutls;
            }

            try
            {
                // Only null is caught here. An empty or wrong path passes, and if no engine exists
                // yet it fails the File.Exists check below and is thrown as an exception.
                if(null == this.ClsModelPath)
                {
                    toolResutls.Message = "请检查分类模型路径是否为空！（Check if the classification model path is empty）";
                    return toolResutls;
                }

                ICogImage srcImage;
                // 如果工具有ROI
                if (null != roiRegion)
                {
                    
                    CogCopyRegion roi =new CogCopyRegion();
                    bool AffineImageFlipXAxis, AffineImageFlipYAxis;
                    ICogRegion cogRegion;
                    // The pixels under the rectangle are copied into a separate image, so the
                    // classifier sees only the ROI. The flip flags and output region are not used.
                    srcImage = roi.Execute(InputImage, roiRegion, null, out AffineImageFlipXAxis, out AffineImageFlipYAxis, out cogRegion);
                }
                else
                {
               
                    srcImage = InputImage;
                }

                if (null == ClassifyEngine)
                {
                    // Arguments follow ClassifyParameter field order: GPU flag, GPU id 0, GPU
                    // memory 4000, CPU threads from ProcessKernel, MKLDNN on, TensorRT and FP16
                    // off, resize short side 256, crop 224 and graph optimisation on.
                    ClassifyParameter parameter = new ClassifyParameter(this.IsOpenGPU,
                    0,4000, this.ProcessKernel, true, false, false, 256, 224, true
                    );
                    // Setting the property caches the engine and raises OnChanged with
                    // SfClassifyEngine. The ClassifyEngine constructor checks the file again,
                    // along with the native libraries.
                    if (File.Exists(this.ClsModelPath))
                        this.ClassifyEngine = new ClassifyEngine(ClsModelPath, parameter);
                    else throw new ClassifyToolException("推理模型文件路径不存在");

                }



                // 转换矩阵类型
                Type type = srcImage.GetType();
                DCCKDL_IMAGE img;
                Bitmap bitmap = null;
                BitmapData srcData = null;
                ICogImage8PixelMemory srcMenmory = null;
                // Dispatch is by exact runtime type name, so only these two VisionPro image
                // classes reach the engine.
                if (type.Name == "CogImage8Grey")
                {
                    CogImage8Grey grey = (CogImage8Grey)(srcImage);
                    // This gives read-only access to the whole image. Scan0 stays valid only until
                    // srcMenmory is disposed in the finally block, and Stride can exceed Width
                    // when rows are padded.
                    srcMenmory = grey.Get8GreyPixelMemory(CogImageDataModeConstants.Read,0,0,srcImage.Width,srcImage.Height);
                    img.Width = srcImage.Width;
                    img.Height = srcImage.Height;
                    img.Stride = srcMenmory.Stride;
                    img.Data = (long)srcMenmory.Scan0;
                    img.Type = DCCKDL_ENUM.Grey8;
                    
                }
                else if (type.Name == "CogImage24PlanarColor")
                {
                    // Colour images go through a GDI+ Bitmap. LockBits in 24-bit format fixes the
                    // pixel buffer, so Scan0 can be handed to native code until UnlockBits.
                    bitmap = srcImage.ToBitmap();
                    srcData = bitmap.LockBits(new Rectangle(0, 0, srcImage.Width, srcImage.Height),
                        System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                    img.Width = srcImage.Width;
                    img.Height = srcImage.Height;
                    img.Stride = srcData.Stride;
                    img.Data = (long)srcData.Scan0;
                    img.Type = DCCKDL_ENUM.RGB8;
                }
                else
                {
                    toolResutls.Message = "不支持的图像类型";
                    return toolResutls;
                }


                ClassifyResult result;
                try
                {
                    result = this.ClassifyEngine.ClassifyFunction(img);
                }
                finally
                {
                    // This block runs whether or not the native call throws. The bitmap is
                    // unlocked before it is disposed, and after this point the pointer held in img
                    // is no longer valid.
                    if (null != srcMenmory)
                        srcMenmory.Dispose();
                    if (null != bitmap)
                    {
                        if (null != srcData)
                            bitmap.UnlockBits(srcData);
                        bitmap.Dispose();
                    }
                }
                float score = result.Score;
                CogGraphicLabel label = new CogGraphicLabel();
                label.Font = new Font("Microsoft Sans Serif", 14F);
                
                // OK and NG are matched in any letter case. Any other class label gets yellow.
                switch (result.ClsResult)
                {
                    case "OK":
                    case "Ok":
                    case "ok":
                    case "oK":
                        label.Color = CogColorConstants.Green;
                        break;
                    case "NG":
                    case "Ng":
                    case "ng":
                    case "nG":
                        label.Color = CogColorConstants.Red;
                        break;
                    default:
                        label.Color = CogColorConstants.Yellow;
                        break;
                }

                if (null != roiRegion)
                {
                    label.SelectedSpaceName = roiRegion.SelectedSpaceName;
                    // The text sits 50 units right of the ROI's left edge and 10 above its bottom,
                    // in the ROI's coordinate space. For example, a ROI at X 100, Y 200 with
                    // Height 300 puts it at (150, 490), and a score of 0.987 prints as 0.99.
                    label.SetXYText(roiRegion.X + 50, (roiRegion.Y + roiRegion.Height) - 10, "类别：" + result.ClsResult + "   置信度：" + score.ToString("0.00"));
                }
                else
                {
                    label.SelectedSpaceName = "@\\*";
                    // Without a ROI, the label goes 50 units from the left and 10 above the bottom
                    // of the full image; for example, a height of 1024 gives Y 1014.
                    label.SetXYText(50, InputImage.Height - 10, "类别：" + result.ClsResult + "   置信度：" + score.ToString("0.00"));
                }
                toolResutls.ResultLabel = label;
                toolResutls.ClassifyResult = result.ClsResult;
                toolResutls.ClassifyScore = score;

                return toolResutls;
            }
            catch (CogException cogEX)
            {
                // VisionPro exceptions are passed on unchanged. Every other exception is replaced
                // by a ClassifyToolException that keeps only the message.
                throw cogEX;
            }
            catch (Exception ex)
            {
                throw new ClassifyToolException(ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Cached native engine, created by Execute on first use and reused until it is replaced
        /// through the property.
        /// </summary>
        private ClassifyEngine _Engine;
        private string _clsModelPath;
        private ushort _processKernel;
        private bool _isDisplayROIRegion;
        private bool _isDisplayLabel;
        private bool _isOpenGpu;
        int FeatureCode = 2560;


        #region License
        /// <summary>
        /// 授权对象
        /// </summary>
        private LicenseService LicenseManager = LicenseService.Instance;
        #endregion

    }
}

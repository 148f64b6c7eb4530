/*
 * Runs one classification on a VisionPro image. It checks a license feature, optionally crops the
 * image to a rectangle, and passes the pixels to a native ClassifyEngine. The returned class name
 * and score become a colored label inside a ClassifyToolResults. The engine is built lazily on the
 * first Execute from ClsModelPath and ProcessKernel, then kept in ClassifyEngine for later calls.
 * Each property setter raises OnChanged with its own Sf bit only when the value actually changes.
 * ClassifyCPUTool owns one instance and calls Execute from its worker task.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ImageProcessing;

namespace ELLEVEL
{
    [Serializable()]
    public class Classify : Cognex.VisionPro.Implementation.CogSerializableChangedEventBase, ICloneable
    {
        #region 构造函数
        /// <summary>
        /// Defaults are four CPU threads for the engine, with both the ROI outline and the result
        /// label shown.
        /// </summary>
        public Classify()
        {
            _processKernel = 4;
            _isDisplayROIRegion = true;
            _isDisplayLabel = true;
        }
        /// <summary>
        /// Copies only the three display and thread settings. The copy has no ClsModelPath and no
        /// engine, so it needs a model path before Execute can succeed.
        /// </summary>
        public Classify(Classify other)
        {
            _processKernel = other._processKernel;
            _isDisplayROIRegion = other._isDisplayROIRegion;
            _isDisplayLabel = other._isDisplayLabel;
        }
        #endregion

        #region Serialization  序列化
        private Classify(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region private
        /// <summary>
        /// Created on the first Execute and reused afterwards. Changing ClsModelPath alone does not
        /// rebuild it; setting ClassifyEngine to null does.
        /// </summary>
        private ClassifyEngine _Engine;
        private string _clsModelPath;
        /// <summary>
        /// Passed as the engine's CPU thread count (_cpu_threads) when the engine is built, so
        /// later changes do not affect an engine already created.
        /// </summary>
        private ushort _processKernel;
        private bool _isDisplayROIRegion;
        private bool _isDisplayLabel;
        /// <summary>
        /// Feature id queried from LicenseService in Execute; any answer other than 1 stops the run
        /// before any image work.
        /// </summary>
        int FeatureCode = 2560;

        Algorithm.License.LicenseService LicenseManager = Algorithm.License.LicenseService.Instance;

        /// <summary>
        /// 标识符:
        ///	public const long SfClsModelPath = 1;<br/>
        ///	public const long SfClassifyEngine = 2;<br/>
        ///	public const long SfProcessKernel = 4;<br/>
        ///	public const long SfIsDisplayROIRegion = 8;<br/>
        ///	public const long SfIsDisplayLabel = 16;<br/>
        /// protected const long SfNextSf = 64;
        /// </summary>
        #region 属性
        public ClassifyEngine ClassifyEngine { get => _Engine; set { if (value != _Engine) { _Engine = value; OnChanged(SfClassifyEngine); } } }
        public string ClsModelPath { get => _clsModelPath; set { if (value != _clsModelPath) { _clsModelPath = value; OnChanged(SfClsModelPath); } } }
        public ushort ProcessKernel { get => _processKernel; set { if (value != _processKernel) { _processKernel = value; OnChanged(SfProcessKernel); } } }
        public bool IsDisplayROIRegion { get => _isDisplayROIRegion; set { if (value != _isDisplayROIRegion) { _isDisplayROIRegion = value; OnChanged(SfIsDisplayROIRegion); } } }
        public bool IsDisplayLabel { get => _isDisplayLabel; set { if (value != _isDisplayLabel) { _isDisplayLabel = value; OnChanged(SfIsDisplayLabel); } } }
        #endregion
        #endregion

        #region public
        /// <summary>
        /// 标识符:
        ///	public const long SfClsModelPath = 1;<br/>
        ///	public const long SfClassifyEngine = 2;<br/>
        ///	public const long SfProcessKernel = 4;<br/>
        ///	public const long SfIsDisplayROIRegion = 8;<br/>
        ///	public const long SfIsDisplayLabel = 16<br/>
        /// protected const long SfNextSf = 64;<br/>
        /// </summary>
        public const long SfClsModelPath = 1;
        /// <summary>
        /// Each Sf constant is a distinct bit, so several can be OR-ed into one OnChanged mask;
        /// derived classes continue from SfNextSf.
        /// </summary>
        public const long SfClassifyEngine = 2;
        public const long SfProcessKernel = 4;
        public const long SfIsDisplayROIRegion = 8;
        public const long SfIsDisplayLabel = 16;
        public const long SfTxtClassInfors = 32;
        protected const long SfNextSf = 64;
        #endregion

        #region ICloneable implementation

        public object Clone()
        {
            return new Classify(this);
        }
        #endregion

        /// <summary>
        /// 运算函数
        /// </summary>
        /// <param name="InputImage">输入图像</param>
        /// <param name="roiRegion">运算区域</param>
        /// <returns>返回运行结果</returns>
        #region public
        public ClassifyToolResults Execute(ICogImage InputImage, CogRectangle roiRegion)
        {
            ClassifyToolResults results = new ClassifyToolResults();
            // GetFeatureData must return exactly 1. Otherwise the results come back with only
            // Message set, and ClassifyCPUTool reports that as an error because the message is
            // non-null.
            if (1 != LicenseManager.GetFeatureData(FeatureCode))
            {
                string message = "Version:V3.0.8_X64。";
                results.Message = message;
                return results;
            }
            try
            {
                // A null path is reported as a message, not thrown. An empty or wrong path passes
                // here and is caught by the File.Exists check when the engine is built.
                if (null == ClsModelPath)
                {
                    results.Message = "模型集为空";
                    return results;
                }
                ICogImage cogImage;
                ICogImage8PixelMemory cogMemGray = null;
                Bitmap bmp = null;
                BitmapData bitmapData = null;
                CogImage8Grey cogImage8GrayOut;
                DCCKDL_IMAGE InputImg;
                /* 计算感兴趣区域 */
                if (null != roiRegion)
                {
                    // CogCopyRegion cuts the rectangle out of the input, so the engine sees only
                    // the ROI pixels; the out parameters are discarded.
                    CogCopyRegion cogCopyRegion = new CogCopyRegion();
                    cogImage = cogCopyRegion.Execute(InputImage, roiRegion, null, out bool _, out bool _, out ICogRegion _);
                }
                else
                {
                    cogImage = InputImage;
                }

                if (ClassifyEngine == null)
                {
                    // Arguments map in order to: no GPU, GPU id 0, GPU memory 4000, ProcessKernel
                    // CPU threads, MKLDNN on, TensorRT and FP16 off, resize short side 256, crop
                    // 224, IR optimisation on.
                    ClassifyParameter param = new ClassifyParameter(false, 0, 4000, ProcessKernel, true, false, false, 256, 224, true);
                    // A missing file throws here, and the generic Exception catch at the end wraps
                    // it again in a new ClassifyToolException.
                    if (File.Exists(ClsModelPath))
                        ClassifyEngine = new ClassifyEngine(ClsModelPath, param);
                    else
                        throw new ClassifyToolException($"Classify模型文件不存在!");
                }

                /* 检查输入图像的类型，如果是单色格式就进行必要的格式转换。 */

                Type t = cogImage.GetType();

                // The type is matched by its simple name, so only these two concrete VisionPro
                // classes are accepted. Any other image type returns with a message instead of
                // throwing.
                if (t.Name == "CogImage8Grey")
                {
                    cogImage8GrayOut = (CogImage8Grey)cogImage;
                    // Read-only pixel memory exposes Scan0 and Stride directly, so the native
                    // engine reads the grey image in place without a copy.
                    cogMemGray = cogImage8GrayOut.Get8GreyPixelMemory(Cognex.VisionPro.CogImageDataModeConstants.Read, 0, 0, cogImage.Width, cogImage.Height);
                    InputImg.Width = cogImage.Width;
                    InputImg.Height = cogImage.Height;
                    InputImg.Stride = cogMemGray.Stride;
                    InputImg.Data = (long)cogMemGray.Scan0;
                    InputImg.Type = DCCKDL_ENUM.Grey8;
                }
                else if (t.Name == "CogImage24PlanarColor")
                {
                    //Planar模式转换
                    bmp = cogImage.ToBitmap();
                    // Planar colour is first turned into a Bitmap and locked as packed 24-bit RGB,
                    // giving one contiguous buffer. Stride here includes any row padding.
                    bitmapData = bmp.LockBits(new Rectangle(0, 0, cogImage.Width, cogImage.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    InputImg.Width = cogImage.Width;
                    InputImg.Height = cogImage.Height;
                    InputImg.Stride = bitmapData.Stride;
                    InputImg.Data = (long)bitmapData.Scan0;
                    InputImg.Type = DCCKDL_ENUM.RGB8;
                }
                else
                {
                    results.Message = @"类型不匹配，输入图像是8位单通道格式。"; ;
                    return results;
                }

                ClassifyResult Result;
                // The pixel memory and the locked bitmap must stay valid until ClassifyFunction
                // returns, because the engine reads through the raw Scan0 address. The finally
                // releases them afterwards even if the call throws.
                try
                {
                    Result = ClassifyEngine.ClassifyFunction(InputImg);
                }
                finally
                {
                    cogMemGray?.Dispose();
                    if (bitmapData != null)
                        bmp.UnlockBits(bitmapData);
                    bmp?.Dispose();
                }
                float score = Result.Score;

                CogGraphicLabel resultLabel = new CogGraphicLabel
                {
                    Font = new Font("Arial", 14)
                };
                // Eight spellings are recognised. The four OK forms give a green label, the four
                // NG forms red, and any other class name, including null, yellow.
                switch (Result.ClsResult)
                {
                    case "OK":
                    case "ok":
                    case "OK1":
                    case "ok1":
                        resultLabel.Color = CogColorConstants.Green;
                        break;
                    case "NG":
                    case "ng":
                    case "NG1":
                    case "ng1":
                        resultLabel.Color = CogColorConstants.Red;
                        break;
                    default:
                        resultLabel.Color = CogColorConstants.Yellow;
                        break;
                }

                if (null != roiRegion)
                {
                    resultLabel.SelectedSpaceName = roiRegion.SelectedSpaceName;
                    // The label sits near the lower-left of the ROI in the ROI's coordinate space.
                    // For X=100, Y=20, Height=200 the text starts at (150, 210), and a score of
                    // 0.8765 prints as 0.88.
                    resultLabel.SetXYText(roiRegion.X + 50, roiRegion.Y + roiRegion.Height - 10, "结果:" + Result.ClsResult + ";置信度:" + score.ToString("##0.00"));
                }
                else
                {
                    // Without an ROI the label uses the root space "@" and sits 10 units above the
                    // bottom edge of the full input image.
                    resultLabel.SelectedSpaceName = "@";
                    resultLabel.SetXYText(50, InputImage.Height - 10, "结果:" + Result.ClsResult + ";置信度: " + score.ToString("##0.00"));
                }

                results.ResultLabel = resultLabel;
                results.ClassifyResult = Result.ClsResult;
                results.ClassifyScore = score;
                return results;
            }
            catch (CogException ex)
            {
                // VisionPro exceptions pass through unchanged. Every other exception, including
                // those from the engine constructor, becomes a ClassifyToolException carrying only
                // the original message.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new ClassifyToolException(ex.Message);
            }
        }
        #endregion  public
    }
}

using System;
using System.Runtime.Serialization;
using Algorithm.License;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Text-recognition operator of OCRGPUTool: holds the display switches and runs one recognition.
    /// </summary>
    [Serializable]
    public class OCR : Cognex.VisionPro.Implementation.CogSerializableChangedEventBase, ICloneable
    {
        public const long SfIsDisplayROIRegion = (1 << 0);
        public const long SfIsDisplayLabel = (1 << 1);
        protected const long SfNextSf = (1 << 2);

        public OCR()
        {
            _isDisplayROIRegion = true;
            _isDisplayLabel = true;
        }

        public OCR(OCR other)
        {
            _isDisplayROIRegion = other._isDisplayROIRegion;
            _isDisplayLabel = other._isDisplayLabel;
        }

        private OCR(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }

        /// <summary>Whether the text boxes are drawn in the last-run record.</summary>
        public bool IsDisplayROIRegion
        {
            get { return _isDisplayROIRegion; }
            set
            {
                if (value != _isDisplayROIRegion)
                {
                    _isDisplayROIRegion = value;
                    OnChanged(SfIsDisplayROIRegion);
                }
            }
        }

        /// <summary>Whether the recognised texts are drawn in the last-run record.</summary>
        public bool IsDisplayLabel
        {
            get { return _isDisplayLabel; }
            set
            {
                if (value != _isDisplayLabel)
                {
                    _isDisplayLabel = value;
                    OnChanged(SfIsDisplayLabel);
                }
            }
        }

        public object Clone()
        {
            return new OCR(this);
        }

        /// <summary>
        /// Checks the deep-learning licence feature (the one the segment and classify operators
        /// check) before anything else; without it the result carries only the message.
        /// </summary>
        public OCRToolResults Execute(ICogImage InputImage, CogRectangle roiRegion)
        {
            OCRToolResults results = new OCRToolResults();
            if (1 != LicenseManager.GetFeatureData(FeatureCode))
            {
                results.Message = "没有匹配该工具的License或该工具的授权许可已过期(No matching License for the tool or the authorization license for the tool has expired)";
                return results;
            }
            // The OCR inference engine is not part of this source.
            throw new OCRToolException("OCR engine is not available");
        }

        private bool _isDisplayROIRegion;
        private bool _isDisplayLabel;
        private int FeatureCode = 2560;
        private LicenseService LicenseManager = LicenseService.Instance;
    }
}

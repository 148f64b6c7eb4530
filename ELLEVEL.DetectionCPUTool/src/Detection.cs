using System;
using System.Runtime.Serialization;
using Algorithm.License;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Detection operator of DetectionCPUTool: holds the display switches and runs one detection.
    /// </summary>
    [Serializable]
    public class Detection : Cognex.VisionPro.Implementation.CogSerializableChangedEventBase, ICloneable
    {
        public const long SfIsDisplayRegion = (1 << 0);
        public const long SfIsDisplayLabel = (1 << 1);
        protected const long SfNextSf = (1 << 2);

        public Detection()
        {
            _isDisplayRegion = true;
            _isDisplayLabel = true;
        }

        public Detection(Detection other)
        {
            _isDisplayRegion = other._isDisplayRegion;
            _isDisplayLabel = other._isDisplayLabel;
        }

        private Detection(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }

        /// <summary>Whether the detected boxes are drawn in the last-run record.</summary>
        public bool IsDisplayRegion
        {
            get { return _isDisplayRegion; }
            set
            {
                if (value != _isDisplayRegion)
                {
                    _isDisplayRegion = value;
                    OnChanged(SfIsDisplayRegion);
                }
            }
        }

        /// <summary>Whether the detected labels are drawn in the last-run record.</summary>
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
            return new Detection(this);
        }

        /// <summary>
        /// Checks the deep-learning licence feature (the one the segment and classify operators
        /// check) before anything else; without it the result carries only the message.
        /// </summary>
        public DetectionToolResults Execute(ICogImage InputImage, CogRectangle roiRegion)
        {
            DetectionToolResults results = new DetectionToolResults();
            if (1 != LicenseManager.GetFeatureData(FeatureCode))
            {
                results.Message = "没有匹配该工具的License或该工具的授权许可已过期(No matching License for the tool or the authorization license for the tool has expired)";
                return results;
            }
            // The detection inference engine is not part of this source.
            throw new DetectionToolException("Detection engine is not available");
        }

        private bool _isDisplayRegion;
        private bool _isDisplayLabel;
        private int FeatureCode = 2560;
        private LicenseService LicenseManager = LicenseService.Instance;
    }
}

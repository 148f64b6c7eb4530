using System;
using Cognex.VisionPro;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    /// <summary>
    /// 分类工具结果
    /// </summary>
    [Serializable]
    public class ClassifyToolResults : Cognex.VisionPro.Implementation.CogSerializableObjectBase, ICloneable
    {
        /// <summary>
        /// A default instance has a null result and message and a score of 0. The tool returns it
        /// in this state, carrying only Message, when it stops early.
        /// </summary>
        public ClassifyToolResults() : base()
        {
        }

        /// <summary>
        /// 拷贝构造函数
        /// </summary>
        /// <param name="other"></param>
        public ClassifyToolResults(ClassifyToolResults other): base()
        {
            // The label and image are shared with the source by reference, not duplicated, so
            // changing a copy's label object changes the original's too.
            _classifyResult = other._classifyResult;
            _classifyScore = other._classifyScore;
            _resultLabel = other._resultLabel;
            _roiImage = other._roiImage;
            _msg = other._msg;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="result"></param>
        /// <param name="score"></param>
        /// <param name="resultLabel"></param>
        /// <param name="roiImage"></param>
        /// <param name="message"></param>
        public ClassifyToolResults(string result, float score, CogGraphicLabel resultLabel, ICogImage roiImage, string message) : base()
        {
            _classifyResult = result;
            _classifyScore = score;
            _resultLabel = resultLabel;
            _roiImage = roiImage;
            _msg = message;
        }

        /// <summary>
        /// Constructor for deserialized data
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private ClassifyToolResults(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }

        /// <summary>
        /// 结果
        /// </summary>
        public string ClassifyResult
        {
            get { return _classifyResult; }
            set { _classifyResult = value; }
        }
        /// <summary>
        /// 分数
        /// </summary>
        public float ClassifyScore
        {
            get { return _classifyScore; }
            set { _classifyScore = value; }
        }

        /// <summary>
        /// 显示结果标签
        /// </summary>
        public CogGraphicLabel ResultLabel
        {
            get { return _resultLabel; }
            set { _resultLabel = value; }
        }

        /// <summary>
        /// 需识别的原始图像（roi区域检测时为roi区域图片）
        /// </summary>
        public ICogImage ROIImage
        {
            get { return _roiImage; }
            set { _roiImage = value; }
        }

        /// <summary>
        /// 错误提示信息
        /// </summary>
        public string Message
        {
            // Set only when the tool stops early; a successful run leaves it null.
            get { return _msg; }
            set { _msg = value; }
        }

        /// <summary>
        /// Copy this object.
        /// </summary>
        /// <returns>Returns a copy of this object</returns>
        public object Clone()
        {
            // Shallow in the same way as the copy constructor.
            return new ClassifyToolResults(this);
        }
        private string _classifyResult;
        private float _classifyScore;
        private CogGraphicLabel _resultLabel;
        private ICogImage _roiImage;
        private string _msg;
    }
}

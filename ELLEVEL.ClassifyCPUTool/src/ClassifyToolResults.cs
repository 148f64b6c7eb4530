/*
 * Serializable holder for one classification outcome: class name, score, display label, an ROI
 * image slot and a message. Classify.Execute fills a fresh instance per run, and ClassifyCPUTool
 * treats a null Message as success. The copy constructor and Clone copy field values, so the label
 * and image objects are shared with the original rather than duplicated.
 */
using System;
using System.Runtime.Serialization;
using Cognex.VisionPro;

namespace ELLEVEL
{
    [Serializable()]
    public class ClassifyToolResults : Cognex.VisionPro.Implementation.CogSerializableObjectBase, ICloneable
    {
        /// <summary>
        /// 分类结果
        /// </summary>
        string _classifyResult;
        /// <summary>
        /// 分类结果的置信度
        /// </summary>
        float _classifyScore;
        /// <summary>
        /// 结果显示的label
        /// </summary>
        CogGraphicLabel _resultLabel;
        /// <summary>
        /// 图像
        /// </summary>
        ICogImage _roiImage;
        /// <summary>
        /// 消息
        /// </summary>
        string _msg;
        public ClassifyToolResults()
        {
        }
        public ClassifyToolResults(ClassifyToolResults other)
        {
            _classifyResult = other._classifyResult;
            _classifyScore = other._classifyScore;
            _resultLabel = other._resultLabel;
            _roiImage = other._roiImage;
            _msg = other._msg;
        }
        public ClassifyToolResults(string result, float score, CogGraphicLabel resultLabel, ICogImage roiImage, string message)
        {
            _classifyResult = result;
            _classifyScore = score;
            _resultLabel = resultLabel;
            _roiImage = roiImage;
            _msg = message;
        }
        #region Serialization 序列化
        private ClassifyToolResults(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        public string ClassifyResult
        {
            get { return _classifyResult; }
            set { _classifyResult = value; }
        }
        public float ClassifyScore
        {
            get { return _classifyScore; }
            set { _classifyScore = value; }
        }
        public CogGraphicLabel ResultLabel
        {
            get { return _resultLabel; }
            set { _resultLabel = value; }
        }
        public ICogImage ROIImage
        {
            get { return _roiImage; }
            set { _roiImage = value; }

        }
        /// <summary>
        /// Null after a successful Execute; any text here makes ClassifyCPUTool report Error.
        /// </summary>
        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }
        public object Clone()
        {
            return new ClassifyToolResults(this);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Result of one OCR run: one box and one label per text found, in the same order. A null
    /// Message means the run succeeded.
    /// </summary>
    [Serializable]
    public class OCRToolResults : Cognex.VisionPro.Implementation.CogSerializableObjectBase, ICloneable
    {
        public OCRToolResults() : base()
        {
        }

        /// <summary>
        /// Shallow copy: the lists are shared with the source.
        /// </summary>
        public OCRToolResults(OCRToolResults other) : base()
        {
            _ocrBoxs = other._ocrBoxs;
            _ocrLabels = other._ocrLabels;
            _msg = other._msg;
        }

        private OCRToolResults(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }

        public List<CogRectangle> OCRBoxs
        {
            get { return _ocrBoxs; }
            set { _ocrBoxs = value; }
        }

        public List<CogGraphicLabel> OCRLabels
        {
            get { return _ocrLabels; }
            set { _ocrLabels = value; }
        }

        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }

        public object Clone()
        {
            return new OCRToolResults(this);
        }

        private List<CogRectangle> _ocrBoxs;
        private List<CogGraphicLabel> _ocrLabels;
        private string _msg;
    }
}

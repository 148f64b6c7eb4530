using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Result of one detection run: one box and one label per detected object, in the same order.
    /// A null Message means the run succeeded.
    /// </summary>
    [Serializable]
    public class DetectionToolResults : Cognex.VisionPro.Implementation.CogSerializableObjectBase, ICloneable
    {
        public DetectionToolResults() : base()
        {
        }

        /// <summary>
        /// Shallow copy: the lists are shared with the source.
        /// </summary>
        public DetectionToolResults(DetectionToolResults other) : base()
        {
            _detBoxs = other._detBoxs;
            _detLabels = other._detLabels;
            _msg = other._msg;
        }

        private DetectionToolResults(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }

        public List<CogRectangle> DetBoxs
        {
            get { return _detBoxs; }
            set { _detBoxs = value; }
        }

        public List<CogGraphicLabel> DetLabels
        {
            get { return _detLabels; }
            set { _detLabels = value; }
        }

        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }

        public object Clone()
        {
            return new DetectionToolResults(this);
        }

        private List<CogRectangle> _detBoxs;
        private List<CogGraphicLabel> _detLabels;
        private string _msg;
    }
}

using System;
using System.Runtime.Serialization;
using Cognex.VisionPro.Implementation;

namespace ELLEVEL
{
    /// <summary>
    /// Result of one FindMinMaxPoints.Execute run: the first and last point along the sort axis,
    /// and a message that is empty only on success.
    /// </summary>
    [Serializable()]
    public class FindLineMinMaxPointToolResults : CogSerializableObjectBase
    {
        double _minX;
        double _minY;
        double _maxX;
        double _maxY;
        string _msg;

        public FindLineMinMaxPointToolResults()
        {
        }

        private FindLineMinMaxPointToolResults(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public double MinX { get { return _minX; } set { _minX = value; } }
        public double MinY { get { return _minY; } set { _minY = value; } }
        public double MaxX { get { return _maxX; } set { _maxX = value; } }
        public double MaxY { get { return _maxY; } set { _maxY = value; } }
        public string Message { get { return _msg; } set { _msg = value; } }
    }
}

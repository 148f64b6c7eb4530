/*
 * Holds the output of one multi-line fit: the fitted CogLine, up to four input segments labelled A
 * to D, and a message string, all kept as plain get/set properties. FitMutiLines.Execute fills it,
 * and on each early return it leaves FitLine unset and puts the reason in Message, so Message
 * should be checked before FitLine is used. Clone goes through the copy constructor, which assigns
 * the same line and segment objects rather than copying them, so a clone shares them with its
 * source.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    [Serializable()]
    public class FitLineToolResults : CogSerializableObjectBase, ICloneable
    {
        private CogLineSegment _segmentLineA;
        private CogLineSegment _segmentLineB;
        private CogLineSegment _segmentLineC;
        private CogLineSegment _segmentLineD;
        private CogLine _fitLine;
        private string _msg;

        public FitLineToolResults() { }

        public FitLineToolResults(FitLineToolResults other)
        {
            _fitLine = other._fitLine;
            _segmentLineA = other._segmentLineA;
            _segmentLineB = other._segmentLineB;
            _segmentLineC = other._segmentLineC;
            _segmentLineD = other._segmentLineD;
            _msg = other._msg;
        }

        public FitLineToolResults(CogLine fitline, CogLineSegment segmentLineA, CogLineSegment segmentLineB, CogLineSegment segmentLineC, CogLineSegment segmentLineD, string message)
        {
            _fitLine = fitline;
            _segmentLineA = segmentLineA;
            _segmentLineB = segmentLineB;
            _segmentLineC = segmentLineC;
            _segmentLineD = segmentLineD;
            _msg = message;
        }

        /// <summary>
        /// Constructor used by .NET serialization; its body restores no fields, so what the fields
        /// hold afterwards depends on what the base constructor reads from info.
        /// </summary>
        private FitLineToolResults(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public CogLine FitLine { get { return _fitLine; } set { _fitLine = value; } }

        public CogLineSegment CogLineSegmentA { get { return _segmentLineA; } set { _segmentLineA = value; } }
        public CogLineSegment CogLineSegmentB { get { return _segmentLineB; } set { _segmentLineB = value; } }
        public CogLineSegment CogLineSegmentC { get { return _segmentLineC; } set { _segmentLineC = value; } }
        public CogLineSegment CogLineSegmentD { get { return _segmentLineD; } set { _segmentLineD = value; } }

        public string Message { get { return _msg; } set { _msg = value; } }


        public object Clone()
        {
            return new FitLineToolResults(this);
        }
    }
}

// Stand-in for the outside vision library (Cognex.VisionPro.Dimensioning): line-line
// intersection and point-line distance tools, written from their callers.
using System;
using System.Runtime.Serialization;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.Dimensioning
{
    /// <summary>Intersects LineA and LineB.</summary>
    [Serializable]
    public class CogIntersectLineLineTool : CogToolBase
    {
        public CogIntersectLineLineTool() { }
        protected CogIntersectLineLineTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogLine LineA { get; set; }
        public CogLine LineB { get; set; }
        public bool Intersects { get; private set; }
        public int NumPoints { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            if (LineA == null || LineB == null)
            {
                message = "Both lines are needed.";
                return CogToolResultConstants.Error;
            }
            CogMath.IntersectLineLine(LineA, LineB, InputImage, out int count, out double x, out double y, out double angle);
            NumPoints = count;
            Intersects = count > 0;
            X = x;
            Y = y;
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Distance from the point (X, Y) to Line.</summary>
    [Serializable]
    public class CogDistancePointLineTool : CogToolBase
    {
        public CogDistancePointLineTool() { }
        protected CogDistancePointLineTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogLine Line { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Distance { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            if (Line == null)
            {
                message = "No line.";
                return CogToolResultConstants.Error;
            }
            Distance = Math.Abs(-Math.Sin(Line.Rotation) * (X - Line.X) + Math.Cos(Line.Rotation) * (Y - Line.Y));
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }
}

// Stand-in for the outside vision library (Cognex.VisionPro.Dimensioning): line-line
// intersection, point-line and point-point distance and line-line angle tools, written from their
// callers.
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
        public CogDistancePointLineLastRunRecordDiagConstants LastRunRecordDiagEnable { get; set; }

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

    [Flags]
    public enum CogDistancePointPointLastRunRecordDiagConstants
    {
        None = 0,
        InputImage = 0x1,
        Points = 0x10,
        Segment = 0x20,
        Distance = 0x40
    }

    [Flags]
    public enum CogDistancePointLineLastRunRecordDiagConstants
    {
        None = 0,
        InputImage = 0x1,
        Point = 0x10,
        Line = 0x20,
        Segment = 0x40
    }

    /// <summary>Distance from (StartX, StartY) to (EndX, EndY).</summary>
    [Serializable]
    public class CogDistancePointPointTool : CogToolBase
    {
        public CogDistancePointPointTool() { }
        protected CogDistancePointPointTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public double StartX { get; set; }
        public double StartY { get; set; }
        public double EndX { get; set; }
        public double EndY { get; set; }
        public double Distance { get; private set; }
        public double Angle { get; private set; }
        public CogDistancePointPointLastRunRecordDiagConstants LastRunRecordDiagEnable { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            Distance = Math.Sqrt((EndX - StartX) * (EndX - StartX) + (EndY - StartY) * (EndY - StartY));
            Angle = Math.Atan2(EndY - StartY, EndX - StartX);
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Angle from LineA to LineB, in radians.</summary>
    [Serializable]
    public class CogAngleLineLineTool : CogToolBase
    {
        public CogAngleLineLineTool() { }
        protected CogAngleLineLineTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogLine LineA { get; set; }
        public CogLine LineB { get; set; }
        public double Angle { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            if (LineA == null || LineB == null)
            {
                message = "Both lines are needed.";
                return CogToolResultConstants.Error;
            }
            double angle = LineB.Rotation - LineA.Rotation;
            Angle = Math.Atan2(Math.Sin(angle), Math.Cos(angle));
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }
}

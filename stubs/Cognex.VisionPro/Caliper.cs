// Stand-in for the outside vision library (Cognex.VisionPro.Caliper): the caliper-based find tools
// hold their parameters and run without finding anything (the edge search is the library's
// engine); the fit tools fit a line or circle to the points they are given. Written from the callers.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.Caliper
{
    public enum CogCaliperPolarityConstants
    {
        DarkToLight,
        LightToDark,
        DontCare
    }

    [Flags]
    public enum CogFindLineLastRunRecordConstants
    {
        None = 0,
        InputImage = 0x1,
        FoundLine = 0x2,
        All = InputImage | FoundLine
    }

    /// <summary>Scores a caliper edge by its position.</summary>
    [Serializable]
    public class CogCaliperScorerPosition
    {
    }

    /// <summary>Parameters of each caliper.</summary>
    [Serializable]
    public class CogCaliper
    {
        public int FilterHalfSizeInPixels { get; set; } = 2;
        public CogCaliperPolarityConstants Edge0Polarity { get; set; }
        public List<CogCaliperScorerPosition> SingleEdgeScorers { get; } = new List<CogCaliperScorerPosition>();
    }

    /// <summary>Run parameters of a line search: calipers placed along the expected segment.</summary>
    [Serializable]
    public class CogFindLine
    {
        public CogLineSegment ExpectedLineSegment { get; set; } = new CogLineSegment();
        public int NumCalipers { get; set; } = 6;
        public double CaliperProjectionLength { get; set; } = 10;
        public double CaliperSearchLength { get; set; } = 30;
        public double CaliperSearchDirection { get; set; } = Math.PI / 2;
        public bool DecrementNumToIgnore { get; set; }
        public CogCaliper CaliperRunParams { get; } = new CogCaliper();
    }

    /// <summary>Run parameters of a circle search: calipers placed along the expected arc.</summary>
    [Serializable]
    public class CogFindCircle
    {
        public CogCircularArc ExpectedCircularArc { get; set; } = new CogCircularArc();
        public int NumCalipers { get; set; } = 6;
        public CogCaliper CaliperRunParams { get; } = new CogCaliper();
    }

    /// <summary>One caliper's point.</summary>
    [Serializable]
    public class CogFindLineResult
    {
        public CogFindLineResult(double x, double y, bool found, bool used)
        {
            X = x;
            Y = y;
            Found = found;
            Used = used;
        }

        public CogFindLineResult(CogFindLineResult other) : this(other.X, other.Y, other.Found, other.Used)
        {
        }

        public double X { get; }
        public double Y { get; }
        public bool Found { get; }
        public bool Used { get; }
    }

    /// <summary>One caliper's point.</summary>
    [Serializable]
    public class CogFindCircleResult
    {
        public CogFindCircleResult(double x, double y, bool found, bool used)
        {
            X = x;
            Y = y;
            Found = found;
            Used = used;
        }

        public CogFindCircleResult(CogFindCircleResult other) : this(other.X, other.Y, other.Found, other.Used)
        {
        }

        public double X { get; }
        public double Y { get; }
        public bool Found { get; }
        public bool Used { get; }
    }

    /// <summary>The calipers' points and the line through the used ones (null when none was found).</summary>
    [Serializable]
    public class CogFindLineResults
    {
        private readonly List<CogFindLineResult> _points;
        private readonly CogLineSegment _segment;

        public CogFindLineResults(IEnumerable<CogFindLineResult> points, CogLineSegment segment)
        {
            _points = new List<CogFindLineResult>(points);
            _segment = segment;
        }

        public int Count => _points.Count;
        public CogFindLineResult this[int index] => _points[index];
        public int NumPointsUsed => _points.FindAll(p => p.Used).Count;
        public CogLineSegment GetLineSegment() => _segment;
        public CogLine GetLine() => _segment?.CreateLine();
    }

    /// <summary>The calipers' points and the circle through the used ones (null when none was found).</summary>
    [Serializable]
    public class CogFindCircleResults
    {
        private readonly List<CogFindCircleResult> _points;
        private readonly CogCircle _circle;

        public CogFindCircleResults(IEnumerable<CogFindCircleResult> points, CogCircle circle)
        {
            _points = new List<CogFindCircleResult>(points);
            _circle = circle;
        }

        public int Count => _points.Count;
        public CogFindCircleResult this[int index] => _points[index];
        public int NumPointsUsed => _points.FindAll(p => p.Used).Count;
        public CogCircle GetCircle() => _circle;
    }

    /// <summary>Finds a line with calipers; in this stand-in no caliper finds an edge.</summary>
    [Serializable]
    public class CogFindLineTool : CogToolBase
    {
        public CogFindLineTool()
        {
        }

        protected CogFindLineTool(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ICogImage InputImage { get; set; }
        public CogFindLine RunParams { get; set; } = new CogFindLine();
        public CogFindLineResults Results { get; private set; }
        public CogFindLineLastRunRecordConstants LastRunRecordEnable { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            var points = new List<CogFindLineResult>();
            for (int i = 0; i < RunParams.NumCalipers; i++) points.Add(new CogFindLineResult(0, 0, false, false));
            Results = new CogFindLineResults(points, null);
            message = "No edge found.";
            return CogToolResultConstants.Reject;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Points given to a fit.</summary>
    [Serializable]
    public class CogFitPoints
    {
        internal readonly List<double> Xs = new List<double>();
        internal readonly List<double> Ys = new List<double>();

        public int NumPoints => Xs.Count;

        public void AddPoint(double x, double y)
        {
            Xs.Add(x);
            Ys.Add(y);
        }
    }

    [Serializable]
    public class CogFitLineResults
    {
        private readonly CogLine _line;

        internal CogFitLineResults(CogLine line)
        {
            _line = line;
        }

        public CogLine GetLine() => _line;
    }

    [Serializable]
    public class CogFitCircleResults
    {
        private readonly CogCircle _circle;

        internal CogFitCircleResults(CogCircle circle)
        {
            _circle = circle;
        }

        public CogCircle GetCircle() => _circle;
    }

    /// <summary>Fits a line to the given points (total least squares); needs two points.</summary>
    [Serializable]
    public class CogFitLineTool : CogToolBase
    {
        public CogFitLineTool() { }
        protected CogFitLineTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogFitPoints RunParams { get; } = new CogFitPoints();
        public CogFitLineResults Result { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            Result = null;
            int n = RunParams.NumPoints;
            if (n < 2)
            {
                message = "A line needs two points.";
                return CogToolResultConstants.Error;
            }
            double mx = 0, my = 0;
            for (int i = 0; i < n; i++) { mx += RunParams.Xs[i]; my += RunParams.Ys[i]; }
            mx /= n;
            my /= n;
            double sxx = 0, syy = 0, sxy = 0;
            for (int i = 0; i < n; i++)
            {
                double dx = RunParams.Xs[i] - mx, dy = RunParams.Ys[i] - my;
                sxx += dx * dx;
                syy += dy * dy;
                sxy += dx * dy;
            }
            var line = new CogLine { SelectedSpaceName = InputImage?.SelectedSpaceName ?? "." };
            line.SetXYRotation(mx, my, 0.5 * Math.Atan2(2 * sxy, sxx - syy));
            Result = new CogFitLineResults(line);
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Fits a circle to the given points (algebraic least squares); needs three points not on one line.</summary>
    [Serializable]
    public class CogFitCircleTool : CogToolBase
    {
        public CogFitCircleTool() { }
        protected CogFitCircleTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogFitPoints RunParams { get; } = new CogFitPoints();
        public CogFitCircleResults Result { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            Result = null;
            int n = RunParams.NumPoints;
            // Solve x^2 + y^2 + D x + E y + F = 0 in the least-squares sense.
            double[,] a = new double[3, 4];
            for (int i = 0; i < n; i++)
            {
                double x = RunParams.Xs[i], y = RunParams.Ys[i], r = -(x * x + y * y);
                double[] row = { x, y, 1 };
                for (int j = 0; j < 3; j++)
                {
                    for (int k = 0; k < 3; k++) a[j, k] += row[j] * row[k];
                    a[j, 3] += row[j] * r;
                }
            }
            for (int c = 0; c < 3; c++)
            {
                int p = c;
                for (int r = c + 1; r < 3; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
                if (n < 3 || Math.Abs(a[p, c]) < 1e-12)
                {
                    message = "A circle needs three points not on one line.";
                    return CogToolResultConstants.Error;
                }
                for (int k = 0; k < 4; k++) { double t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
                for (int r = 0; r < 3; r++)
                {
                    if (r == c) continue;
                    double f = a[r, c] / a[c, c];
                    for (int k = c; k < 4; k++) a[r, k] -= f * a[c, k];
                }
            }
            double d = a[0, 3] / a[0, 0], e = a[1, 3] / a[1, 1], g = a[2, 3] / a[2, 2];
            var circle = new CogCircle { SelectedSpaceName = InputImage?.SelectedSpaceName ?? "." };
            circle.CenterX = -d / 2;
            circle.CenterY = -e / 2;
            circle.Radius = Math.Sqrt(Math.Max(0, d * d / 4 + e * e / 4 - g));
            Result = new CogFitCircleResults(circle);
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }
}

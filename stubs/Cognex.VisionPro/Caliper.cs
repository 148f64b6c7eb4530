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
        ToolXYType = 0x2,
        ToolRTheta = 0x4,
        AllCaliperUsedTools = 0x8,
        AllCaliperUnusedTools = 0x10,
        AllCaliperChildRegions = 0x20,
        AllCaliperChildResults = 0x40,
        FoundLine = ToolXYType,
        All = InputImage | ToolXYType | ToolRTheta | AllCaliperUsedTools | AllCaliperUnusedTools | AllCaliperChildRegions | AllCaliperChildResults
    }

    [Flags]
    public enum CogFindCircleLastRunRecordConstants
    {
        None = 0,
        InputImage = 0x1,
        Circle = 0x2,
        Arc = 0x4,
        AllCaliperUsedTools = 0x8,
        AllCaliperUnusedTools = 0x10,
        AllCaliperChildRegions = 0x20,
        AllCaliperChildResults = 0x40,
        All = InputImage | Circle | Arc | AllCaliperUsedTools | AllCaliperUnusedTools | AllCaliperChildRegions | AllCaliperChildResults
    }

    [Flags]
    public enum CogFindCornerLastRunRecordConstants
    {
        None = 0,
        InputImage = 0x1,
        ToolXYType = 0x2,
        ToolRTheta = 0x4,
        AllCaliperUsedTools = 0x8,
        AllCaliperUnusedTools = 0x10,
        AllCaliperChildRegions = 0x20,
        AllCaliperChildResults = 0x40,
        CornerPoint = 0x80,
        All = InputImage | ToolXYType | ToolRTheta | AllCaliperUsedTools | AllCaliperUnusedTools | AllCaliperChildRegions | AllCaliperChildResults | CornerPoint
    }

    [Flags]
    public enum CogFindLineResultGraphicConstants
    {
        None = 0,
        Edge = 0x1,
        Region = 0x2,
        Result = 0x4
    }

    [Flags]
    public enum CogFindCircleResultGraphicConstants
    {
        None = 0,
        Edge = 0x1,
        Region = 0x2,
        Result = 0x4,
        Arc = 0x8
    }

    [Flags]
    public enum CogFitLineLastRunRecordConstants
    {
        None = 0,
        FittedLine = 0x1,
        RestrictedLine = 0x2,
        UnrestrictedLine = 0x4
    }

    [Flags]
    public enum CogFitLineResultGraphicConstants
    {
        None = 0,
        FittedLine = 0x1,
        RestrictedLine = 0x2,
        UnrestrictedLine = 0x4
    }

    [Flags]
    public enum CogFitCircleLastRunRecordConstants
    {
        None = 0,
        FittedCircle = 0x1,
        RestrictedCircle = 0x2,
        UnrestrictedCircle = 0x4
    }

    [Flags]
    public enum CogFitCircleResultGraphicConstants
    {
        None = 0,
        FittedCircle = 0x1,
        RestrictedCircle = 0x2,
        UnrestrictedCircle = 0x4
    }

    [Flags]
    public enum CogCaliperResultGraphicConstants
    {
        None = 0,
        Edges = 0x1,
        CaliperBox = 0x2
    }

    [Flags]
    public enum CogCaliperLastRunRecordConstants
    {
        None = 0,
        InputImage = 0x1,
        CaliperBox = 0x2
    }

    public enum CogFindCircleSearchDirectionConstants
    {
        Inward,
        Outward
    }

    /// <summary>Scores a caliper edge by its position.</summary>
    [Serializable]
    public class CogCaliperScorerPosition
    {
        public bool Enabled { get; set; } = true;
    }

    /// <summary>Scores a caliper edge by its position, scoring the negative side.</summary>
    [Serializable]
    public class CogCaliperScorerPositionNeg : CogCaliperScorerPosition
    {
    }

    /// <summary>Parameters of each caliper.</summary>
    [Serializable]
    public class CogCaliper
    {
        public int FilterHalfSizeInPixels { get; set; } = 2;
        public CogCaliperPolarityConstants Edge0Polarity { get; set; }
        public double ContrastThreshold { get; set; } = 5;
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
        public int NumToIgnore { get; set; }
        public CogCaliper CaliperRunParams { get; } = new CogCaliper();
    }

    /// <summary>Run parameters of a circle search: calipers placed along the expected arc.</summary>
    [Serializable]
    public class CogFindCircle
    {
        public CogCircularArc ExpectedCircularArc { get; set; } = new CogCircularArc();
        public int NumCalipers { get; set; } = 6;
        public double CaliperProjectionLength { get; set; } = 10;
        public double CaliperSearchLength { get; set; } = 30;
        public CogFindCircleSearchDirectionConstants CaliperSearchDirection { get; set; }
        public int NumToIgnore { get; set; }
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

        /// <summary>The caliper's found point as a marker (nothing when it found no edge).</summary>
        public ICogGraphic CreateResultGraphics(CogFindLineResultGraphicConstants graphics)
        {
            var group = new CogCompositeShape();
            if (Found) group.Shapes.Add(new CogPointMarker { X = X, Y = Y });
            return group;
        }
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

        /// <summary>The caliper's found point as a marker (nothing when it found no edge).</summary>
        public ICogGraphic CreateResultGraphics(CogFindCircleResultGraphicConstants graphics)
        {
            var group = new CogCompositeShape();
            if (Found) group.Shapes.Add(new CogPointMarker { X = X, Y = Y });
            return group;
        }
    }

    /// <summary>The calipers' points and the line through the used ones (null when none was found).</summary>
    [Serializable]
    public class CogFindLineResults : IEnumerable<CogFindLineResult>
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

        public IEnumerator<CogFindLineResult> GetEnumerator() => _points.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _points.GetEnumerator();
    }

    /// <summary>The calipers' points and the circle through the used ones (null when none was found).</summary>
    [Serializable]
    public class CogFindCircleResults : IEnumerable<CogFindCircleResult>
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

        public CogCircularArc GetCircularArc() => _circle == null ? null : new CogCircularArc { CenterX = _circle.CenterX, CenterY = _circle.CenterY, Radius = _circle.Radius, AngleSpan = 2 * Math.PI };

        public IEnumerator<CogFindCircleResult> GetEnumerator() => _points.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _points.GetEnumerator();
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

    /// <summary>Finds a circle with calipers placed along the expected arc; in this stand-in no caliper finds an edge.</summary>
    [Serializable]
    public class CogFindCircleTool : CogToolBase
    {
        public CogFindCircleTool() { }
        protected CogFindCircleTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogFindCircle RunParams { get; set; } = new CogFindCircle();
        public CogFindCircleResults Results { get; private set; }
        public CogFindCircleLastRunRecordConstants LastRunRecordEnable { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            var points = new List<CogFindCircleResult>();
            for (int i = 0; i < RunParams.NumCalipers; i++) points.Add(new CogFindCircleResult(0, 0, false, false));
            Results = new CogFindCircleResults(points, null);
            message = "No edge found.";
            return CogToolResultConstants.Reject;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>One edge (or edge pair) a caliper found.</summary>
    [Serializable]
    public class CogCaliperResult
    {
        public CogCaliperResult(double position, double score)
        {
            Position = position;
            Score = score;
        }

        public double Position { get; }
        public double Score { get; }

        public ICogGraphic CreateResultGraphics(CogCaliperResultGraphicConstants graphics) => new CogCompositeShape();
    }

    [Serializable]
    public class CogCaliperResults : List<CogCaliperResult>
    {
    }

    /// <summary>Looks for edges across its region; in this stand-in it finds none.</summary>
    [Serializable]
    public class CogCaliperTool : CogToolBase
    {
        public CogCaliperTool() { }
        protected CogCaliperTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogRectangleAffine Region { get; set; } = new CogRectangleAffine();
        public CogCaliper RunParams { get; set; } = new CogCaliper();
        public CogCaliperResults Results { get; private set; }
        public CogCaliperLastRunRecordConstants LastRunRecordEnable { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            Results = new CogCaliperResults();
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Two found lines and their corner.</summary>
    [Serializable]
    public class CogFindCornerResult
    {
        public CogFindCornerResult(CogFindLineResults lineResultsA, CogFindLineResults lineResultsB)
        {
            LineResultsA = lineResultsA;
            LineResultsB = lineResultsB;
            var a = lineResultsA?.GetLine();
            var b = lineResultsB?.GetLine();
            if (a != null && b != null)
            {
                CogMath.IntersectLineLine(a, b, null, out int count, out double x, out double y, out double angle);
                CornerFound = count > 0;
                CornerX = x;
                CornerY = y;
            }
        }

        public CogFindLineResults LineResultsA { get; }
        public CogFindLineResults LineResultsB { get; }
        public bool CornerFound { get; }
        public double CornerX { get; }
        public double CornerY { get; }
    }

    /// <summary>Finds two lines with calipers and their corner; in this stand-in no caliper finds an edge.</summary>
    [Serializable]
    public class CogFindCornerTool : CogToolBase
    {
        public CogFindCornerTool() { }
        protected CogFindCornerTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogFindLine RunParamsA { get; set; } = new CogFindLine();
        public CogFindLine RunParamsB { get; set; } = new CogFindLine();
        public CogFindCornerResult Result { get; private set; }
        public CogFindCornerLastRunRecordConstants LastRunRecordEnable { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            var a = new List<CogFindLineResult>();
            var b = new List<CogFindLineResult>();
            for (int i = 0; i < RunParamsA.NumCalipers; i++) a.Add(new CogFindLineResult(0, 0, false, false));
            for (int i = 0; i < RunParamsB.NumCalipers; i++) b.Add(new CogFindLineResult(0, 0, false, false));
            Result = new CogFindCornerResult(new CogFindLineResults(a, null), new CogFindLineResults(b, null));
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

        /// <summary>How many points there are; setting it adds points at (0, 0) or drops the last ones.</summary>
        public int NumPoints
        {
            get { return Xs.Count; }
            set
            {
                while (Xs.Count < value) AddPoint(0, 0);
                if (Xs.Count > value)
                {
                    Xs.RemoveRange(value, Xs.Count - value);
                    Ys.RemoveRange(value, Ys.Count - value);
                }
            }
        }

        public void AddPoint(double x, double y)
        {
            Xs.Add(x);
            Ys.Add(y);
        }

        public void SetPoint(int index, double x, double y)
        {
            Xs[index] = x;
            Ys[index] = y;
        }

        public void GetPoint(int index, out double x, out double y)
        {
            x = Xs[index];
            y = Ys[index];
        }

        public void DeletePoint(int index)
        {
            Xs.RemoveAt(index);
            Ys.RemoveAt(index);
        }
    }

    /// <summary>The fitted line and its RMS distance from the points.</summary>
    [Serializable]
    public class CogFitLineResult
    {
        private readonly CogLine _line;

        internal CogFitLineResult(CogLine line, double rmsError, int numPointsUsed)
        {
            _line = line;
            RMSError = rmsError;
            NumPointsUsed = numPointsUsed;
        }

        public double RMSError { get; }
        public int NumPointsUsed { get; }

        public CogLine GetLine() => _line;

        public CogLineSegment GetLineSegment() => _line == null ? null : new CogLineSegment { SelectedSpaceName = _line.SelectedSpaceName };

        /// <summary>The fitted line as the graphic of each kind the flags ask for.</summary>
        public CogGraphicCollection CreateResultGraphics(CogFitLineResultGraphicConstants graphics)
        {
            var group = new CogGraphicCollection();
            if (_line != null && graphics != CogFitLineResultGraphicConstants.None) group.Add(_line.Copy());
            return group;
        }
    }

    /// <summary>The fitted circle and its RMS distance from the points.</summary>
    [Serializable]
    public class CogFitCircleResult
    {
        private readonly CogCircle _circle;

        internal CogFitCircleResult(CogCircle circle, double rmsError, int numPointsUsed)
        {
            _circle = circle;
            RMSError = rmsError;
            NumPointsUsed = numPointsUsed;
        }

        public double RMSError { get; }
        public int NumPointsUsed { get; }

        public CogCircle GetCircle() => _circle;

        /// <summary>The fitted circle as the graphic of each kind the flags ask for.</summary>
        public CogGraphicCollection CreateResultGraphics(CogFitCircleResultGraphicConstants graphics)
        {
            var group = new CogGraphicCollection();
            if (_circle != null && graphics != CogFitCircleResultGraphicConstants.None) group.Add(_circle.Copy());
            return group;
        }
    }

    /// <summary>Fits a line to the given points (total least squares); needs two points.</summary>
    [Serializable]
    public class CogFitLineTool : CogToolBase
    {
        public CogFitLineTool() { }
        protected CogFitLineTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogFitPoints RunParams { get; } = new CogFitPoints();
        public CogFitLineResult Result { get; private set; }
        public CogFitLineLastRunRecordConstants LastRunRecordEnable { get; set; }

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
            double rotation = 0.5 * Math.Atan2(2 * sxy, sxx - syy);
            line.SetXYRotation(mx, my, rotation);
            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                double d = -Math.Sin(rotation) * (RunParams.Xs[i] - mx) + Math.Cos(rotation) * (RunParams.Ys[i] - my);
                sum += d * d;
            }
            Result = new CogFitLineResult(line, Math.Sqrt(sum / n), n);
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
        public CogFitCircleResult Result { get; private set; }
        public CogFitCircleLastRunRecordConstants LastRunRecordEnable { get; set; }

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
            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                double dist = Math.Sqrt(Math.Pow(RunParams.Xs[i] - circle.CenterX, 2) + Math.Pow(RunParams.Ys[i] - circle.CenterY, 2)) - circle.Radius;
                sum += dist * dist;
            }
            Result = new CogFitCircleResult(circle, Math.Sqrt(sum / n), n);
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }
}

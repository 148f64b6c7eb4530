// Stand-in for the outside vision library (Cognex.VisionPro.PMAlign): the pattern-match tool, its
// pattern, run parameters and results, and its edit control, written from their callers. Training
// and searching are the library's engine: a pattern trains from its image and region (it keeps
// them), but a search finds no match, so the results are always empty.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.PMAlign
{
    [Serializable]
    public class CogPMAlignResult
    {
        private readonly CogTransform2DLinear _pose;

        public CogPMAlignResult(CogTransform2DLinear pose, double score)
        {
            _pose = pose;
            Score = score;
        }

        public double Score { get; }

        /// <summary>Where the pattern was found: its translation and rotation.</summary>
        public CogTransform2DLinear GetPose() => _pose;

        /// <summary>The match's origin as a marker at its pose.</summary>
        public ICogGraphic CreateResultGraphics(CogPMAlignResultGraphicConstants graphics)
        {
            var group = new CogCompositeShape();
            if (graphics != CogPMAlignResultGraphicConstants.None)
                group.Shapes.Add(new CogPointMarker { X = _pose.TranslationX, Y = _pose.TranslationY, Rotation = _pose.Rotation });
            return group;
        }
    }

    [Serializable]
    public class CogPMAlignResults : ICloneable, IEnumerable<CogPMAlignResult>
    {
        private readonly List<CogPMAlignResult> _results = new List<CogPMAlignResult>();

        public CogPMAlignResults()
        {
        }

        public CogPMAlignResults(IEnumerable<CogPMAlignResult> results)
        {
            _results.AddRange(results);
        }

        public int Count => _results.Count;

        public CogPMAlignResult this[int index] => _results[index];

        public object Clone() => new CogPMAlignResults(_results);

        public IEnumerator<CogPMAlignResult> GetEnumerator() => _results.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _results.GetEnumerator();
    }
}

namespace Cognex.VisionPro.PMAlign
{
    public enum CogPMAlignTrainModeConstants
    {
        Image,
        ShapeModels,
        ShapeModelsWithImage
    }

    public enum CogPMAlignZoneConstants
    {
        Nominal,
        LowHigh
    }

    [Flags]
    public enum CogPMAlignResultGraphicConstants
    {
        None = 0,
        MatchRegion = 0x1,
        FeatureBounds = 0x2,
        FeatureOriginAdorn = 0x4,
        IntermediateFeatureOrigin = 0x8,
        FeatureEdgelets = 0x10,
        All = MatchRegion | FeatureBounds | FeatureOriginAdorn | IntermediateFeatureOrigin | FeatureEdgelets
    }

    [Flags]
    public enum CogPMAlignCurrentRecordConstants
    {
        None = 0,
        InputImage = 0x1,
        TrainImage = 0x2,
        TrainRegion = 0x4,
        SearchRegion = 0x8,
        PatternOrigin = 0x10,
        TrainImageMask = 0x20,
        All = InputImage | TrainImage | TrainRegion | SearchRegion | PatternOrigin | TrainImageMask
    }

    [Flags]
    public enum CogPMAlignLastRunRecordConstants
    {
        None = 0,
        InputImage = 0x1,
        ResultsMatchRegion = 0x2,
        ResultsOrigin = 0x40,
        ResultsIntermediateOrigin = 0x80,
        ResultsEdgelets = 0x100,
        All = InputImage | ResultsMatchRegion | ResultsOrigin | ResultsIntermediateOrigin | ResultsEdgelets
    }

    /// <summary>An allowed range of a degree of freedom (angle, scale): a nominal value or low to high.</summary>
    [Serializable]
    public class CogPMAlignZone
    {
        public CogPMAlignZoneConstants Configuration { get; set; }
        public double Nominal { get; set; }
        public double Low { get; set; }
        public double High { get; set; }
    }

    /// <summary>Parameters of a pattern search.</summary>
    [Serializable]
    public class CogPMAlignRunParams
    {
        public CogPMAlignZone ZoneAngle { get; set; } = new CogPMAlignZone();
        public CogPMAlignZone ZoneScale { get; set; } = new CogPMAlignZone { Nominal = 1, Low = 1, High = 1 };
        public double AcceptThreshold { get; set; } = 0.5;
        public int ApproximateNumberToFind { get; set; } = 1;
        public bool OutsideRegionThresholdEnabled { get; set; }
    }

    /// <summary>A trained pattern: its image, region and origin.</summary>
    [Serializable]
    public class CogPMAlignPattern
    {
        private bool _trained;

        public ICogImage TrainImage { get; set; }
        public ICogImage TrainImageMask { get; set; }
        public ICogRegion TrainRegion { get; set; } = new CogRectangleAffine();
        public CogPMAlignTrainModeConstants TrainMode { get; set; }
        public bool IgnorePolarity { get; set; }
        public CogTransform2DLinear Origin { get; set; } = new CogTransform2DLinear();
        public bool Trained => _trained;

        /// <summary>Trains the pattern from TrainImage inside TrainRegion.</summary>
        public void Train()
        {
            if (TrainImage == null) throw new CogImageNullException();
            _trained = true;
        }

        public void Untrain()
        {
            _trained = false;
        }
    }

    /// <summary>Searches InputImage (inside SearchRegion, or all of it) for the trained pattern; it finds none.</summary>
    [Serializable]
    public class CogPMAlignTool : CogToolBase
    {
        public CogPMAlignTool() { }
        protected CogPMAlignTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogRegion SearchRegion { get; set; }
        public CogPMAlignPattern Pattern { get; set; } = new CogPMAlignPattern();
        public CogPMAlignRunParams RunParams { get; set; } = new CogPMAlignRunParams();
        public CogPMAlignResults Results { get; private set; }
        public CogPMAlignCurrentRecordConstants CurrentRecordEnable { get; set; }
        public CogPMAlignLastRunRecordConstants LastRunRecordEnable { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            Results = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            if (!Pattern.Trained) throw new CogException("The pattern is not trained.");
            Results = new CogPMAlignResults();
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Edit control of a pattern-match tool.</summary>
    [ToolboxItem(true)]
    public class CogPMAlignEditV2 : CogToolEditControlBaseV2
    {
        public CogPMAlignEditV2() : base(true) { }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CogPMAlignTool Subject
        {
            get { return GetSubject() as CogPMAlignTool; }
            set { SetSubject(value); }
        }
    }
}

// Stand-in for the outside vision library (Cognex.VisionPro.SearchMax): the contour search tool, its
// pattern, run parameters, results and edit control, written from their callers. Searching is the
// library's engine: a pattern trains (it keeps its image and region) but a search finds nothing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.SearchMax
{
    /// <summary>Parameters of a contour search.</summary>
    [Serializable]
    public class CogSearchMaxRunParams
    {
        public double AcceptThreshold { get; set; } = 0.5;
        public int NumToFind { get; set; } = 1;
    }

    /// <summary>A trained contour pattern: its image, region and origin.</summary>
    [Serializable]
    public class CogSearchMaxPattern
    {
        private bool _trained;

        public ICogImage TrainImage { get; set; }
        public ICogRegion TrainRegion { get; set; } = new CogRectangleAffine();
        public CogTransform2DLinear Origin { get; set; } = new CogTransform2DLinear();
        public bool Trained => _trained;

        public void Train()
        {
            if (TrainImage == null) throw new CogImageNullException();
            _trained = true;
        }
    }

    [Serializable]
    public class CogSearchMaxResult
    {
        private readonly CogTransform2DLinear _pose;

        public CogSearchMaxResult(CogTransform2DLinear pose, double score)
        {
            _pose = pose;
            Score = score;
        }

        public double Score { get; }

        public CogTransform2DLinear GetPose() => _pose;
    }

    [Serializable]
    public class CogSearchMaxResults : List<CogSearchMaxResult>
    {
    }

    /// <summary>Searches InputImage (inside SearchRegion, or all of it) for the trained pattern; it finds none.</summary>
    [Serializable]
    public class CogSearchMaxTool : CogToolBase
    {
        public CogSearchMaxTool() { }
        protected CogSearchMaxTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogRegion SearchRegion { get; set; }
        public CogSearchMaxPattern Pattern { get; set; } = new CogSearchMaxPattern();
        public CogSearchMaxRunParams RunParams { get; set; } = new CogSearchMaxRunParams();
        public CogSearchMaxResults Results { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            Results = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            if (!Pattern.Trained) throw new CogException("The pattern is not trained.");
            Results = new CogSearchMaxResults();
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Edit control of a contour search tool.</summary>
    [ToolboxItem(true)]
    public class CogSearchMaxEditV2 : CogToolEditControlBaseV2
    {
        public CogSearchMaxEditV2() : base(true) { }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CogSearchMaxTool Subject
        {
            get { return GetSubject() as CogSearchMaxTool; }
            set { SetSubject(value); }
        }
    }
}

// Stand-in for the outside vision library (Cognex.VisionPro.EdgeInspect): the bead-inspection tool,
// its pattern (the trained bead path), run parameters, results, edit control and editing forms,
// written from their callers. Finding the bead path and inspecting it are the library's engine: the
// pattern finds no path and a run reports no defect.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.EdgeInspect
{
    [Flags]
    public enum CogBeadInspectDefectTypeConstants
    {
        None = 0,
        NarrowBead = 0x1,
        WideBead = 0x2,
        LeftEdgeInward = 0x4,
        LeftEdgeOutward = 0x8,
        RightEdgeInward = 0x10,
        MissingEdge = 0x20,
        DoubleBeadOutside = 0x40
    }

    /// <summary>Parameters of a bead inspection.</summary>
    [Serializable]
    public class CogBeadInspectRunParams
    {
        public double WidthMin { get; set; }
        public bool WidthMinEnabled { get; set; }
        public double WidthMax { get; set; }
        public bool WidthMaxEnabled { get; set; }
        public double ContrastThreshold { get; set; } = 10;
        public double StepThreshold { get; set; }
        public bool StepThresholdEnabled { get; set; }
        public double CoverageMin { get; set; }
        public bool CoverageMinEnabled { get; set; }
        public double CoverageMax { get; set; }
        public bool CoverageMaxEnabled { get; set; }
        public double AbsoluteDistanceThreshold { get; set; }
        public int ConsecutiveFailingCalipersMin { get; set; } = 1;

        /// <summary>Takes the mask and fill lists of the other parameters.</summary>
        public void CreateAndCopyMaskAndFillLists(CogBeadInspectRunParams other)
        {
        }
    }

    /// <summary>A found bead path: its coarse contour.</summary>
    [Serializable]
    public class CogBeadInspectFindResult
    {
        private readonly CogGeneralContour _coarsePath;

        public CogBeadInspectFindResult(CogGeneralContour coarsePath)
        {
            _coarsePath = coarsePath;
        }

        public CogGeneralContour GetCoarsePath() => _coarsePath;

        public double BeadWidth { get; set; }
    }

    [Serializable]
    public class CogBeadInspectFindResults : List<CogBeadInspectFindResult>
    {
    }

    /// <summary>Where to start looking for the bead path.</summary>
    [Serializable]
    public class CogBeadInspectFindParams
    {
        public CogCircle StartCircle { get; set; } = new CogCircle();
        public int MaxNumResults { get; set; } = 1;
        public bool AutoCompute { get; set; }
    }

    /// <summary>What training gave: parameters suggested for the runs.</summary>
    [Serializable]
    public class CogBeadInspectTrainResult
    {
        public CogBeadInspectRunParams GetSuggestedRunParams() => new CogBeadInspectRunParams();
    }

    /// <summary>The trained bead: its image, found paths and train result.</summary>
    [Serializable]
    public class CogBeadInspectPattern
    {
        private CogGeneralContour _coarseContour;

        public ICogVisionData TrainImage { get; set; }
        public CogBeadInspectFindParams FindParams { get; set; } = new CogBeadInspectFindParams();
        public CogBeadInspectFindResults FindResults { get; private set; } = new CogBeadInspectFindResults();
        public bool Found => FindResults.Count > 0;
        public CogBeadInspectTrainResult TrainResult { get; private set; }
        public bool Trained => TrainResult != null;

        /// <summary>Looks for the bead path from the start circle; this stand-in finds none.</summary>
        public void Find()
        {
            if (TrainImage == null) throw new CogImageNullException();
            FindResults = new CogBeadInspectFindResults();
        }

        public void SetCoarseContour(CogGeneralContour contour)
        {
            _coarseContour = contour;
        }

        /// <summary>Trains on the coarse contour that was found or set; without one, training fails.</summary>
        public void Train()
        {
            if (TrainImage == null) throw new CogImageNullException();
            if (_coarseContour == null && !Found) throw new CogException("No bead path to train on.");
            TrainResult = new CogBeadInspectTrainResult();
        }
    }

    [Serializable]
    public class CogBeadInspectDefect
    {
        public CogBeadInspectDefectTypeConstants DefectClass { get; set; }
    }

    [Serializable]
    public class CogBeadInspectResult
    {
        public List<CogBeadInspectDefect> Defects { get; } = new List<CogBeadInspectDefect>();
    }

    /// <summary>Inspects the bead along the trained path; this stand-in reports no defect.</summary>
    [Serializable]
    public class CogBeadInspectTool : CogToolBase
    {
        public CogBeadInspectTool() { }
        protected CogBeadInspectTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogVisionData InputImage { get; set; }
        public CogBeadInspectPattern Pattern { get; set; } = new CogBeadInspectPattern();
        public CogBeadInspectRunParams RunParams { get; set; } = new CogBeadInspectRunParams();
        public CogBeadInspectResult Result { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            Result = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            if (!Pattern.Trained) throw new CogException("The pattern is not trained.");
            Result = new CogBeadInspectResult();
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Edit control of a bead-inspection tool.</summary>
    [ToolboxItem(true)]
    public class CogBeadInspectEditV2 : CogToolEditControlBaseV2
    {
        public CogBeadInspectEditV2() : base(true) { }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CogBeadInspectTool Subject
        {
            get { return GetSubject() as CogBeadInspectTool; }
            set { SetSubject(value); }
        }
    }

    /// <summary>Form for editing a contour over an image; it shows the image and keeps the contour.</summary>
    public class CogContourEditForm : Form
    {
        private readonly Display.CogDisplay _display = new Display.CogDisplay { Dock = DockStyle.Fill };

        public CogContourEditForm()
        {
            Controls.Add(_display);
        }

        public bool ContourModified { get; private set; }
        public CogGeneralContour UpdatedContour { get; private set; }

        public void SetSubjectAndInitialize(CogGeneralContour contour, ICogVisionData image)
        {
            UpdatedContour = contour;
            _display.Image = image as ICogImage;
            if (contour != null) _display.InteractiveGraphics.Add(contour, "contour", false);
        }
    }

    /// <summary>Form for editing the mask and fill lists of bead-inspection parameters over the train image.</summary>
    public class CogBeadInspectMaskAndFillEdgeEditForm : Form
    {
        private readonly Display.CogDisplay _display = new Display.CogDisplay { Dock = DockStyle.Fill };

        public CogBeadInspectMaskAndFillEdgeEditForm(CogBeadInspectTrainResult trainResult, CogBeadInspectRunParams runParams, bool showToolBar)
        {
            TrainResult = trainResult;
            RunParams = runParams;
            Controls.Add(_display);
        }

        public CogBeadInspectTrainResult TrainResult { get; }
        public CogBeadInspectRunParams RunParams { get; }

        public ICogImage Subject
        {
            get { return _display.Image; }
            set { _display.Image = value; }
        }
    }
}

namespace Cognex.VisionPro.EdgeInspect.Controls { internal static class NamespaceMarker { } }

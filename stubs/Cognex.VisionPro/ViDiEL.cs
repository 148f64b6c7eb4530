// Stand-in for the outside vision library (Cognex.VisionPro.ViDiEL): the deep-learning segment,
// classify and OCR tools and their edit controls, written from their callers. The deep-learning
// runtime is the library's engine: the tools hold their input image and a run fails.
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.ViDiEL
{
    /// <summary>Base of the deep-learning tools: a run needs the runtime, which this stand-in does not have.</summary>
    [Serializable]
    public abstract class CogViDiELToolBase : CogToolBase
    {
        protected CogViDiELToolBase() { }
        protected CogViDiELToolBase(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            throw new CogException("The deep-learning runtime is not available.");
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    [Serializable]
    public class CogSegmentTool : CogViDiELToolBase
    {
        public CogSegmentTool() { }
        protected CogSegmentTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class CogClassifyTool : CogViDiELToolBase
    {
        public CogClassifyTool() { }
        protected CogClassifyTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class CogOCRTool : CogViDiELToolBase
    {
        public CogOCRTool() { }
        protected CogOCRTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [ToolboxItem(true)]
    public class CogSegmentEditV2 : CogToolEditControlBaseV2
    {
        public CogSegmentEditV2() : base(true) { }
    }

    [ToolboxItem(true)]
    public class CogClassifyEditV2 : CogToolEditControlBaseV2
    {
        public CogClassifyEditV2() : base(true) { }
    }

    [ToolboxItem(true)]
    public class CogOCREditV2 : CogToolEditControlBaseV2
    {
        public CogOCREditV2() : base(true) { }
    }
}

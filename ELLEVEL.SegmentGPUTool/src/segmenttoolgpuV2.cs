using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Edit control of SegmentGPUTool, hosted by the tool editor (named by the tool's Editor
    /// attribute); the base shows the run status and the last-run record.
    /// </summary>
    public class segmenttoolgpuV2 : CogToolEditControlBaseV2
    {
        public SegmentGPUTool Subject
        {
            get { return GetSubject() as SegmentGPUTool; }
            set { SetSubject(value); }
        }
    }
}

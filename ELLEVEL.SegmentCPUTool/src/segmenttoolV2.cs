using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Edit control of SegmentCPUTool, hosted by the tool editor (named by the tool's Editor
    /// attribute); the base shows the run status and the last-run record.
    /// </summary>
    public class segmenttoolV2 : CogToolEditControlBaseV2
    {
        public SegmentCPUTool Subject
        {
            get { return GetSubject() as SegmentCPUTool; }
            set { SetSubject(value); }
        }
    }
}

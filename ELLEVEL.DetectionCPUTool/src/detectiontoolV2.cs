using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Edit control of DetectionCPUTool, hosted by the tool editor (named by the tool's Editor
    /// attribute); the base shows the run status and the last-run record.
    /// </summary>
    public class detectiontoolV2 : CogToolEditControlBaseV2
    {
        public DetectionCPUTool Subject
        {
            get { return GetSubject() as DetectionCPUTool; }
            set { SetSubject(value); }
        }
    }
}

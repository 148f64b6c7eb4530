using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Edit control of ClassifyGPUTool, hosted by the tool editor (named by the tool's Editor
    /// attribute); the base shows the run status and the last-run record.
    /// </summary>
    public class classifytoolgpuV2 : CogToolEditControlBaseV2
    {
        public ClassifyGPUTool Subject
        {
            get { return GetSubject() as ClassifyGPUTool; }
            set { SetSubject(value); }
        }
    }
}

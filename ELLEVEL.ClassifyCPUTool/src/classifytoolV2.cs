using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Edit control of ClassifyCPUTool, hosted by the tool editor (named by the tool's Editor
    /// attribute); the base shows the run status and the last-run record.
    /// </summary>
    public class classifytoolV2 : CogToolEditControlBaseV2
    {
        public ClassifyCPUTool Subject
        {
            get { return GetSubject() as ClassifyCPUTool; }
            set { SetSubject(value); }
        }
    }
}

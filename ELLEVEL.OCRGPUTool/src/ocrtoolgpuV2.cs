using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Edit control of OCRGPUTool, hosted by the tool editor (named by the tool's Editor
    /// attribute); the base shows the run status and the last-run record.
    /// </summary>
    public class ocrtoolgpuV2 : CogToolEditControlBaseV2
    {
        public OCRGPUTool Subject
        {
            get { return GetSubject() as OCRGPUTool; }
            set { SetSubject(value); }
        }
    }
}

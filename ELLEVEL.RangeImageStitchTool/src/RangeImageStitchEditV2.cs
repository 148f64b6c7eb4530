using System.ComponentModel;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// The editor that RangeImageStitchTool names; its designer file is not in the repo, so it
    /// offers the base tool editor only (run, status, record display) for the tool as subject.
    /// </summary>
    [ToolboxItem(true)]
    public class RangeImageStitchEditV2 : CogToolEditControlBaseV2
    {
        public RangeImageStitchEditV2() : base(false)
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public RangeImageStitchTool Subject
        {
            get { return GetSubject() as RangeImageStitchTool; }
            set { SetSubject(value); }
        }
    }
}

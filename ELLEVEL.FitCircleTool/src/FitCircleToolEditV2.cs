using System.ComponentModel;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// The editor that FitCircleTool names; its own file is not in the repo, so it offers the base
    /// tool editor only (run, status, record display) for the tool as subject.
    /// </summary>
    [ToolboxItem(true)]
    public class FitCircleToolEditV2 : CogToolEditControlBaseV2
    {
        public FitCircleToolEditV2() : base(false)
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public FitCircleTool Subject
        {
            get { return GetSubject() as FitCircleTool; }
            set { SetSubject(value); }
        }
    }
}

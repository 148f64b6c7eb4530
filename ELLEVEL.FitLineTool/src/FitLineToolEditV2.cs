using System.ComponentModel;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Edit control that the tool editor hosts for a FitLineTool (named in the tool's Editor
    /// attribute): the base shows the tool's records and run status.
    /// </summary>
    public class FitLineToolEditV2 : CogToolEditControlBaseV2
    {
        [ToolboxItem(true)]
        public FitLineToolEditV2() : base(false)
        {
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FitLineTool Subject
        {
            get => GetSubject() as FitLineTool;
            set => SetSubject(value);
        }
    }
}

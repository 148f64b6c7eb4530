using System.ComponentModel;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Edit control that the tool editor hosts for a FindLineMinMaxPointTool (named in the tool's
    /// Editor attribute): the base shows the tool's records and run status.
    /// </summary>
    public class FindLineMinMaxPointToolEditV2 : CogToolEditControlBaseV2
    {
        [ToolboxItem(true)]
        public FindLineMinMaxPointToolEditV2() : base(false)
        {
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FindLineMinMaxPointTool Subject
        {
            get => GetSubject() as FindLineMinMaxPointTool;
            set => SetSubject(value);
        }
    }
}

using System.ComponentModel;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// The edit control that TwoLineOffsetTool names in its Editor attribute (its own file is not in the
    /// repo): it hosts the tool as its subject and offers the base tool editor (run, status, records).
    /// </summary>
    [ToolboxItem(true)]
    public class TwoLineOffsetEditV2 : CogToolEditControlBaseV2
    {
        public TwoLineOffsetEditV2()
            : base(false)
        {
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TwoLineOffsetTool Subject
        {
            get { return GetSubject() as TwoLineOffsetTool; }
            set { SetSubject(value); }
        }
    }
}

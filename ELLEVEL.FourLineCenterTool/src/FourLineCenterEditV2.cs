using System.ComponentModel;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// The edit control that FourLineCenterTool names in its Editor attribute (its own file is not in the
    /// repo): it hosts the tool as its subject and offers the base tool editor (run, status, records).
    /// </summary>
    [ToolboxItem(true)]
    public class FourLineCenterEditV2 : CogToolEditControlBaseV2
    {
        public FourLineCenterEditV2()
            : base(false)
        {
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FourLineCenterTool Subject
        {
            get { return GetSubject() as FourLineCenterTool; }
            set { SetSubject(value); }
        }
    }
}

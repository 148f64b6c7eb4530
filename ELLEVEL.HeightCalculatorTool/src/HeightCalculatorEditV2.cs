using System.ComponentModel;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Edit control that the tool editor hosts for a HeightCalculatorTool (named in the tool's
    /// Editor attribute): the base shows the tool's records and run status.
    /// </summary>
    [ToolboxItem(true)]
    public class HeightCalculatorEditV2 : CogToolEditControlBaseV2
    {
        public HeightCalculatorEditV2() : base(false)
        {
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HeightCalculatorTool Subject
        {
            get { return GetSubject() as HeightCalculatorTool; }
            set { SetSubject(value); }
        }
    }
}

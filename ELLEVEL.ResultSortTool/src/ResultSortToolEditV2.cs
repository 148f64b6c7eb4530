using System.ComponentModel;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// Edit control that the tool editor hosts for a ResultSortTool (named in the tool's Editor
    /// attribute): the base shows the tool's records and run status.
    /// </summary>
    [ToolboxItem(true)]
    public class ResultSortToolEditV2 : CogToolEditControlBaseV2
    {
        public ResultSortToolEditV2() : base(false)
        {
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ResultSortTool Subject
        {
            get { return GetSubject() as ResultSortTool; }
            set { SetSubject(value); }
        }
    }
}

using System.ComponentModel;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// The tool's edit control, named by its Editor attribute (its own file is not in the repo):
    /// it hosts the tool as its subject and shows the base's run status and last-run record.
    /// </summary>
    [ToolboxItem(true)]
    public class MapPointsEditV2 : CogToolEditControlBaseV2
    {
        public MapPointsEditV2()
            : base(false)
        {
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MapPointsTool Subject
        {
            get { return GetSubject() as MapPointsTool; }
            set { SetSubject(value); }
        }
    }
}

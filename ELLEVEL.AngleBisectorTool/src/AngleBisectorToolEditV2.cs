using System.ComponentModel;
using Cognex.VisionPro;

namespace ELLEVEL
{
    /// <summary>
    /// The tool's edit control, named by its Editor attribute (its own file is not in the repo):
    /// it hosts the tool as its subject and shows the base's run status and last-run record.
    /// </summary>
    [ToolboxItem(true)]
    public class AngleBisectorToolEditV2 : CogToolEditControlBaseV2
    {
        public AngleBisectorToolEditV2()
            : base(false)
        {
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AngleBisectorTool Subject
        {
            get { return GetSubject() as AngleBisectorTool; }
            set { SetSubject(value); }
        }
    }
}

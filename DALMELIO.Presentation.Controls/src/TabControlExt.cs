using System.Windows.Controls;

namespace DALMELIO.Presentation.Controls
{
    /// <summary>The shell's tab control, whose tabs the branch views list and reorder.</summary>
    public class TabControlExt : TabControl
    {
    }
}

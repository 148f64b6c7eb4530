using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DALMELIO.Presentation.Controls.CustomControls
{
    /// <summary>A button of the shell's toolbars that shows an icon as its content.</summary>
    public class IconButton : Button
    {
    }

    /// <summary>A toolbar toggle that shows an icon as its content.</summary>
    public class IconToggleButton : ToggleButton
    {
    }
}

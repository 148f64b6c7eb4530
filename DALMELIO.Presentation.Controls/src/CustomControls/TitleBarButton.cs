using System.Windows.Controls;

namespace DALMELIO.Presentation.Controls.CustomControls
{
    /// <summary>A button of a window's own title bar (close, minimize).</summary>
    public class TitleBarButton : Button
    {
    }
}

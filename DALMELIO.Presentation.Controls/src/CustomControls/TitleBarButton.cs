using System.Windows.Controls;

namespace DALMELIO.Presentation.Controls.CustomControls
{
    /// <summary>A button of a window's title bar (close, minimize, maximize).</summary>
    public class TitleBarButton : Button
    {
    }
}

using System.Windows.Controls;

namespace DALMELIO.Presentation.Controls.Primitives
{
    /// <summary>The frame that holds a message window's content.</summary>
    public class ThemeShadowChrome : Decorator
    {
    }

    /// <summary>A content presenter the shell's dialogs name and give a context menu.</summary>
    public class ContentPresenterEx : ContentPresenter
    {
    }
}

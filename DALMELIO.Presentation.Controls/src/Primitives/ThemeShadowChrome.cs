using System.Windows.Controls;

namespace DALMELIO.Presentation.Controls.Primitives
{
    /// <summary>The frame around the content of the shell's borderless windows, where the theme draws its shadow.</summary>
    public class ThemeShadowChrome : Decorator
    {
    }
}

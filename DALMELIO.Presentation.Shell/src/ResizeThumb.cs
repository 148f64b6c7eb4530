/*
 * A Thumb with no added behavior, usable as a distinct type.
 */
namespace DALMELIO.Presentation.Shell.UserControls
{
    public class ResizeThumb : System.Windows.Controls.Primitives.Thumb
    {
        public ResizeThumb()
        {
        }
    }
}

/*
 * Picks one of four settable data templates for a GuideMode item, so that one content host can
 * show a different panel for each guide mode.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Guide.GuideCalculation;
public class DataSetTemplateSelector : DataTemplateSelector
{
    public DataTemplate GrabTemplate { get; set; }
    public DataTemplate MoveGrabTemplate { get; set; }
    public DataTemplate CorrectTemplate { get; set; }
    public DataTemplate AssembleTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is null)
            return null;

        // Null items get no template; any other item is unboxed as GuideMode without a type check.
        GuideMode guideMode = (GuideMode)item;
        if (guideMode == GuideMode.Grab)
            return GrabTemplate;
        else if (guideMode == GuideMode.Assemble)
            return AssembleTemplate;
        else if (guideMode == GuideMode.MoveGrab)
            return MoveGrabTemplate;
        else if (guideMode == GuideMode.Correct)
            return CorrectTemplate;

        // A mode outside the four handled ones falls back to the base selector.
        return base.SelectTemplate(item, container);
    }
}

/*
 * Chooses the data template for a guide calculation step by the item's view model type, with one
 * settable template per step kind.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Guide.GuideCalculation;
public class StepTemplateSelector : DataTemplateSelector
{
    public DataTemplate ModeTemplate { get; set; }
    public DataTemplate TrainTemplate { get; set; }
    public DataTemplate DataSetTemplate { get; set; }
    public DataTemplate OffsetTemplate { get; set; }
    public DataTemplate LimitTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // The first matching type test wins.
        if (item is ModeViewModel) return ModeTemplate;
        if (item is TrainViewModel) return TrainTemplate;
        if (item is DataSetViewModel) return DataSetTemplate;
        if (item is OffsetViewModel) return OffsetTemplate;
        if (item is LimitViewModel) return LimitTemplate;

        // Items of any other type, including null, fall back to the base selector.
        return base.SelectTemplate(item, container);
    }
}

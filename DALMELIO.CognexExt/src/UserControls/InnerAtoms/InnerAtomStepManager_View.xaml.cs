/*
 * Code-behind for a step manager view, plus a one-way WPF converter that turns three fixed
 * step-name strings into translated display text through TranslateHelper and passes any other
 * value through unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms
{
    /// <summary>
    /// InnerAtomStepManager_View.xaml 的交互逻辑
    /// </summary>
    public partial class InnerAtomStepManager_View : UserControl
    {
        public InnerAtomStepManager_View()
        {
            this.InitializeComponent();
        }
    }
    public class StepNameConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a string becomes null here, matches no case and falls to the
            // default branch, so it is returned as it came in.
            var k = value as string;
            switch (k)
            {
                case "定位":
                    return TranslateHelper.Translate("Atom.FeatureGrabbing.StepName.PMAlign", true, false);
                case "特征":
                    return TranslateHelper.Translate("Atom.FeatureGrabbing.StepName.Feature", true, false);
                case "结果":
                    return TranslateHelper.Translate("Atom.FeatureGrabbing.StepName.Result", true, false);
                default:
                    return value;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing tells WPF to leave the source untouched, so edits in the target
            // never write a step name back.
            return Binding.DoNothing;
        }
    }
}

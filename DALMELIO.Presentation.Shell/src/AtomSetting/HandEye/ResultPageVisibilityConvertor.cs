/*
 * Decides which hand-eye result page is visible from the calculate status of a CalibManager's
 * steps. The parameter names the page ("None", "Failed" or "Complete"), and the element is Visible
 * only when the combined step status matches it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Core.HandEye;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;
public class ResultPageVisibilityConvertor : IValueConverter
{
    public static ResultPageVisibilityConvertor Instance { get; } = new ResultPageVisibilityConvertor();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value) || value is null)
            return Binding.DoNothing;

        if (value is not CalibManager calibManager)
            return Binding.DoNothing;

        var conditionStr = parameter as string;
        // Steps whose command control is "SC", or that are flagged to be ignored, take no part; a
        // step with no command format is kept.
        var stepList = calibManager.CalibSteps.Where(x => x.CommandFormat?.Control != "SC" && x.NeedIgnore == false);
        // If no step remains, the visibility is left unchanged.
        if (stepList == null || stepList.Count() == 0)
            return Binding.DoNothing;

        // 至少有一个是 None，因此显示 None
        if (stepList.Any(x => x.CalculateStatus == CommandStatus.None) && conditionStr == "None")
            return Visibility.Visible;

        // 没有一个是None，有一个是计算失败 -> 全部完成&计算失败
        if (stepList.All(x => x.CalculateStatus != CommandStatus.None) == true)
        {
            // For example, statuses Succeeded and Failed make "Failed" visible, while Succeeded
            // and None show only "None".
            if (stepList.Any(x => x.CalculateStatus == CommandStatus.Failed) && conditionStr == "Failed")
                return Visibility.Visible;
        }

        // 没有一个是None，没有一个是计算失败 -> 计算完成
        if (stepList.All(x => x.CalculateStatus == CommandStatus.Succeeded) && conditionStr == "Complete")
            return Visibility.Visible;

        // This is also the result for any parameter other than the three names.
        return Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Binding.DoNothing;
    }
}

/*
 * Turns a calibration manager into a numbered text list of its failed steps for one-way display. A
 * null, unset or non-manager value leaves the target unchanged, and conversion back never writes
 * anything.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using DALMELIO.Core.HandEye;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    public class CalibFailedInfoConvertor : IValueConverter {
        public static CalibFailedInfoConvertor Instance { get; } = new CalibFailedInfoConvertor();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || value == null)
            {
				return Binding.DoNothing;
            }

			CalibManager owner = value as CalibManager;
			if(owner == null)
            {
				return Binding.DoNothing;
            }

            // A step counts as failed when either its snap or its calculation reports Fail.
            var query = owner.CalibSteps.Where(x => x.SnapStatus == CommandStatus.Fail || x.CalculateStatus == CommandStatus.Fail);

            string steps = string.Empty;
			int index = 1;
			foreach (var item in query)
            {
                // Numbering starts at 1 and each entry ends with a blank line, so two failures
                // give "1. <format><error>" and "2. ..." separated by CRLF CRLF. A null command
                // format adds nothing, and no failures yield an empty string.
                steps += $"{index++}. {item.CommandFormat?.ToString()}{item.ErrorMessage}\r\n\r\n";
            }

            return steps;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}

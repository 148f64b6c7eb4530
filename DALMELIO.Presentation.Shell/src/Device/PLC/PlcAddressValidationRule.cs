/*
 * Validates the PLC address text typed into a grid cell. The owner overload records the bound
 * row's view model and accepts rows whose DataArea is "Tag" without further checks. For other
 * rows, empty text fails, and non-empty text is checked by PlcAddressValidatorManager against that
 * row's PLC. Any non-success result is turned into a translated message.
 */
using System.Globalization;
using System.Windows.Controls;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device.PLC;
using System.Windows.Data;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Device.PLC;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.UserControls.Device.PLC
{
    public class PlcAddressValidationRule : ValidationRule
    {
        /// <summary>
        /// Set by the owner overload and kept between calls; while it is null, only the empty check
        /// applies.
        /// </summary>
        PlcDataInfoViewModel _plcInfoViewModel;
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string content = value as string;
            if (string.IsNullOrEmpty(content))
            {
                return new ValidationResult(false, EnumDescriptionHelper.GetTranslaterDescription(PlcAddressValidateResultEnum.CannotBeEmpty));
            }
            if (_plcInfoViewModel is not null)
            {
                var result = PlcAddressValidatorManager.Validate(_plcInfoViewModel.PlcVm.Plc, content);
                if (result != PlcAddressValidateResultEnum.Success)
                {
                    return new ValidationResult(false, EnumDescriptionHelper.GetTranslaterDescription(result));
                }
            }

            return new ValidationResult(true, string.Empty);
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo, BindingExpressionBase owner)
        {
            if (owner is BindingExpression binding)
            {
                if (binding.DataItem is PlcDataInfoViewModel viewModel)
                {
                    _plcInfoViewModel = viewModel;
                    // "Tag" rows pass even when the text is empty, because they return before base
                    // validation runs.
                    if ((_plcInfoViewModel as PlcDataAddressInfoViewModel).DataArea == "Tag")
                    {
                        return new ValidationResult(true, string.Empty);
                    }
                }
            }
            // The base overload routes to the two-argument Validate above.
            return base.Validate(value, cultureInfo, owner);
        }
    }
}

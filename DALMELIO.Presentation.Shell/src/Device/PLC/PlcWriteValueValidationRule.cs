/*
 * Validates text typed as a value to write to a PLC item, using the row view model recorded by the
 * owner overload. Empty text always fails, and non-empty text passes when no row is known. String
 * items are checked by length: characters for OPC rows, encoded bytes for the others. Every other
 * type expects a comma-separated list whose item count equals Length, with each item parsed as a
 * boolean or as a number inside the type's range. Error messages are fixed keys such as
 * "InputLengthError".
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Controls;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device.PLC;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.UserControls.Device.PLC
{
    public class PlcWriteValueValidationRule : ValidationRule
    {
        /// <summary>
        /// Holds the last row seen by the owner overload; if a later binding has no such row, the
        /// old one is kept.
        /// </summary>
        PlcDataInfoViewModel _plcInfoViewModel;
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string content = value as string;
            if (string.IsNullOrEmpty(content))
            {
                return new ValidationResult(false, "WriteValueCannotBeEmpty");
            }
            if (_plcInfoViewModel is not null)
            {
                var datatype = _plcInfoViewModel.DataType;
                if (datatype == PLCDataTypeEnum.None)
                {
                    return new ValidationResult(false, "EmptyType");
                }
                else if (datatype == PLCDataTypeEnum.String)
                {
                    if (_plcInfoViewModel is OpcInfoViewModel)
                    {
                        // For OPC rows, Length is compared with the character count.
                        if (content.Length > _plcInfoViewModel.Length)
                        {
                            return new ValidationResult(false, "InputLengthError");
                        }
                    }
                    else
                    {
                        // For other rows, Length is compared with the byte count under the
                        // encoding chosen by the setting's Code, so one multi-byte character can
                        // count as several.
                        var encoding = PLCHelper.GetEncoding(_plcInfoViewModel.PlcVm.Setting.Code);
                        var arr1 = encoding.GetBytes(content);
                        if (arr1.Length > _plcInfoViewModel.Length)
                        {
                            return new ValidationResult(false, "InputLengthError");
                        }
                    }

                }
                else
                {
                    // Length 3 requires input such as "1,2,3", so "1,2" fails; a trailing comma
                    // adds an empty item that later fails to parse.
                    var arr = content.Split(',');
                    if (arr.Length != _plcInfoViewModel.Length)
                    { 
                        return new ValidationResult(false, "InputLengthError");
                    }
                    if (datatype == PLCDataTypeEnum.Boolean)
                    {
                        foreach (var v in arr)
                        {
                            // Only the words true and false are accepted (case-insensitive); "1"
                            // and "0" fail.
                            if (!bool.TryParse(v, out bool bl))
                            {
                                return new ValidationResult(false, "InputShouldBeBooleanValue");
                            }
                        }
                    }
                    else
                    {
                        // Types not listed below keep the full double range and skip the
                        // whole-number check.
                        double start = double.MinValue;
                        double end = double.MaxValue;
                        switch (datatype)
                        {
                            case PLCDataTypeEnum.Byte:
                                start = byte.MinValue;
                                end = byte.MaxValue;
                                break;
                            case PLCDataTypeEnum.Int8:
                                start = sbyte.MinValue;
                                end = sbyte.MaxValue;
                                break;
                            case PLCDataTypeEnum.Int16:
                                start = short.MinValue;
                                end = short.MaxValue;
                                break;
                            case PLCDataTypeEnum.Uint16:
                                start = ushort.MinValue;
                                end = ushort.MaxValue;
                                break;
                            case PLCDataTypeEnum.Int32:
                                start = int.MinValue;
                                end = int.MaxValue;
                                break;
                            case PLCDataTypeEnum.Uint32:
                                start = uint.MinValue;
                                end = uint.MaxValue;
                                break;
                            // The 32-bit and smaller bounds convert to double exactly; the 64-bit
                            // bounds become the nearest double.
                            case PLCDataTypeEnum.Int64:
                                start = long.MinValue;
                                end = long.MaxValue;
                                break;
                            case PLCDataTypeEnum.Uint64:
                                start = ulong.MinValue;
                                end = ulong.MaxValue;
                                break;
                            case PLCDataTypeEnum.Float:
                                start = float.MinValue;
                                end = float.MaxValue;
                                break;
                            case PLCDataTypeEnum.Double:
                                start = double.MinValue;
                                end = double.MaxValue;
                                break;
                        }
                        foreach (var v in arr)
                        {
                            // The parse uses the thread's current culture, not the cultureInfo
                            // argument, so the decimal separator follows that culture.
                            if (double.TryParse(v, out double bl))
                            {
                                // For example, Byte "300" is above 255 and fails with a message
                                // that shows the range.
                                if (bl < start || bl > end)
                                {
                                    return new ValidationResult(false, $"({v}) InputValueShoulbBetween [{start},{end}]");
                                }
                                // Whole numbers are required for every integer type: Int16 "2.5"
                                // fails while Byte "3.0" passes. Float needs its own exclusion
                                // because its start is float.MinValue, not double.MinValue.
                                if (start != double.MinValue && datatype != PLCDataTypeEnum.Float && Math.Floor(bl) != bl)
                                {
                                    return new ValidationResult(false, $"InputError");
                                }
                            }
                            else
                            {
                                return new ValidationResult(false, $"InputError");
                            }
                        }
                    }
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
                    // Records the row so that the base call below, which routes to the
                    // two-argument overload, can check against its type and Length.
                    _plcInfoViewModel = viewModel;
                }
            }
            return base.Validate(value, cultureInfo, owner);
        }
    }
}

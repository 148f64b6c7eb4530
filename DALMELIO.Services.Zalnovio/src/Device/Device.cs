/*
 * Holds the translated outcomes of parsing a value to write to a PLC, and a three-way result code
 * in which Success is 0.
 */
namespace DALMELIO.Services.Zalnovio.Device
{
    public enum PlcWriteValueParseResultEnum
    {
        [Core.Utilities.TranslaterDescription("PLC.WriteValue.Success")] Success,
        [Core.Utilities.TranslaterDescription("PLC.WriteValue.CannotBeEmpty")] CannotBeEmpty,
        [Core.Utilities.TranslaterDescription("PLC.WriteValue.CannotBeEmptyType")] CannotBeEmptyType,
        [Core.Utilities.TranslaterDescription("PLC.WriteValue.InputLengthError")] InputLengthError,
        [Core.Utilities.TranslaterDescription("PLC.WriteValue.DataTypeError")] DataTypeError,
    }

    public enum SpResult
    {
        Success = 0,
        Error = 1,
        Timepout = 2
    }
}

/*
 * Declares the byte-order choices for multi-byte PLC values and the result codes of PLC address
 * validation.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Device
{
    /// <summary>
    /// PLC读写时的数据高低字节方式
    /// </summary>
    public enum PLCDataFormatEnum
    {
        ABCD = 0,
        BADC = 1,
        CDAB = 2,
        DCBA = 3
    }

    /// <summary>
    /// Each result carries a translation key through TranslaterDescription, so its message text is
    /// looked up rather than fixed here.
    /// </summary>
    public enum PlcAddressValidateResultEnum
    {
        [TranslaterDescription("PLC.Address.Success")]
        Success = 0,
        [TranslaterDescription("PLC.Address.CannotBeEmpty")]
        CannotBeEmpty = 1,
        [TranslaterDescription("PLC.Address.IllegalFormat")]
        IllegalFormat = 2,
        [TranslaterDescription("PLC.Address.IllegalCharacter")]
        IllegalCharacter = 3
    }
}

/*
 * Status codes for Opt light controllers: 0 is success, and 1–5 name protection, communication or
 * unknown faults.
 */
namespace DALMELIO.Services.Zalnovio.Device.LightController.Opt
{
    /// <summary>
    /// Opt错误代码
    /// </summary>
    internal enum OptErrorCode
    {
        Success = 0,

        OverCurrentProtection = 1,

        ShortCircuitProtection = 2,

        OverVoltageProtection = 3,

        CommunicationError = 4,

        UnkownError = 5
    }
}

/*
 * Translates the project's PLC byte-order and model enums into the enum values HslCommunication
 * expects, so device code can configure the library's clients from its own settings. Each method
 * is a pure switch with no shared state. Any value without a case throws
 * ArgumentOutOfRangeException rather than falling back to a default.
 */
using System;
using HslCommunication.Core;
using HslCommunication.Profinet.Inovance;
using HslCommunication.Profinet.Siemens;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    internal static class HslHelper
    {
        /// <summary>
        /// The four orders name how the bytes of a multi-byte value are arranged, and each maps
        /// one-to-one onto the DataFormat member of the same name.
        /// </summary>
        public static DataFormat ToHslDataFormat(PLCDataFormatEnum dataFormat)
        {
            switch (dataFormat)
            {
                case PLCDataFormatEnum.ABCD:
                    return DataFormat.ABCD;
                case PLCDataFormatEnum.BADC:
                    return DataFormat.BADC;
                case PLCDataFormatEnum.CDAB:
                    return DataFormat.CDAB;
                case PLCDataFormatEnum.DCBA:
                    return DataFormat.DCBA;
                default:
                    throw new ArgumentOutOfRangeException("dataFormat");
            }
        }

        /// <summary>
        /// Several models share one library series: three map to AM, one to H5U and three to H3U,
        /// so adding a model means choosing which of these series it uses.
        /// </summary>
        public static InovanceSeries ToHslInovanceSeries(PLCModelEnums model)
        {
            switch (model)
            {
                case PLCModelEnums.InovanceAM400:
                case PLCModelEnums.InovanceAM600:
                case PLCModelEnums.InovanceAC800:
                    return InovanceSeries.AM;
                case PLCModelEnums.InovanceH5U:
                    return InovanceSeries.H5U;
                case PLCModelEnums.InovanceH3U:
                case PLCModelEnums.InovanceH3S:
                case PLCModelEnums.InovanceH2UXP:
                    return InovanceSeries.H3U;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Maps one-to-one. Any model value without a case here, such as the entries handled by
        /// ToHslInovanceSeries, throws.
        /// </summary>
        public static SiemensPLCS ToHslSiemensPLCS(PLCModelEnums model)
        {
            switch (model)
            {
                case PLCModelEnums.SiemensS1200:
                    return SiemensPLCS.S1200;
                case PLCModelEnums.SiemensS300:
                    return SiemensPLCS.S300;
                case PLCModelEnums.SiemensS400:
                    return SiemensPLCS.S400;
                case PLCModelEnums.SiemensS1500:
                    return SiemensPLCS.S1500;
                case PLCModelEnums.SiemensS200Smart:
                    return SiemensPLCS.S200Smart;
                case PLCModelEnums.SiemensS200:
                    return SiemensPLCS.S200;
                default:
                    throw new ArgumentOutOfRangeException("model");
            }
        }
    }
}

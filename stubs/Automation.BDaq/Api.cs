// Stand-in for the DAQ vendor's Automation.BDaq runtime: result codes, the enum/text conversion
// and the enums that the designer (Automation.BDaq.Design) and the IO card plugin (DALMELIO.Advantech) use. No device is ever found.
using System;

namespace Automation.BDaq
{
    /// <summary>Result of a call; failures are below Success, ErrorHandleNotValid is the lowest.</summary>
    public enum ErrorCode
    {
        ErrorHandleNotValid = -3,
        ErrorParamNotSpted = -2,
        ErrorDeviceNotExist = -1,
        Success = 0,
    }

    public static class BDaqApi
    {
        /// <summary>Text kept in scenario files for an enum value: its name.</summary>
        public static string AdxEnumToString(Enum value)
        {
            return value.ToString();
        }

        /// <summary>Looks the name up in the Automation.BDaq enum called enumTypeName.</summary>
        public static ErrorCode AdxStringToEnum(string enumTypeName, string text, out int value)
        {
            value = 0;
            Type type = typeof(BDaqApi).Assembly.GetType("Automation.BDaq." + enumTypeName);
            if (type == null || !type.IsEnum || text == null || !Enum.IsDefined(type, text))
            {
                return ErrorCode.ErrorParamNotSpted;
            }
            value = Convert.ToInt32(Enum.Parse(type, text));
            return ErrorCode.Success;
        }
    }

    public enum AccessMode { ModeRead, ModeWrite, ModeWriteWithReset, ModeWriteShared }

    public enum SignalDrop { SignalNone }

    public enum TriggerAction { ActionNone }

    public enum ActiveSignal { ActiveNone }

    public enum CountingType { CountingNone }

    public enum AiSignalType { SingleEnded }

    public enum ValueRange { V_OMIT }

    public enum FreqMeasureMethod { AutoAdaptive }

    public enum DioPortDir : byte { Input = 0x00 }
}

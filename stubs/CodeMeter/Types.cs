// Stand-in for the outside CodeMeter .NET licence API (access structures, options and the
// records it reports), written from its callers. The members are plain data; the API in Api.cs
// never fills them because it finds no container.
using System;

namespace CodeMeter
{
    public class CmAccess
    {
        [Flags]
        public enum Option : uint
        {
            cmAccNetworkSearch = 0x1,
            cmAccNoUserLimit = 0x2,
            cmAccOptionalFirmCode = 0x4,
            eAllowRemoteAccess = 0x8,
            eUseRtVm = 0x10,
            eUseAsRt = 0x20,
            SubSystem = 0x40,
            NoUserLimit = 0x80,
            Force = 0x100,
        }

        public Option Ctrl { get; set; }
    }

    public class CmAccess2 : CmAccess
    {
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public uint ProductItemReference { get; set; }
        public uint UsedRuntimeVersion { get; set; }
        public string Servername { get; set; }
    }

    public enum CmAccessOption
    {
        cmAccSystem, cmAccNetwork, cmAccSession,
        cmSystem, cmRemote, cmFirmItem,
        Local, Lan, LocalLan,
    }

    public enum CmGetInfoOption
    {
        cmiNetDongles, cmiNetClients, cmiProtectedData, cmiPIEnumeration, cmiBoxEntry,
        cmiLtGetTransferData, cmiLtGetLicenseReferences,
        cmGetInfoNetInfo, cmGetInfoNetInfoUserExt, cmGetInfoEntries, cmGetInfoPiEntry,
        cmGetInfoProductItems, cmGetInfoTransferLicense, cmGetInfoTransferHistory,
        CmeNetworkInformation, CmeNetworkInformationExtUsers, CmeEntryData, CmeLicenseList,
        CmeBoxInformation2, CmeCmptInformation, CmeCmptObservation,
    }

    public enum CmGetBoxesOption
    {
        Default, cmGetBoxesAllContainer, Undefined,
    }

    /// <summary>
    /// Entry option kept in the low 16 bits of an entry's Ctrl; the high 16 bits hold the item
    /// number. 64 marks protected data, 1024 a text entry.
    /// </summary>
    public enum GlobalEntryOption : uint
    {
        cmGblEntryUnique = 64,
        cmGeoLicensor = 128,
        cmGblEntryText = 1024,
        cmGblEntryCreateForTransfer = 0x2000,
    }

    public static class CmConvert
    {
        public static GlobalEntryOption ToGlobalEntryOption(uint ctrl)
        {
            return (GlobalEntryOption)(ctrl & 0xFFFF);
        }

        public static uint Cast(GlobalEntryOption option)
        {
            return (uint)option;
        }
    }

    public class CmEntryData
    {
        public uint Ctrl { get; set; }
        public uint DataLen { get; set; }
        public byte[] Data { get; set; } = new byte[0];
    }

    public class CmNetInfoCluster
    {
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public ushort Mask { get; set; }
        public uint Serial { get; set; }
        public uint ProductItemRef { get; set; }
        public uint TotalLicenses { get; set; }
        public uint UsedLicenses { get; set; }
        public uint FreeLicenses { get; set; }
    }

    public class CmCredential
    {
        public string Username { get; set; }
    }

    public class CmNetInfoUserExt
    {
        public uint FirmCode { get; set; }
        public ushort Mask { get; set; }
        public uint Serial { get; set; }
        public uint ProductItemRef { get; set; }
        public string ClientAddress { get; set; }
        public CmCredential Credential { get; set; } = new CmCredential();
    }

    public class CmBoxInfo
    {
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public ushort MajorVersion { get; set; }
        public ushort MinorVersion { get; set; }
    }

    public class CmBoxEntry2
    {
        public enum Status
        {
            Undefined, InTransfer, eTRANSFERRED, Emptied,
        }

        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public uint ProductItemRef { get; set; }
        public uint ModuleRef { get; set; }
        public uint LicenseQuantity { get; set; }
        public uint TransferSerialNumber { get; set; }
        public CmTime TransferBorrowExpirationTime { get; set; } = new CmTime();
        public CmTime ExpirationTime { get; set; } = new CmTime();
        public CmTime UsagePeriodStartTime { get; set; } = new CmTime();
        public uint UsagePeriodLifeTime { get; set; }
        public uint FirmPreciseTime { get; set; }
    }

    public class CmPiEntryBase
    {
        public uint ProductCode { get; set; }
        public uint ProductItemRef { get; set; }
        public CmBoxEntry2.Status TransferStatus { get; set; }
    }

    public class CmLtTransferOptions
    {
        public enum eTransferType
        {
            None, cmLtBorrowing, cmLtMoving, eBorrow, eMove, Borrow, Move,
        }

        public eTransferType TransferType { get; set; }
        public uint TransferDepth { get; set; }
        public uint MaxBorrowPeriod { get; set; }
        public string[] TargetIds { get; set; } = new string[0];
    }

    public class CmLtHistory
    {
        public enum HistoryStatus
        {
            Undefined, ePrePrReceived, ePrePrSent, eSent, eCancelRequestedByOwner,
            eOVERWRITE, eROLLED_BACK, eRUNNING, Error, Closed, Usage,
        }

        public HistoryStatus Status { get; set; }
    }
}

/*
 * Defines the data types, enums, callback delegates and interfaces that a device access layer uses
 * to describe devices, network and USB interfaces, message channel events, chunk data and stream
 * statistics. The info classes are mutable property bags with no checks: code in the same assembly
 * fills them, and callers read them through the matching public interfaces. ChunkData keeps a
 * dictionary from index to ChunkDataMeta. SetChunkData writes to it, and the three IChunkData
 * lookups read from it. The interfaces set out how devices are enumerated, opened, closed and
 * grabbed from, and how typed parameters are reached through name keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Collections;
using Melnonex.LConv;
namespace ThridLibray
{
    /// <summary>
    /// Immutable event payload: every value is set once in a constructor and only read afterwards.
    /// The constructors are internal, so only code in this assembly can create instances, while
    /// outside code sees them through MsgChannelArgEvent or IMsgChannelArgs.
    /// </summary>
    public class MsgChannelArgs : EventArgs, IMsgChannelArgs
    {
        /// <summary>
        /// Chains to the full constructor with zero for every number and a null parameter list. A
        /// default instance therefore reports event value 0, channel 0, block 0, timestamp 0 and a
        /// ParamNames of null, so readers must handle null.
        /// </summary>
        internal MsgChannelArgs()
            : this(0, 0, 0, 0, null)
        {
        }

        internal MsgChannelArgs(ushort nEventID, ushort uChannel, ulong ulBlockID, ulong ulTimestamp, List<string> paramNames)
        {
            // The cast from ushort to MsgChannelEvent does no range check. A number with no named
            // member, such as 999, is stored as is, and a switch over EventID then falls through
            // to its default branch.
            this.m_nEventID = (MsgChannelEvent)nEventID;
            this.m_ulBlockId = ulBlockID;
            this.m_nChannelId = uChannel;
            this.m_ulTimestamp = ulTimestamp;
            // Stores the caller's list reference, not a copy. Later changes the caller makes to
            // that list show through ParamNames.
            this.m_ParamNames = paramNames;
        }

        public virtual MsgChannelEvent EventID
        {
            get
            {
                return this.m_nEventID;
            }
        }

        public virtual ulong BlockID
        {
            get
            {
                return this.m_ulBlockId;
            }
        }

        public virtual ushort ChannelID
        {
            get
            {
                return this.m_nChannelId;
            }
        }

        public virtual ulong Timestamp
        {
            get
            {
                return this.m_ulTimestamp;
            }
        }

        /// <summary>
        /// Returns the same list instance that was stored at construction, so a consumer that adds
        /// or removes names changes what every other holder of this object sees.
        /// </summary>
        public virtual List<string> ParamNames
        {
            get
            {
                return this.m_ParamNames;
            }
        }

        private MsgChannelEvent m_nEventID;

        private ushort m_nChannelId;

        private ulong m_ulBlockId;

        private ulong m_ulTimestamp;

        private List<string> m_ParamNames;
    }

    /// <summary>
    /// Mutable holder for a GigE device's network settings, addressed by Index. Every string starts
    /// as null and Index starts as 0 until a setter runs. No setter validates its input, so
    /// malformed addresses are stored unchanged.
    /// </summary>
    internal class GigeDeviceInfo : IGigeDeviceInfo
    {
        public string IpAddress
        {
            get
            {
                return this.m_strIpAddress;
            }
            set
            {
                this.m_strIpAddress = value;
            }
        }

        public string SubnetMask
        {
            get
            {
                return this.m_strSubnetMask;
            }
            set
            {
                this.m_strSubnetMask = value;
            }
        }

        public string GateWay
        {
            get
            {
                return this.m_strGateway;
            }
            set
            {
                this.m_strGateway = value;
            }
        }

        public string MacAddress
        {
            get
            {
                return this.m_strMacAddress;
            }
            set
            {
                this.m_strMacAddress = value;
            }
        }

        public string ProtocolVersion
        {
            get
            {
                return this.m_strProtocolVersion;
            }
            set
            {
                this.m_strProtocolVersion = value;
            }
        }

        public string IpConfiguration
        {
            get
            {
                return this.m_strIPConfiguration;
            }
            set
            {
                this.m_strIPConfiguration = value;
            }
        }

        public int Index
        {
            get
            {
                return this.m_Index;
            }
            set
            {
                this.m_Index = value;
            }
        }

        /// <summary>
        /// The MarshalAs attributes tag each string field as a wide-character string pointer. The
        /// properties above read and write these fields directly with no conversion.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strIpAddress;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strSubnetMask;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strGateway;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strMacAddress;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strProtocolVersion;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strIPConfiguration;

        private int m_Index;
    }

    /// <summary>
    /// Mutable holder for a host network interface's description and addresses, with the same null
    /// defaults and no validation as GigeDeviceInfo.
    /// </summary>
    internal class GigeInterfaceInfo : IGigeInterfaceInfo
    {
        public string Description
        {
            get
            {
                return this.m_strDescription;
            }
            set
            {
                this.m_strDescription = value;
            }
        }

        /// <summary>
        /// The address property is spelled IPAddress here but IpAddress on GigeDeviceInfo. Code
        /// that handles both types must use the matching name for each.
        /// </summary>
        public string IPAddress
        {
            get
            {
                return this.m_strIpAddress;
            }
            set
            {
                this.m_strIpAddress = value;
            }
        }

        public string SubnetMask
        {
            get
            {
                return this.m_strSubnetMask;
            }
            set
            {
                this.m_strSubnetMask = value;
            }
        }

        public string GateWay
        {
            get
            {
                return this.m_strGateway;
            }
            set
            {
                this.m_strGateway = value;
            }
        }

        public string MacAddress
        {
            get
            {
                return this.m_strMacAddress;
            }
            set
            {
                this.m_strMacAddress = value;
            }
        }

        public int Index
        {
            get
            {
                return this.m_Index;
            }
            set
            {
                this.m_Index = value;
            }
        }

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strDescription;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strIpAddress;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strSubnetMask;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strGateway;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strMacAddress;

        private int m_Index;
    }

    /// <summary>
    /// Mutable holder for a USB device's version, identity, speed-support and driver flags. The
    /// bool fields start false and the strings start null until assigned. Speed and MaxPower are
    /// kept as text, so any numeric comparison must parse them first.
    /// </summary>
    internal class UsbDeviceInfo : IUsbDeviceInfo
    {
        public string ConfigurationValid
        {
            get
            {
                return this.m_strConfigurationValid;
            }
            set
            {
                this.m_strConfigurationValid = value;
            }
        }

        public string GenCPVersion
        {
            get
            {
                return this.m_strGenCPVersion;
            }
            set
            {
                this.m_strGenCPVersion = value;
            }
        }

        public string U3VVersion
        {
            get
            {
                return this.m_strU3VVersion;
            }
            set
            {
                this.m_strU3VVersion = value;
            }
        }

        public string DeviceGUID
        {
            get
            {
                return this.m_strDeviceGUID;
            }
            set
            {
                this.m_strDeviceGUID = value;
            }
        }

        public string FamilyName
        {
            get
            {
                return this.m_strFamilyName;
            }
            set
            {
                this.m_strFamilyName = value;
            }
        }

        public string U3VSerialNumber
        {
            get
            {
                return this.m_strU3VSerialNumber;
            }
            set
            {
                this.m_strU3VSerialNumber = value;
            }
        }

        /// <summary>
        /// The four is...SpeedSupported flags are independent booleans; nothing here keeps them
        /// consistent with the Speed string.
        /// </summary>
        public bool isLowSpeedSupported
        {
            get
            {
                return this.m_bLowSpeedSupported;
            }
            set
            {
                this.m_bLowSpeedSupported = value;
            }
        }

        public bool isFullSpeedSupported
        {
            get
            {
                return this.m_bFullSpeedSupported;
            }
            set
            {
                this.m_bFullSpeedSupported = value;
            }
        }

        public bool isHighSpeedSupported
        {
            get
            {
                return this.m_bHighSpeedSupported;
            }
            set
            {
                this.m_bHighSpeedSupported = value;
            }
        }

        public bool isSuperSpeedSupported
        {
            get
            {
                return this.m_bSuperSpeedSupported;
            }
            set
            {
                this.m_bSuperSpeedSupported = value;
            }
        }

        public string Speed
        {
            get
            {
                return this.m_strSpeed;
            }
            set
            {
                this.m_strSpeed = value;
            }
        }

        public string MaxPower
        {
            get
            {
                return this.m_strMaxPower;
            }
            set
            {
                this.m_strMaxPower = value;
            }
        }

        public bool isDriverInstalled
        {
            get
            {
                return this.m_bDriverInstalled;
            }
            set
            {
                this.m_bDriverInstalled = value;
            }
        }

        public int Index
        {
            get
            {
                return this.m_Index;
            }
            set
            {
                this.m_Index = value;
            }
        }

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strConfigurationValid;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strGenCPVersion;

        private int m_Index;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strU3VVersion;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strDeviceGUID;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strFamilyName;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strU3VSerialNumber;

        [MarshalAs(UnmanagedType.LPWStr)]
        private bool m_bLowSpeedSupported;

        [MarshalAs(UnmanagedType.LPWStr)]
        private bool m_bFullSpeedSupported;

        [MarshalAs(UnmanagedType.LPWStr)]
        private bool m_bHighSpeedSupported;

        [MarshalAs(UnmanagedType.LPWStr)]
        private bool m_bSuperSpeedSupported;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strSpeed;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strMaxPower;

        [MarshalAs(UnmanagedType.LPWStr)]
        private bool m_bDriverInstalled;
    }

    /// <summary>
    /// Mutable holder for a USB host interface's identifiers and speed. The IDs and Revision are
    /// strings, so their format is whatever the setter received.
    /// </summary>
    internal class UsbInterfaceInfo : IUsbInterfaceInfo
    {
        public string Description
        {
            get
            {
                return this.m_strDescription;
            }
            set
            {
                this.m_strDescription = value;
            }
        }

        public string VendorID
        {
            get
            {
                return this.m_strVendorID;
            }
            set
            {
                this.m_strVendorID = value;
            }
        }

        public string DeviceID
        {
            get
            {
                return this.m_strDeviceID;
            }
            set
            {
                this.m_strDeviceID = value;
            }
        }

        public string SubsystemID
        {
            get
            {
                return this.m_strSubsystemID;
            }
            set
            {
                this.m_strSubsystemID = value;
            }
        }

        public string Revision
        {
            get
            {
                return this.m_strRevision;
            }
            set
            {
                this.m_strRevision = value;
            }
        }

        public string Speed
        {
            get
            {
                return this.m_strSpeed;
            }
            set
            {
                this.m_strSpeed = value;
            }
        }

        public int Index
        {
            get
            {
                return this.m_Index;
            }
            set
            {
                this.m_Index = value;
            }
        }

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strDescription;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strVendorID;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strDeviceID;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strSubsystemID;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strRevision;

        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strSpeed;

        private int m_Index;
    }

    /// <summary>
    /// One stored chunk entry: its chunk ID and the list of parameter names that belongs to it.
    /// ChunkData creates and updates these.
    /// </summary>
    internal class ChunkDataMeta
    {
        public uint ChunkID
        {
            get
            {
                return this.m_nChunkID;
            }
            set
            {
                this.m_nChunkID = value;
            }
        }

        public List<string> ParamNames
        {
            get
            {
                return this.m_oParamNames;
            }
            set
            {
                this.m_oParamNames = value;
            }
        }

        private uint m_nChunkID;
        
        /// <summary>
        /// Starts as an empty list, but SetChunkData always replaces it with the caller's list,
        /// which may be null.
        /// </summary>
        private List<string> m_oParamNames = new List<string>();
    }

    /// <summary>
    /// Maps an index key to a ChunkDataMeta. SetChunkData is the only writer and the IChunkData
    /// members are the readers. Indexes are dictionary keys, not positions, so gaps are allowed.
    /// </summary>
    internal class ChunkData : IChunkData
    {
        /// <summary>
        /// Counts stored entries, not the highest index. With entries at keys 0 and 5 this returns
        /// 2, so looping 0..ChunkCount-1 reaches key 0, misses key 1 and never reaches key 5.
        /// </summary>
        public virtual uint ChunkCount
        {
            get
            {
                return (uint)this.m_oChunDataList.Count;
            }
        }

        /// <summary>
        /// Looks the index up as a key. On a miss it returns false and leaves nChunkID holding
        /// whatever the caller passed in. Example: after SetChunkData(3, 42, names), index 3 gives
        /// true and 42, while index 2 gives false.
        /// </summary>
        public virtual bool GetChunkIdByIndex(uint nIndex, ref uint nChunkID)
        {
            bool found = this.m_oChunDataList.ContainsKey(nIndex);
            if (found)
            {
                nChunkID = this.m_oChunDataList[nIndex].ChunkID;
            }
            return found;
        }

        /// <summary>
        /// Same key lookup as GetChunkIdByIndex, but on a hit it also hands back the stored name
        /// list by reference. On a miss both ref arguments stay unchanged.
        /// </summary>
        public virtual bool GetChunkDataByIndex(uint nIndex, ref uint nChunkID, ref List<string> oChunkList)
        {
            bool found = this.m_oChunDataList.ContainsKey(nIndex);
            if (found)
            {
                nChunkID = this.m_oChunDataList[nIndex].ChunkID;
                oChunkList = this.m_oChunDataList[nIndex].ParamNames;
            }
            return found;
        }

        /// <summary>
        /// Linear search by chunk ID that returns the first match. It walks the stored keys in
        /// ascending order, so the indexes need not be contiguous.
        /// </summary>
        public virtual bool GetChunkDataByChunkID(uint nChunkID, ref List<string> oChunkList)
        {
            bool result = false;
            long count = this.m_oChunDataList.Count;
            // Keys are visited in ascending order, so the entry with the lowest index wins.
            List<uint> keys = new List<uint>(this.m_oChunDataList.Keys);
            // Dictionary enumeration order is not guaranteed, so the keys are sorted to make the
            // first-match choice repeatable.
            keys.Sort();
            foreach (uint key in keys)
            {
                // Compares chunk IDs only. If two indexes share an ID, for example keys 1 and 4
                // both holding ID 7, the entry at key 1 is returned.
                bool matches = this.m_oChunDataList[key].ChunkID == nChunkID;
                if (matches)
                {
                    // Hands out the stored list reference, so changes the caller makes alter the
                    // entry kept in the dictionary. On no match oChunkList keeps its incoming
                    // value.
                    oChunkList = this.m_oChunDataList[key].ParamNames;
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Upsert by index, always returning true. Example: SetChunkData(2, 7, a) and then
        /// SetChunkData(2, 9, b) leaves ChunkCount at 1, with key 2 now holding ID 9 and list b.
        /// </summary>
        public bool SetChunkData(uint nIndex, uint nChunkID, List<string> paramNames)
        {
            bool exists = this.m_oChunDataList.ContainsKey(nIndex);
            if (exists)
            {
                // An existing entry is changed in place, so any holder of that ChunkDataMeta sees
                // the new ID and list. A list handed out earlier by a lookup still refers to the
                // old list object.
                this.m_oChunDataList[nIndex].ChunkID = nChunkID;
                this.m_oChunDataList[nIndex].ParamNames = paramNames;
            }
            else
            {
                ChunkDataMeta chunkTmp = new ChunkDataMeta();
                chunkTmp.ChunkID = nChunkID;
                chunkTmp.ParamNames = paramNames;
                // Add cannot throw for a duplicate key here because the ContainsKey check above
                // sends existing keys to the update branch.
                this.m_oChunDataList.Add(nIndex, chunkTmp);
            }
            return true;
        }

        /// <summary>
        /// Keyed by caller-chosen index. Nothing here is locked, so concurrent SetChunkData and
        /// lookups on one instance need outside synchronization.
        /// </summary>
        private Dictionary<uint, ChunkDataMeta> m_oChunDataList = new Dictionary<uint, ChunkDataMeta>();
    }

    /// <summary>
    /// Mutable set of stream counters and rates filled by internal code and exposed through
    /// IStreamStatisticsInfo. The counters are uint, so they cannot go negative, and the setters
    /// store any value they receive.
    /// </summary>
    internal class StreamStatisticsInfo : IStreamStatisticsInfo
    {
        public uint ImageError
        {
            get
            {
                return this.m_nImageError;
            }
            set
            {
                this.m_nImageError = value;
            }
        }

        public uint LostPacketBlock
        {
            get
            {
                return this.m_nLostPacketBlock;
            }
            set
            {
                this.m_nLostPacketBlock = value;
            }
        }

        public uint ImageReceived
        {
            get
            {
                return this.m_nImageReceived;
            }
            set
            {
                this.m_nImageReceived = value;
            }
        }

        /// <summary>
        /// Fps and Bandwidth are plain doubles stored without range checks, so NaN or negative
        /// values pass through unchanged.
        /// </summary>
        public double Fps
        {
            get
            {
                return this.m_dFps;
            }
            set
            {
                this.m_dFps = value;
            }
        }

        public double Bandwidth
        {
            get
            {
                return this.m_dBandwidth;
            }
            set
            {
                this.m_dBandwidth = value;
            }
        }

        private uint m_nImageError;

        private uint m_nLostPacketBlock;

        private uint m_nOverrideBlock;

        private uint m_nImageReceived;

        private double m_dFps;

        private double m_dBandwidth;
    }

    /// <summary>
    /// Native callback type taking one opaque pointer, using the Cdecl convention. When an instance
    /// is handed to native code, the managed side must keep a reference to it for as long as native
    /// code may call it, or the garbage collector can collect it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Auto)]
    internal delegate void CameraStatusDelegate(global::System.IntPtr param);

    /// <summary>
    /// Access priviledge definition
    /// </summary>
    public enum ECameraAccessPermission
    {
        /// <summary>
        /// Open Access
        /// </summary>
        accessPermissionOpen,                       

        /// <summary>
        /// Exclusive Access
        /// </summary>
        accessPermissionExclusive,                  

        /// <summary>
        /// Control Access
        /// </summary>
        accessPermissionControl,                    

        /// <summary>
        /// Control Switchable Access
        /// </summary>
        accessPermissionControlWithSwitchover,      

        /// <summary>
        /// Unknown
        /// </summary>
        accessPermissionUnknown = 254,              

        /// <summary>
        /// Undefined
        /// </summary>
        accessPermissionUndefined = 255             
    }

    /// <summary>
    /// The type is based on uint, so members above int.MaxValue are legal. The values are the
    /// multiples 1 through 9 of 268435456.
    /// </summary>
    public enum EFeatureType : uint
    {
        /// <summary>
        /// Worked value: 268435456 is 1 times 268435456, and each following member adds that step,
        /// up to 2415919104 for featureUndefined at 9 times.
        /// </summary>
        featureInt = 268435456U,
        featureFloat = 536870912U,
        featureEnum = 805306368U,
        featureBool = 1073741824U,
        featureString = 1342177280U,
        featureCommand = 1610612736U,
        featureGroup = 1879048192U,
        /// <summary>
        /// 2147483648 exceeds int.MaxValue. Casting featureReg or featureUndefined to int gives a
        /// negative number, so comparisons should stay in uint.
        /// </summary>
        featureReg = 2147483648U,
        featureUndefined = 2415919104U
    }

    /// <summary>
    /// Serializable value type holding a single font size.
    /// </summary>
    [Serializable]
    internal struct FontInfo
    {
        public uint FontSize;
    }

    /// <summary>
    /// Specify the data buffers to release after grabbing
    /// </summary>
    public enum GrabLoop
    {
        /// <summary>
        /// By stream grabber
        /// </summary>
        ProvidedByStreamGrabber,

        /// <summary>
        /// By user
        /// </summary>
        ProvidedByUser,
        /// <summary>
        /// Has no explicit value, so it is 2, following ProvidedByUser at 1.
        /// </summary>
        ProvidedByGrabberCache
    }

    /// <summary>
    /// Capture strategy
    /// </summary>
    public enum GrabStrategyEnum
    {
        /// <summary>
        /// Sequence capture strategy
        /// </summary>
        grabStrartegySequential,

        /// <summary>
        /// Latest image only
        /// </summary>
        grabStrartegyLatestImage,

        /// <summary>
        /// Upcomming Image
        /// </summary>
        grabStrartegyUpcomingImage,

        /// <summary>
        /// Undefined
        /// </summary>
        grabStrartegyUndefined
    }

    /// <summary>
    /// Native callback for frame delivery using the Winapi convention, which is the platform
    /// default (stdcall on Windows). Besides two pointers it passes the length, width and height as
    /// int. The same rule about keeping a managed reference alive applies here.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Auto)]
    internal delegate void GrabbedDelegate(global::System.IntPtr param, global::System.IntPtr data, int len, int width, int height);


    /// <summary>
    /// Pixel format
    /// </summary>
    public enum GvspPixelFormatType
    {
        /// <summary>
        /// Null
        /// </summary>
        pixelTypeUndefined = -1,

        /// <summary>
        /// Unknown
        /// </summary>
        pixelTypeException,

        /// <summary>
        /// Pixel Mono 1p
        /// </summary>
        gvspPixelMono1p = 16842807,

        /// <summary>
        /// Pixel Mono 2p
        /// </summary>
        gvspPixelMono2p = 16908344,

        /// <summary>
        /// Pixel Mono 4p
        /// </summary>
        gvspPixelMono4p = 17039417,

        /// <summary>
        /// Pixel Mono 8
        /// </summary>
        gvspPixelMono8 = 17301505,
        /// <summary>
        /// Members without an explicit value take the previous value plus one, so this is 17301506.
        /// Inserting a member after an explicit value would shift every implicit member that
        /// follows it.
        /// </summary>
        gvspPixelMono8S,

        /// <summary>
        /// Pixel Mono 10
        /// </summary>
        gvspPixelMono10 = 17825795,

        /// <summary>
        /// Pixel Mono 10 packed
        /// </summary>
        gvspPixelMono10Packed = 17563652,

        /// <summary>
        /// Pixel Mono 12
        /// </summary>
        gvspPixelMono12 = 17825797,

        /// <summary>
        /// Pixel Mono 12 packed
        /// </summary>
        gvspPixelMono12Packed = 17563654,
        /// <summary>
        /// Explicit value 17825829, placed before gvspPixelMono16; the order of declaration does
        /// not affect the numbers.
        /// </summary>
        gvspPixelMono14 = 17825829,

        /// <summary>
        /// Pixel Mono 16
        /// </summary>
        gvspPixelMono16 = 17825799,

        /// <summary>
        /// Pixel BayGR 8
        /// </summary>
        gvspPixelBayGR8 = 17301512,
        
        /// <summary>
        /// Pixel BayRG 8
        /// </summary>
        gvspPixelBayRG8,
        
        /// <summary>
        /// Pixel BayGB 8
        /// </summary>
        gvspPixelBayGB8,

        /// <summary>
        ///  Pixel BayBG 8
        /// </summary>
        gvspPixelBayBG8,

        /// <summary>
        /// Pixel BayGR 10
        /// </summary>
        gvspPixelBayGR10 = 17825804,

        /// <summary>
        /// Pixel BayRG 10
        /// </summary>
        gvspPixelBayRG10,

        /// <summary>
        /// Pixel BayGB 10
        /// </summary>
        gvspPixelBayGB10,

        /// <summary>
        /// Pixel BayBG 10
        /// </summary>
        gvspPixelBayBG10,

        /// <summary>
        /// Pixel BayGR 12
        /// </summary>
        gvspPixelBayGR12,

        /// <summary>
        /// Pixel BayRG 12
        /// </summary>
        gvspPixelBayRG12,

        /// <summary>
        /// Pixel BayGB 12
        /// </summary>
        gvspPixelBayGB12,

        /// <summary>
        /// Pixel BayBG 12
        /// </summary>
        gvspPixelBayBG12,

        /// <summary>
        /// Pixel BayGR 10 packed
        /// </summary>
        gvspPixelBayGR10Packed = 17563686,

        /// <summary>
        /// Pixel BayRG 10 packed
        /// </summary>
        gvspPixelBayRG10Packed,

        /// <summary>
        /// Pixel BayGB 10 packed
        /// </summary>
        gvspPixelBayGB10Packed,

        /// <summary>
        /// Pixel BayBG 10 packed
        /// </summary>
        gvspPixelBayBG10Packed,

        /// <summary>
        /// Pixel BayGR 12 packed
        /// </summary>
        gvspPixelBayGR12Packed,

        /// <summary>
        /// Pixel BayRG 12 packed
        /// </summary>
        gvspPixelBayRG12Packed,

        /// <summary>
        /// Pixel BayGB 12 packed
        /// </summary>
        gvspPixelBayGB12Packed,

        /// <summary>
        /// Pixel BayBG 12 packed
        /// </summary>
        gvspPixelBayBG12Packed,
        /// <summary>
        /// The 16-bit Bayer group starts at 17825838, and the next three members are implicit: RG16
        /// 17825839, GB16 17825840 and BG16 17825841.
        /// </summary>
        gvspPixelBayGR16 = 17825838,
        gvspPixelBayRG16,
        gvspPixelBayGB16,
        gvspPixelBayBG16,

        /// <summary>
        /// Pixel RGB 8
        /// </summary>
        gvspPixelRGB8 = 35127316,

        /// <summary>
        /// Pixel BGR 8
        /// </summary>
        gvspPixelBGR8,

        /// <summary>
        /// Pixel RGBA 8
        /// </summary>
        gvspPixelRGBA8 = 35651606,

        /// <summary>
        /// Pixel BGRA 8
        /// </summary>
        gvspPixelBGRA8 = 35651607,

        /// <summary>
        /// Pixel RGB 10
        /// </summary>
        gvspPixelRGB10 = 36700184,

        /// <summary>
        /// Pixel BGR 10
        /// </summary>
        gvspPixelBGR10,

        /// <summary>
        /// Pixel RGB 12
        /// </summary>
        gvspPixelRGB12,

        /// <summary>
        /// Pixel BGR 12
        /// </summary>
        gvspPixelBGR12,
        /// <summary>
        /// From here on each group sets its own base. Only the members listed after an explicit
        /// value inherit an increment from it.
        /// </summary>
        gvspPixelRGB16 = 36700211,
        gvspPixelRGB10V1Packed = 35651612,
        /// <summary>
        /// Implicit: one more than gvspPixelRGB10V1Packed, so 35651613.
        /// </summary>
        gvspPixelRGB10P32,
        gvspPixelRGB12V1Packed = 35913780,
        gvspPixelRGB565P = 34603061,
        /// <summary>
        /// Implicit: one more than gvspPixelRGB565P, so 34603062.
        /// </summary>
        gvspPixelBGR565P,
        gvspPixelYUV411_8_UYYVYY = 34340894,
        gvspPixelYUV422_8_UYVY = 34603039,
        gvspPixelYUV422_8 = 34603058,
        gvspPixelYUV8_UYV = 35127328,
        gvspPixelYCbCr8CbYCr = 35127354,
        gvspPixelYCbCr422_8 = 34603067,
        gvspPixelYCbCr422_8_CbYCrY = 34603075,
        gvspPixelYCbCr411_8_CbYYCrYY = 34340924,
        gvspPixelYCbCr601_8_CbYCr = 35127357,
        gvspPixelYCbCr601_422_8 = 34603070,
        gvspPixelYCbCr601_422_8_CbYCrY = 34603076,
        gvspPixelYCbCr601_411_8_CbYYCrYY = 34340927,
        gvspPixelYCbCr709_8_CbYCr = 35127360,
        gvspPixelYCbCr709_422_8 = 34603073,
        gvspPixelYCbCr709_422_8_CbYCrY = 34603077,
        gvspPixelYCbCr709_411_8_CbYYCrYY = 34340930,
        gvspPixelRGB8Planar = 35127329,
        gvspPixelRGB10Planar = 36700194,
        /// <summary>
        /// Implicit values follow gvspPixelRGB10Planar at 36700194: RGB12Planar is 36700195 and
        /// RGB16Planar is 36700196.
        /// </summary>
        gvspPixelRGB12Planar,
        gvspPixelRGB16Planar
    }

    /// <summary>
    /// Name key type. Its only job is to pick the boolean indexer of IParameterCollection at
    /// compile time.
    /// </summary>
    public interface IBooleanName
    {
        string Name { get; }
    }

    /// <summary>
    /// A boolean parameter handle. SetValue reports success as a bool rather than throwing, and the
    /// handle is disposable.
    /// </summary>
    public interface IBooleanParameter : IDisposable
    {
        bool GetValue();

        bool SetValue(bool value);
    }

    /// <summary>
    /// Read-only view over chunk entries that ChunkData implements. Indexes are keys that may have
    /// gaps, and the lookups return false instead of throwing when nothing is found.
    /// </summary>
    public interface IChunkData
    {
        uint ChunkCount { get; }
        
        bool GetChunkIdByIndex(uint nIndex, ref uint nChunkID);
        
        bool GetChunkDataByIndex(uint nIndex, ref uint nChunkID, ref List<string> oChunkList);
        
        bool GetChunkDataByChunkID(uint nChunkID, ref List<string> oChunkList);
    }

    public interface ICommandName
    {
        string Name { get; }
    }

    /// <summary>
    /// Command parameter: Execute starts the command, and IsExecuteing can be polled for whether it
    /// is still running, using the member name as spelled.
    /// </summary>
    public interface ICommandParameter : IDisposable
    {
        bool Execute();

        bool IsExecuteing();
    }

    /// <summary>
    /// Contract for one device: open and close, private user data, UART and config file access,
    /// grabbing control, parameter access, and lifecycle events. Its sub-objects such as
    /// StreamGrabber and ParameterCollection are reached through properties.
    /// </summary>
    public interface IDevice : IDisposable
    {
        string DeviceKey { get; }

        IDeviceInfo DeviceInfo { get; }

        byte[] UserPrivateData { get; }

        /// <summary>
        /// Returns an int status or count, not a bool. The matching read side is the
        /// UserPrivateData property.
        /// </summary>
        int WriteUserPrivateData(byte[] data);

        bool Open();

        bool Close();

        bool IsOpen { get; }

        /// <summary>
        /// The three Add...Handler methods take raw pointers for a handler and a parameter rather
        /// than delegates. Anything behind those pointers must stay valid for as long as it may be
        /// called.
        /// </summary>
        void AddOpenHandler(IntPtr pHandle, IntPtr pParam);

        void AddCloseHandler(IntPtr pHandle, IntPtr pParam);

        void AddLostHandler(IntPtr pHandle, IntPtr pParam);

        IStream StreamGrabber { get; }

        IParameterCollection ParameterCollection { get; }

        ITrigger TriggerSet { get; }

        IUserSet UserSet { get; }

        bool IsGrabbing { get; }

        bool IsTriggerOn { get; }

        /// <summary>
        /// GrabUsingGrabLoopThread and ShutdownGrab form a start and stop pair, and IsGrabbing
        /// reports which state the device is in.
        /// </summary>
        bool GrabUsingGrabLoopThread();

        bool ShutdownGrab();

        bool ExecuteSoftwareTrigger();

        /// <summary>
        /// Two overloads that differ only in the out type. The caller picks one by declaring its
        /// variable as IFrameRawData or IGrabbedRawData, and the bool result says whether a frame
        /// arrived within timeoutMs.
        /// </summary>
        bool WaitForFrameTriggerReady(out IFrameRawData data, int timeoutMs);

        bool WaitForFrameTriggerReady(out IGrabbedRawData data, int timeoutMs);

        /// <summary>
        /// Reads into a caller-supplied array passed by ref, so the implementation may replace the
        /// array; nLength gives the requested size and the int return gives a status or count.
        /// </summary>
        int ReadUARTData(ref byte[] data, int nLength);

        int WriteUARTData(byte[] data);

        int SaveDeviceCfg(string strFullFileName);

        /// <summary>
        /// The ref list lets the call fill in the names of properties that failed to load, while
        /// the int return carries the overall status.
        /// </summary>
        int LoadDeviceCfg(string strFullFileName, ref List<string> oErrPropertyList);

        /// <summary>
        /// The lifecycle events use EventHandler&lt;EventArgs&gt;; subscribers get no extra detail
        /// beyond the sender.
        /// </summary>
        event EventHandler<EventArgs> CameraClosed;

        event EventHandler<EventArgs> CameraOpened;

        event EventHandler<EventArgs> ConnectionLost;

        event EventHandler<StreamEventArgs> StreamArgEvent;

        /// <summary>
        /// Raised with the MsgChannelArgs type defined above, whose ParamNames may be null.
        /// </summary>
        event EventHandler<MsgChannelArgs> MsgChannelArgEvent;
    }

    /// <summary>
    /// Settable device identity record. DeviceType and DeviceTypeEx are separate numbers with
    /// different types (int and uint) and are not kept in sync here.
    /// </summary>
    public interface IDeviceInfo
    {
        string Name { get; set; }

        string Key { get; set; }

        string Vendor { get; set; }

        string Model { get; set; }

        string Version { get; set; }

        string SerialNumber { get; set; }

        int DeviceType { get; set; }

        uint DeviceTypeEx { get; set; }

        string ManufactureInfo { get; set; }

        int Index { get; set; }
    }

    /// <summary>
    /// Converts raw frame memory into an ImageBuffer in one of two layouts and paints a buffer to a
    /// window handle. The caller supplies the byte count, size and pixel format.
    /// </summary>
    public interface IDisplay
    {
        ImageBuffer ToBmp(IntPtr pRaw, int nRaw, int width, int height, GvspPixelFormatType pt);

        ImageBuffer ToDIB(IntPtr pRaw, int nRaw, int width, int height, GvspPixelFormatType pt);

        void Pain(ImageBuffer buffer, IntPtr pWnd);
    }

    public interface IEnumName
    {
        string Name { get; }
    }

    /// <summary>
    /// Enumeration parameter exchanged as strings. CanSetValue lets a caller check a value before
    /// SetValue, and the values are listed either as IStringItem objects or as a string list.
    /// </summary>
    public interface IEnumParameter : IDisposable
    {
        bool CanSetValue(string value);

        IStringItem[] GetAllValuesEx();

        string GetValue();

        bool SetValue(string value);

        List<string> GetAllValues();
    }

    /// <summary>
    /// Declared inside ThridLibray, so within this namespace the name IEnumerator resolves to this
    /// interface before the System.Collections one imported by the using directive. Outside code
    /// that imports both needs a qualified name.
    /// </summary>
    public interface IEnumerator
    {
        IDeviceInfo[] EnumerateDevicesArray();

        IDeviceInfo[] EnumerateDevicesArray(uint nDeviceType);

        IDevice GetDeviceByIndex(int idx);

        IDevice GetDeviceByKey(string key);

        IDevice GetDeviceByGigeIP(string ip);

        /// <summary>
        /// Overloaded by parameter list: this form returns success and four address strings through
        /// out parameters, while the single-argument form returns an IGigeInterfaceInfo object.
        /// </summary>
        bool GigeInterfaceInfo(int idx, out string macAddress, out string ipAddress, out string subnetMask, out string defaultGateway);

        IGigeInterfaceInfo GigeInterfaceInfo(int idx);

        bool GigeCameraNetInfo(int idx, out string macAddress, out string ipAddress, out string subnetMask, out string defaultGateway);

        IGigeDeviceInfo GigeCameraInfo(int idx);

        /// <summary>
        /// Takes the new address, mask and gateway as strings for the device at idx and reports
        /// success as a bool.
        /// </summary>
        bool GigeForceIP(int idx, string ipAddress, string subnetMask, string defaultGateway);

        List<IDeviceInfo> EnumerateDevicesList();

        List<IDeviceInfo> EnumerateDevicesList(uint nDeviceType);

        IDeviceInfo getDeviceInfoByKey(string strKey);

        IUsbInterfaceInfo UsbInterfaceInfo(int idx);

        IUsbDeviceInfo UsbCameraInfo(int idx);

        IDevice GetDeviceByUserID(string strDeviceUserID);

        ECameraAccessPermission GetGigEAccessPermission(int idx);
    }

    public interface IFloatName
    {
        string Name { get; }
    }

    /// <summary>
    /// Floating-point parameter with its bounds exposed separately. SetValue returns false on
    /// failure instead of throwing.
    /// </summary>
    public interface IFloatParameter : IDisposable
    {
        double GetMaximum();

        double GetMinimum();

        double GetValue();

        bool SetValue(double value);
    }

    /// <summary>
    /// A disposable frame that exposes unmanaged memory through RawData and RawSize, plus frame
    /// metadata, a Valid flag, and a link back to the IGrabbedRawData it came from.
    /// </summary>
    public interface IFrameRawData : IDisposable
    {
        IGrabbedRawData GrabResult { get; }

        IntPtr RawData { get; }

        int RawSize { get; }

        int Width { get; }

        int Height { get; }

        long BlockID { get; }

        long TimeStamp { get; }

        uint ImagePaddingX { get; }

        uint ImagePaddingY { get; }

        uint ImageRecvFrameTime { get; }

        bool Valid { get; }

        GvspPixelFormatType PixelFmt { get; }

        /// <summary>
        /// Repeats IDisposable.Dispose; one public Dispose method on an implementing class
        /// satisfies both declarations.
        /// </summary>
        void Dispose();

        Bitmap ToBitmap(bool color);

        /// <summary>
        /// Writes the transformed image to pDstData and reports the resulting width, height and
        /// byte count through out parameters, which an implementation must assign on every return
        /// path.
        /// </summary>
        bool RotateImage(GvspPixelFormatType pixelFormat, ImageRotateEnum angle, IntPtr pSrcData, IntPtr pDstData, out int dstWidth, out int dstHeight, out int dataSize);

        bool FlipImage(GvspPixelFormatType pixelFormat, ImageFlipEnum flip, IntPtr pSrcData, IntPtr pDstData, out int dstWidth, out int dstHeight, out int dataSize);
    }

    public interface IGigeDeviceInfo
    {
        string IpAddress { get; set; }

        string SubnetMask { get; set; }

        string GateWay { get; set; }

        string MacAddress { get; set; }

        string ProtocolVersion { get; set; }

        string IpConfiguration { get; set; }

        int Index { get; set; }
    }

    public interface IGigeInterfaceInfo
    {
        string Description { get; set; }

        string IPAddress { get; set; }

        string SubnetMask { get; set; }

        string GateWay { get; set; }

        string MacAddress { get; set; }

        int Index { get; set; }
    }

    /// <summary>
    /// Wraps a grab result. Clone produces a copy whose IsClone is meant to report true, letting a
    /// handler keep the data past the event call.
    /// </summary>
    public interface IGrabbedEventArg
    {
        IGrabbedRawData GrabResult { get; }

        IGrabbedEventArg Clone();

        bool IsClone { get; }
    }

    /// <summary>
    /// Grabbed frame contract giving the pixels both as a managed array and as a raw pointer, along
    /// with size, timing, padding, pixel format and chunk data.
    /// </summary>
    public interface IGrabbedRawData
    {
        /// <summary>
        /// Image and Raw are two access paths to the frame data, one managed and one a pointer;
        /// ImageSize gives the byte count for either.
        /// </summary>
        byte[] Image { get; }
        
        IntPtr Raw { get; }
        
        int ImageSize { get; }
        
        int Width { get; }
        
        int Height { get; }
        
        long BlockID { get; }
        
        long TimeStamp { get; }
        
        uint ImagePaddingX { get; }
        
        uint ImagePaddingY { get; }
        
        uint ImageRecvFrameTime { get; }
        
        GvspPixelFormatType PixelFmt { get; }
        
        IChunkData ChunkData { get; }
        
        Bitmap ToBitmap(bool color);
        
        void Show(IntPtr pWnd);
        
        /// <summary>
        /// The second Show overload adds a float angle; both draw onto the window identified by
        /// pWnd.
        /// </summary>
        void Show(IntPtr pWnd, float angle);
        
        IGrabbedRawData Clone();
        
        bool RotateImage(GvspPixelFormatType pixelFormat, ImageRotateEnum angle, IntPtr pSrcData, IntPtr pDstData, out int dstWidth, out int dstHeight, out int dataSize);
        
        bool FlipImage(GvspPixelFormatType pixelFormat, ImageFlipEnum flip, IntPtr pSrcData, IntPtr pDstData, out int dstWidth, out int dstHeight, out int dataSize);
    }

    /// <summary>
    /// Internal worker contract: Start and Stop toggle IsStart, Schedule queues a frame, and
    /// ImageGrabbed delivers results to subscribers.
    /// </summary>
    internal interface IGrabbingThread : IDisposable
    {
        void Start();

        void Stop();

        bool IsStart { get; }

        /// <summary>
        /// The frame is passed by ref, so the implementation can read or replace the caller's
        /// variable.
        /// </summary>
        void Schedule(ref CLC_Frame frame);

        event EventHandler<GrabbedEventArgs> ImageGrabbed;
    }

    public interface IIntegerName
    {
        string Name { get; }
    }

    /// <summary>
    /// Integer parameter with minimum, maximum and increment getters; SetValue returns false rather
    /// than throwing when the value is rejected.
    /// </summary>
    public interface IIntegraParameter : IDisposable
    {
        long GetMaximum();

        long GetMinimum();

        long GetValue();

        bool SetValue(long value);

        long GetIncrement();
    }

    /// <summary>
    /// Internal pixel format codes numbered in declaration order from -1.
    /// </summary>
    [Serializable]
    [Flags]
    internal enum IMGCNV_EPixelFormat
    {
        /// <summary>
        /// -1 marks no format; the first real format, YUV420P, is 0.
        /// </summary>
        IMGCNV_PIX_FMT_NONE = -1,
        IMGCNV_PIX_FMT_YUV420P,
        IMGCNV_PIX_FMT_UYYVYY411,
        IMGCNV_PIX_FMT_UYVY422,
        IMGCNV_PIX_FMT_UYV444,
        IMGCNV_PIX_FMT_RGB8,
        IMGCNV_PIX_FMT_BGR8,
        IMGCNV_PIX_FMT_MONO8,
        IMGCNV_PIX_FMT_MONO10,
        IMGCNV_PIX_FMT_MONO10_PACKED,
        IMGCNV_PIX_FMT_MONO12,
        IMGCNV_PIX_FMT_MONO12_PACKED,
        IMGCNV_PIX_FMT_BAYER_RGGB8,
        IMGCNV_PIX_FMT_BAYER_GRBG8,
        IMGCNV_PIX_FMT_BAYER_BGGR8,
        IMGCNV_PIX_FMT_BAYER_GBRG8,
        IMGCNV_PIX_FMT_BAYER_RGGB10,
        IMGCNV_PIX_FMT_BAYER_RGGB10_PACKED,
        IMGCNV_PIX_FMT_BAYER_RGGB12,
        IMGCNV_PIX_FMT_BAYER_GRBG12,
        IMGCNV_PIX_FMT_BAYER_BGGR12,
        IMGCNV_PIX_FMT_BAYER_GBRG12,
        IMGCNV_PIX_FMT_BAYER_RGGB12_PACKED,
        IMGCNV_PIX_FMT_BAYER_GRGB12_PACKED,
        IMGCNV_PIX_FMT_BAYER_BGGR12_PACKED,
        IMGCNV_PIX_FMT_BAYER_GBRG12_PACKED,
        /// <summary>
        /// Takes the next implicit value, 25, which equals the number of real formats from 0 to 24
        /// and so works as a loop bound or array size.
        /// </summary>
        IMGCNV_PIX_FMT_NUM
    }

    /// <summary>
    /// Internal result codes numbered 0 to 4 in declaration order.
    /// </summary>
    [Serializable]
    [Flags]
    internal enum IMGCNV_ERR
    {
        /// <summary>
        /// Implicit value 0, so success is the zero result and any nonzero code is an error.
        /// </summary>
        GCNV_SUCCESS,
        GCNV_ILLEGAL_PARAM,
        GCNV_ERR_ORDER,
        GCNV_NO_MEMORY,
        GCNV_NOT_SUPPORT
    }

    /// <summary>
    /// Read-only view of a message channel event. MsgChannelArgs implements it with virtual
    /// getters.
    /// </summary>
    public interface IMsgChannelArgs
    {
        MsgChannelEvent EventID { get; }

        ushort ChannelID { get; }

        ulong BlockID { get; }

        ulong Timestamp { get; }

        List<string> ParamNames { get; }
    }

    /// <summary>
    /// Typed parameter access: the compile-time type of the name key chooses among the six
    /// indexers. An object that implements more than one name interface makes the call ambiguous
    /// unless it is cast first.
    /// </summary>
    public interface IParameterCollection : IDisposable
    {
        IBooleanParameter this[IBooleanName name] { get; }

        ICommandParameter this[ICommandName name] { get; }

        IEnumParameter this[IEnumName name] { get; }

        IFloatParameter this[IFloatName name] { get; }

        IIntegraParameter this[IIntegerName name] { get; }

        IStringParameter this[IStringName name] { get; }
    }

    /// <summary>
    /// Internal renderer: Open binds a control handle, size and mode; Show draws frames; Close
    /// releases the binding.
    /// </summary>
    internal interface IRender : IDisposable
    {
        bool Open(IntPtr ctrlHandler, int width, int height, VideoRenderMode mode);

        bool Close();

        bool Show(IntPtr pData, int width, int height);

        /// <summary>
        /// Overloads Show for managed byte arrays; the other overload takes a raw pointer with the
        /// same width and height parameters.
        /// </summary>
        bool Show(byte[] pData, int width, int height);
    }
}

/*
 * Declares the value types and enumerations that carry data between managed code and a native
 * imaging library. They cover buffer and image descriptors, conversion, decode and save
 * parameters, node value holders, and the codes used for pixel formats, exceptions and modes. None
 * of the types has behaviour; each struct only fixes a memory layout that the interop marshaller
 * follows field by field in declaration order. Field order, field widths and every SizeConst are
 * therefore part of the contract with the native side. Several structs embed others by value, so
 * changing one image descriptor shifts the offsets of every struct that contains it.
 */
using System;
using System.Runtime.InteropServices;

namespace MvFGCtrlC.NET
{
    /// <summary>
    /// Describes one acquisition buffer: a raw pointer and its sizes, image geometry and pixel
    /// format, four status bytes, 64-bit frame and time counters, and a run of per-frame uint and
    /// float values. It ends with 44 reserved words that are part of the layout and must stay at
    /// that count.
    /// </summary>
    public struct MV_FG_BUFFER_INFO
    {
        /// <summary>
        /// Copying this struct copies only the address, never the bytes it points at, so the
        /// pointer stays tied to the lifetime of the native buffer it names.
        /// </summary>
        public IntPtr pBuffer;                          
        public uint nSize;                             
        public uint nFilledSize;                        
        public IntPtr pPrivate;                              
        public uint nWidth;                             
        public uint nHeight;                            
        public MV_FG_PIXEL_TYPE enPixelType;           
        /// <summary>
        /// These four status fields are single bytes. Declaring them as bool would make the
        /// marshaller use a four-byte Win32 BOOL by default and shift every later field, starting
        /// with nFrameID.
        /// </summary>
        public byte bNewData;                          
        public byte bQueued;                            
        public byte bAcquiring;                        
        public byte bIncomplete;                       
        /// <summary>
        /// Under sequential layout this Int64 needs 8-byte alignment, and the fields before it
        /// already end on that boundary. In a 64-bit process 8+4+4+8+4+4+4+4 gives offset 40, and
        /// in a 32-bit process eight 4-byte fields give offset 32, so no padding is inserted in
        /// either case.
        /// </summary>
        public Int64 nFrameID;                          
        public Int64 nDevTimeStamp;                    
        /// <summary>
        /// nDevTimeStamp and nHostTimeStamp are signed 64-bit, unlike the ulong nTimestamp in
        /// MV_FG_EVENT_INFO, so values from the two structs need a cast before they are compared.
        /// </summary>
        public Int64 nHostTimeStamp;                   
        public uint nNumChunks;                        
        public uint nChunkPayloadSize;                  
        public uint nSecondCount;                      
        public uint nCycleCount;                        
        public uint nCycleOffset;                       
        public float fGain;                             
        public float fExposureTime;                    
        public uint nAverageBrightness;                 
        public uint nFrameCounter;                      
        public uint nTriggerIndex;                      
        public uint nInput;                            
        public uint nOutput;                           
        public uint nRed;                            
        public uint nGreen;                           
        public uint nBlue;                              
        public uint nOffsetX;                          
        public uint nOffsetY;                         
        public uint nChunkWidth;                       
        public uint nChunkHeight;                      
        public uint nLastFrameFlag;                    
        /// <summary>
        /// ByValArray copies exactly 44 UInt32 values inline, which is 176 bytes. A managed array
        /// shorter than 44 elements makes marshalling of this struct fail, so allocate new uint[44]
        /// when building one to send.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 44)]
        public UInt32[] nReserved;		                
        
    }

    /// <summary>
    /// Plain consecutive codes 0 to 4, passed as a 32-bit int, the default underlying type of a C#
    /// enum.
    /// </summary>
    public enum MV_FG_BUFFER_QUEUE_TYPE
    {
        MV_FG_BUFFER_QUEUE_INPUT_TO_OUTPUT = 0,                   
        MV_FG_BUFFER_QUEUE_OUTPUT_DISCARD = 1,                    
        MV_FG_BUFFER_QUEUE_ALL_TO_INPUT = 2,                     
        MV_FG_BUFFER_QUEUE_UNQUEUED_TO_INPUT = 3,                
        MV_FG_BUFFER_QUEUE_ALL_DISCARD = 4,                       
   };
    /// <summary>
    /// bCCMEnable is a 32-bit uint rather than a bool, matching a 4-byte field. Nine signed ints
    /// follow inline, then nCCMScale and four reserved words, giving 15 four-byte words (60 bytes)
    /// in all.
    /// </summary>
    public struct MV_FG_CCM_INFO
    {
        public uint bCCMEnable;                                         
        /// <summary>
        /// SizeConst fixes the inline footprint at nine ints (36 bytes) whatever the managed array
        /// holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public int[] nCCMat;                                           
        public uint nCCMScale;    
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;   
        
    }

    /// <summary>
    /// Embedded as a 32-bit value in the conversion and save parameter structs below. Zero is
    /// QUICK, so a zero-initialized parameter struct selects that method.
    /// </summary>
    public enum MV_FG_CFA_METHOD
    {
        MV_FG_CFA_METHOD_QUICK = 0,
        MV_FG_CFA_METHOD_BALANCE = 1,
        MV_FG_CFA_METHOD_OPTIMAL = 2,

    };
    /// <summary>
    /// pChunkData points at memory this struct does not own. nChunkLen is the length paired with
    /// it, and the marshaller does not check the two against each other.
    /// </summary>
    public struct MV_FG_CHUNK_DATA_INFO
    {
        public IntPtr pChunkData;                                       
        public uint nChunkID;                                           
        public uint nChunkLen;                                          
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;
    }
    /// <summary>
    /// The only named value is 1, so default(MV_FG_CONFIG_CMD), which is 0, names no command.
    /// </summary>
    public enum MV_FG_CONFIG_CMD
    {
        CONFIG_CMD_INT64_BAUDRATE = 1,       
    }
    /// <summary>
    /// Embeds the input and output image descriptors, gamma settings and CCM settings by value. Its
    /// marshalled size is theirs plus the scalar fields and alignment, so editing any of those
    /// nested structs changes this one's layout too.
    /// </summary>
    public struct MV_FG_CONVERT_PIXEL_INFO
    {

        public MV_FG_INPUT_IMAGE_INFO stInputImageInfo;          
        public MV_FG_OUTPUT_IMAGE_INFO stOutputImageInfo;        
        public MV_FG_CFA_METHOD enCfaMethod;                     
        /// <summary>
        /// bFilterEnable is a 4-byte uint like bCCMEnable, not a bool, so it marshals as a plain
        /// 32-bit integer.
        /// </summary>
        public uint bFilterEnable;                               
        public MV_FG_GAMMA_INFO stGammaInfo;                   
        public MV_FG_CCM_INFO stCCMInfo;                         
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved; 
    }
    /// <summary>
    /// Pairs a source pointer and nSrcLen with an embedded MV_FG_OUTPUT_IMAGE_INFO. It closes with
    /// eight reserved words rather than the four that most structs here use.
    /// </summary>
    public struct MV_FG_DECODE_JPEG_PARAM
    {
        public IntPtr pSrcBuf;									  
        public uint nSrcLen;                                      
        public MV_FG_OUTPUT_IMAGE_INFO stOutputImageInfo;         
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public uint[] nReserved;    
     

    }
    /// <summary>
    /// The arrays are fixed-capacity tables. After marshalling, their Length is always 64 whatever
    /// nSupportedNum holds, so Length says nothing about how many entries are in use.
    /// </summary>
    public struct MV_FG_ENUMVALUE
    {
        /// <summary>
        /// Current Value        
        /// 
        /// 当前值        
        /// </summary>
        public uint nCurValue;					        
       
        /// <summary>
        /// ByValTStr with SizeConst 64 inlines a 64-character buffer that includes the terminating
        /// null. At most 63 characters come through, and longer strings are cut short.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string strCurSymbolic;                     
        /// <summary>
        /// Supported Value Num        
        /// 
        /// 支持值的数量        
        /// </summary>
        public uint nSupportedNum;						   
        /// <summary>
        /// Supported Value        
        /// 
        /// 支持的值        
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public uint[] nSupportValueArray;						
        /// <summary>
        /// Supported Symbolic        
        /// 
        /// 支持的值的字符        
        /// </summary>        
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public MV_FG_STR_INFO[] strSymbolicArray;					 
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;       //reserved
    }
    /// <summary>
    /// strEventName is inlined as a 128-character ANSI buffer, so 127 characters are usable. The
    /// numeric fields and a pointer to event data follow it, and pEventData with nEventDataSize
    /// refers to memory outside this struct.
    /// </summary>
    public struct MV_FG_EVENT_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string strEventName;                // event name                     
        public uint nEventID;						// event ID                  
        /// <summary>
        /// nEventID ends at offset 132, so under the default 8-byte packing four bytes of padding
        /// place this ulong at offset 136.
        /// </summary>
        public ulong nBlockID;						// frame number                    
        public ulong nTimestamp;                    // event timestamp                
        public IntPtr pEventData;					// event content                  
        public uint nEventDataSize;                 // size of event data                
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;
    }
    /// <summary>
    /// Codes are sparse hexadecimal values, so a code received from native code and cast to this
    /// enum may match no member. Check it with Enum.IsDefined or handle it in a default branch
    /// before relying on its name. No member is 0.
    /// </summary>
    public enum MV_FG_EXCEPTION_TYPE
    {
        /// <summary>
        /// In the LINK and STREAM groups, the index in the name appears as the third hex digit from
        /// the right; for example, LINK2 CRC is 0x1280 and LINK3 CRC is 0x1380.
        /// </summary>
        EXCEPTION_TYPE_SYSTEM_TEMPERATURE_UPLIMIT = 0x80,            
        EXCEPTION_TYPE_SYSTEM_TEMPERATURE_LOWLIMIT = 0x81,         
        EXCEPTION_TYPE_SYSTEM_DDR_INIT = 0x82,                     
        EXCEPTION_TYPE_CARD_PACKETBUF_ERR = 0x180,               
        EXCEPTION_TYPE_CARD_ACKPACKETBUF_ERR = 0x181,             
        EXCEPTION_TYPE_LINK0_STREAM_CRC_ERR = 0x1080,            
        EXCEPTION_TYPE_LINK0_STREAM_PACKET_RESEND = 0x1081,        
        EXCEPTION_TYPE_LINK0_STREAM_CTRLPACKET_ERR = 0x1082,	    
        EXCEPTION_TYPE_LINK0_PRETREATBUF_ERR = 0x1090,            
        EXCEPTION_TYPE_LINK0_CAM_ACK_RECVBUF_ERR = 0x1091,         
        EXCEPTION_TYPE_LINK0_CAM_ACK_TRANSMITBUF_ERR = 0x1092,  
        EXCEPTION_TYPE_LINK1_STREAM_CRC_ERR = 0x1180,            
        EXCEPTION_TYPE_LINK1_STREAM_PACKET_RESEND = 0x1181,       
        EXCEPTION_TYPE_LINK1_STREAM_CTRLPACKET_ERR = 0x1182,       
        EXCEPTION_TYPE_LINK1_PRETREATBUF_ERR = 0x1190,            
        EXCEPTION_TYPE_LINK1_CAM_ACK_RECVBUF_ERR = 0x1191,        
        EXCEPTION_TYPE_LINK1_CAM_ACK_TRANSMITBUF_ERR = 0x1192,     
        EXCEPTION_TYPE_LINK2_STREAM_CRC_ERR = 0x1280,             
        EXCEPTION_TYPE_LINK2_STREAM_PACKET_RESEND = 0x1281,          
        EXCEPTION_TYPE_LINK2_STREAM_CTRLPACKET_ERR = 0x1282,        
        EXCEPTION_TYPE_LINK2_PRETREATBUF_ERR = 0x1290,             
        EXCEPTION_TYPE_LINK2_CAM_ACK_RECVBUF_ERR = 0x1291,         
        EXCEPTION_TYPE_LINK2_CAM_ACK_TRANSMITBUF_ERR = 0x1292,     
        EXCEPTION_TYPE_LINK3_STREAM_CRC_ERR = 0x1380,           
        EXCEPTION_TYPE_LINK3_STREAM_PACKET_RESEND = 0x1381,         
        EXCEPTION_TYPE_LINK3_STREAM_CTRLPACKET_ERR = 0x1382,       
        EXCEPTION_TYPE_LINK3_PRETREATBUF_ERR = 0x1390,             
        EXCEPTION_TYPE_LINK3_CAM_ACK_RECVBUF_ERR = 0x1391,          
        EXCEPTION_TYPE_LINK3_CAM_ACK_TRANSMITBUF_ERR = 0x1392,    
      
        /// <summary>
        /// Each of STREAM0 to STREAM3 defines nine codes: three at offsets 0x80 to 0x82 and six at
        /// 0x90 to 0x95 within its block.
        /// </summary>
        EXCEPTION_TYPE_STREAM0_DROP_FRAME_IMAGE = 0x2080,        
        EXCEPTION_TYPE_STREAM0_IMAGE_DATACOUNT_ERR = 0x2081,       
        EXCEPTION_TYPE_STREAM0_DROP_FRAME_TRIGGER = 0x2082,        
        EXCEPTION_TYPE_STREAM0_QUEUEBUF_ERR = 0x2090,             
        EXCEPTION_TYPE_STREAM0_WDMABUF_ERR = 0x2091,               
        EXCEPTION_TYPE_STREAM0_RDMABUF_ERR = 0x2092,               
        EXCEPTION_TYPE_STREAM0_PACKETBUF_ERR = 0x2093,             
        EXCEPTION_TYPE_STREAM0_WDMALENGTH_ERR = 0x2094,            
        EXCEPTION_TYPE_STREAM0_RDMALENGTH_ERR = 0x2095,          
        EXCEPTION_TYPE_STREAM1_DROP_FRAME_IMAGE = 0x2180,            
        EXCEPTION_TYPE_STREAM1_IMAGE_DATACOUNT_ERR = 0x2181,      
        EXCEPTION_TYPE_STREAM1_DROP_FRAME_TRIGGER = 0x2182,        
        EXCEPTION_TYPE_STREAM1_QUEUEBUF_ERR = 0x2190,              
        EXCEPTION_TYPE_STREAM1_WDMABUF_ERR = 0x2191,              
        EXCEPTION_TYPE_STREAM1_RDMABUF_ERR = 0x2192,               
        EXCEPTION_TYPE_STREAM1_PACKETBUF_ERR = 0x2193,             
        EXCEPTION_TYPE_STREAM1_WDMALENGTH_ERR = 0x2194,          
        EXCEPTION_TYPE_STREAM1_RDMALENGTH_ERR = 0x2195,            
        EXCEPTION_TYPE_STREAM2_DROP_FRAME_IMAGE = 0x2280,          
        EXCEPTION_TYPE_STREAM2_IMAGE_DATACOUNT_ERR = 0x2281,     
        EXCEPTION_TYPE_STREAM2_DROP_FRAME_TRIGGER = 0x2282,      
        EXCEPTION_TYPE_STREAM2_QUEUEBUF_ERR = 0x2290,            
        EXCEPTION_TYPE_STREAM2_WDMABUF_ERR = 0x2291,              
        EXCEPTION_TYPE_STREAM2_RDMABUF_ERR = 0x2292,               
        EXCEPTION_TYPE_STREAM2_PACKETBUF_ERR = 0x2293,            
        EXCEPTION_TYPE_STREAM2_WDMALENGTH_ERR = 0x2294,          
        EXCEPTION_TYPE_STREAM2_RDMALENGTH_ERR = 0x2295,        
        EXCEPTION_TYPE_STREAM3_DROP_FRAME_IMAGE = 0x2380,       
        EXCEPTION_TYPE_STREAM3_IMAGE_DATACOUNT_ERR = 0x2381,   
        EXCEPTION_TYPE_STREAM3_DROP_FRAME_TRIGGER = 0x2382,        
        EXCEPTION_TYPE_STREAM3_QUEUEBUF_ERR = 0x2390,             
        EXCEPTION_TYPE_STREAM3_WDMABUF_ERR = 0x2391,               
        EXCEPTION_TYPE_STREAM3_RDMABUF_ERR = 0x2392,              
        EXCEPTION_TYPE_STREAM3_PACKETBUF_ERR = 0x2393,             
        EXCEPTION_TYPE_STREAM3_WDMALENGTH_ERR = 0x2394,          
        EXCEPTION_TYPE_STREAM3_RDMALENGTH_ERR = 0x2395,          
        /// <summary>
        /// The PCIE link groups step by 8 instead (0x3180, 0x3188, 0x3190, 0x3198 for the receive
        /// codes). The SOFT variants repeat that pattern in the 0x32 block.
        /// </summary>
        EXCEPTION_TYPE_PCIE_SCHEDULEBUF_ERR = 0x3088,             
        EXCEPTION_TYPE_PCIE_SCHEDULE_ERR = 0x3089,                 
        EXCEPTION_TYPE_PCIE_LINK0_RECVBUF_ERR = 0x3180,             
        EXCEPTION_TYPE_PCIE_LINK0_LENGTH_ERR = 0x3181,            
        EXCEPTION_TYPE_PCIE_LINK0_SOFT_RECVBUF_ERR = 0x3280,        
        EXCEPTION_TYPE_PCIE_LINK0_SOFT_LENGTH_ERR = 0x3281,       
        EXCEPTION_TYPE_PCIE_LINK1_RECVBUF_ERR = 0x3188,             
        EXCEPTION_TYPE_PCIE_LINK1_LENGTH_ERR = 0x3189,            
        EXCEPTION_TYPE_PCIE_LINK1_SOFT_RECVBUF_ERR = 0x3288,       
        EXCEPTION_TYPE_PCIE_LINK1_SOFT_LENGTH_ERR = 0x3289,      
        EXCEPTION_TYPE_PCIE_LINK2_RECVBUF_ERR = 0x3190,             
        EXCEPTION_TYPE_PCIE_LINK2_LENGTH_ERR = 0x3191,            
        EXCEPTION_TYPE_PCIE_LINK2_SOFT_RECVBUF_ERR = 0x3290,        
        EXCEPTION_TYPE_PCIE_LINK2_SOFT_LENGTH_ERR = 0x3291,        
        EXCEPTION_TYPE_PCIE_LINK3_RECVBUF_ERR = 0x3198,             
        EXCEPTION_TYPE_PCIE_LINK3_LENGTH_ERR = 0x3199,             
        EXCEPTION_TYPE_PCIE_LINK3_SOFT_RECVBUF_ERR = 0x3298,         
        EXCEPTION_TYPE_PCIE_LINK3_SOFT_LENGTH_ERR = 0x3299,      
        /// <summary>
        /// PCIE_STREAM codes also step by 8 per stream, from 0x3382 for STREAM0 to 0x339a for
        /// STREAM3.
        /// </summary>
        EXCEPTION_TYPE_PCIE_STREAM0_RECVBUF_ERR = 0x3382,            
        EXCEPTION_TYPE_PCIE_STREAM0_LIST_ERR = 0x3383,            
        EXCEPTION_TYPE_PCIE_STREAM0_SIZE_ERR = 0x3384,      
        EXCEPTION_TYPE_PCIE_STREAM1_RECVBUF_ERR = 0x338a,           
        EXCEPTION_TYPE_PCIE_STREAM1_LIST_ERR = 0x338b,             
        EXCEPTION_TYPE_PCIE_STREAM1_SIZE_ERR = 0x338c,             
        EXCEPTION_TYPE_PCIE_STREAM2_RECVBUF_ERR = 0x3392,          
        EXCEPTION_TYPE_PCIE_STREAM2_LIST_ERR = 0x3393,          
        EXCEPTION_TYPE_PCIE_STREAM2_SIZE_ERR = 0x3394,             
        EXCEPTION_TYPE_PCIE_STREAM3_RECVBUF_ERR = 0x339a,         
        EXCEPTION_TYPE_PCIE_STREAM3_LIST_ERR = 0x339b,          
        EXCEPTION_TYPE_PCIE_STREAM3_SIZE_ERR = 0x339c,             
        EXCEPTION_TYPE_CAMERA_DISCONNECT_ERR = 0x10000001,         
    }
    /// <summary>
    /// Both names marshal as pointers to null-terminated ANSI strings (LPStr), not as inline
    /// buffers. The struct therefore holds two pointers followed by 32 reserved words, and a null
    /// string marshals as a null pointer.
    /// </summary>
    public struct MV_FG_FILE_ACCESS
    {
        /// <summary>
        /// The name of userfile        
        /// 
        /// 用户文件名称        
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string pUserFileName;					
        /// <summary>
        /// The dev name of userfile        
        /// 
        /// 用户文件在设备端名称        
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string pDevFileName;					
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public uint[] nReserved;    
    }

    /// <summary>
    /// Three 4-byte single-precision floats and four reserved words, 28 bytes in all.
    /// </summary>
    public struct MV_FG_FLOATVALUE
    {
        /// <summary>
        /// Current Value        
        /// 
        /// 当前值        
        /// </summary>
        public float fCurValue;						   

        /// <summary>
        /// MAX
        /// 最大值        
        /// </summary>
        public float fMax;							   

        /// <summary>
        /// MIN        
        /// 
        /// 最小值        
        /// </summary>
        public float fMin;							   
        /// <summary>
        /// Reserved        
        /// 
        /// 保留        
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;   
    };

    /// <summary>
    /// enGammaType selects the mode, and the fields below are read according to the summaries on
    /// them. Zero-initialized, the struct carries MV_FG_GAMMA_TYPE_NONE with a null curve pointer
    /// and a zero length.
    /// </summary>
    public struct MV_FG_GAMMA_INFO
    {
        public MV_FG_GAMMA_TYPE enGammaType;             
        /// <summary>
        /// Specific Gamma Value
        /// Mandatory: enGammaType=MV_FG_GAMMA_TYPE_VALUE
        /// Range:[0.1,4]
        /// 
        /// 指定Gamma值
        /// 必须项：enGammaType=MV_FG_GAMMA_TYPE_VALUE
        /// 取值范围:[0.1,4]
        /// </summary>
        public float fGammaValue;                        
        /// <summary>
        /// Specific Gamma Map
        /// Mandatory: enGammaType=MV_FG_GAMMA_TYPE_USER_CURVE
        /// 
        /// 指定Gamma表
        /// 必须项：enGammaType = MV_FG_GAMMA_TYPE_USER_CURVE        
        /// </summary>
        public IntPtr pGammaCurveBuf;                        
        /// <summary>
        /// This is the length paired with pGammaCurveBuf. The marshaller passes both through as
        /// plain numbers and never compares them.
        /// </summary>
        public uint nGammaCurveBufLen;                   
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;   
    }
    public enum MV_FG_GAMMA_TYPE
    {
        MV_FG_GAMMA_TYPE_NONE = 0,       
        MV_FG_GAMMA_TYPE_VALUE = 1,     
        MV_FG_GAMMA_TYPE_USER_CURVE = 2, 
        MV_FG_GAMMA_TYPE_LRGB2SRGB = 3,  
        MV_FG_GAMMA_TYPE_SRGB2LRGB = 4, 
    };
    public enum MV_FG_GRAB_STRATEGY
    {
        MV_FG_GrabStrategy_OneByOne = 0,     /*!< Grab in the order of arrival|按照到达顺序抓取*/
        MV_FG_GrabStrategy_LatestImagesOnly = 1,   /*!< Grab only the latest frame in the output queue|抓取输出队列最新的帧*/
        MV_FG_GrabStrategy_LatestImages = 2,   /*!< Grab the latest frame in the output queue, other frames are old frames|抓取输出队列最新的帧*/
        MV_FG_GrabStrategy_UpcomingImage = 3,   /*!< Grab an upcoming frame, the output queue is cleared at the moment of execution, and an upcoming frame is waited for the camera output|抓取即将到来的帧*/

    };
    /// <summary>
    /// LayoutKind.Sequential is already what C# uses for structs by default, so this attribute
    /// gives the same layout as the unmarked structs around it rather than changing anything.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MV_FG_HB_DECODE_PARAM
    {
        public IntPtr pSrcBuf;                             
        public uint nSrcLen;                             
        public MV_FG_OUTPUT_IMAGE_INFO stOutputImageInfo;
        public MV_FG_FRAME_SPEC_INFO stFrameSpecInfo; 
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public uint[] nReserved;    
    }

    /// <summary>
    /// Unlike MV_FG_OUTPUT_IMAGE_INFO, it has a single length field after the pointer. The two
    /// descriptors start alike but are not interchangeable in memory.
    /// </summary>
    public struct MV_FG_INPUT_IMAGE_INFO
    {
        public uint nWidth;                                   
        public uint nHeight;                                  
        public MV_FG_PIXEL_TYPE enPixelType;                  
        /// <summary>
        /// pImageBuf and nImageBufLen describe the source pixels. Nothing in this struct ties that
        /// length to nWidth, nHeight or enPixelType.
        /// </summary>
        public IntPtr pImageBuf;                              
        public uint nImageBufLen;                            
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;    
    }
    /// <summary>
    /// Four signed 64-bit values followed by 16 reserved uints, 96 bytes in all. Its reserved array
    /// is four times as long as the one in MV_FG_FLOATVALUE.
    /// </summary>
    public struct MV_FG_INTVALUE
    {
        public Int64 nCurValue;                                
        public Int64 nMax;                                     
        public Int64 nMin;                                     
        public Int64 nInc;                                   
        /// <summary>
        /// Reserved
        /// 
        /// 保留
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public uint[] nReserved;   
    }

    /// <summary>
    /// Consecutive codes 0 to 5, so an unset field of this type holds ACCESS_MODE_NI.
    /// </summary>
    public enum MV_FG_NODE_ACCESS_MODE
    {
        ACCESS_MODE_NI = 0,
        ACCESS_MODE_NA = 1,
        ACCESS_MODE_WO = 2,
        ACCESS_MODE_RO = 3,
        ACCESS_MODE_RW = 4,
        ACCESS_MODE_UNDEFINED = 5,
    };
    /// <summary>
    /// Consecutive codes 0 to 11, so an unset field of this type holds INTERFACE_TYPE_Value.
    /// </summary>
    public enum MV_FG_NODE_INTERFACE_TYPE
    {
        INTERFACE_TYPE_Value = 0,       
        INTERFACE_TYPE_Base = 1,         
        INTERFACE_TYPE_Integer = 2,   
        INTERFACE_TYPE_Boolean = 3,       
        INTERFACE_TYPE_Command = 4,     
        INTERFACE_TYPE_Float = 5,       
        INTERFACE_TYPE_String = 6,    
        INTERFACE_TYPE_Register = 7,      
        INTERFACE_TYPE_Category = 8,     
        INTERFACE_TYPE_Enumeration = 9, 
        INTERFACE_TYPE_EnumEntry = 10,  
        INTERFACE_TYPE_Port = 11,            
    };
    /// <summary>
    /// Carries two sizes after the pointer, nImageBufSize and then nImageBufLen, where the input
    /// descriptor carries only nImageBufLen. Keep both fields and their order, or every struct
    /// embedding this one misaligns.
    /// </summary>
    public struct MV_FG_OUTPUT_IMAGE_INFO
    {
        public uint nWidth;                                   
        public uint nHeight;                              
        public MV_FG_PIXEL_TYPE enPixelType;                 
        public IntPtr pImageBuf;                              
        public uint nImageBufSize;                          
        public uint nImageBufLen;                         
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;   
    }
    /// <summary>
    /// Passed as 32-bit ints. Undefined is -1, and JPEG and every HB_ entry are negative too
    /// because their top bit is set.
    /// </summary>
    public enum MV_FG_PIXEL_TYPE
    {
        MV_FG_PIXEL_TYPE_Undefined = -1,
        MV_FG_PIXEL_TYPE_Mono8 = 0x1080001,      
        MV_FG_PIXEL_TYPE_Mono10 = 0x1100003,      
        MV_FG_PIXEL_TYPE_Mono10_Packed = 0x10C0004,    
        MV_FG_PIXEL_TYPE_Mono12 = 0x1100005,         
        MV_FG_PIXEL_TYPE_Mono12_Packed = 0x10C0006,   
        MV_FG_PIXEL_TYPE_Mono16 = 0x1100007,          
        MV_FG_PIXEL_TYPE_BayerGR8 = 0x1080008,            
        MV_FG_PIXEL_TYPE_BayerRG8 = 0x1080009,            
        MV_FG_PIXEL_TYPE_BayerGB8 = 0x108000A,            
        MV_FG_PIXEL_TYPE_BayerBG8 = 0x108000B,            
        MV_FG_PIXEL_TYPE_BayerRBGG8 = 0x1080046,   
        MV_FG_PIXEL_TYPE_BayerGR10 = 0x110000C,   
        MV_FG_PIXEL_TYPE_BayerRG10 = 0x110000D,   
        MV_FG_PIXEL_TYPE_BayerGB10 = 0x110000E,   
        MV_FG_PIXEL_TYPE_BayerBG10 = 0x110000F,   
        MV_FG_PIXEL_TYPE_BayerGR12 = 0x1100010,   
        MV_FG_PIXEL_TYPE_BayerRG12 = 0x1100011,   
        MV_FG_PIXEL_TYPE_BayerGB12 = 0x1100012,   
        MV_FG_PIXEL_TYPE_BayerBG12 = 0x1100013,   
        MV_FG_PIXEL_TYPE_BayerGR10_Packed = 0x10C0026,  
        MV_FG_PIXEL_TYPE_BayerRG10_Packed = 0x10C0027,   
        MV_FG_PIXEL_TYPE_BayerGB10_Packed = 0x10C0028,  
        MV_FG_PIXEL_TYPE_BayerBG10_Packed = 0x10C0029,  
        MV_FG_PIXEL_TYPE_BayerGR12_Packed = 0x10C002A,   
        MV_FG_PIXEL_TYPE_BayerRG12_Packed = 0x10C002B,   
        MV_FG_PIXEL_TYPE_BayerGB12_Packed = 0x10C002C,   
        MV_FG_PIXEL_TYPE_BayerBG12_Packed = 0x10C002D,    
        MV_FG_PIXEL_TYPE_BayerGR16 = 0x110002E,   
        MV_FG_PIXEL_TYPE_BayerRG16 = 0x110002F,   
        MV_FG_PIXEL_TYPE_BayerGB16 = 0x1100030,   
        MV_FG_PIXEL_TYPE_BayerBG16 = 0x1100031,   
        MV_FG_PIXEL_TYPE_RGB8_Packed = 0x2180014,   
        MV_FG_PIXEL_TYPE_BGR8_Packed = 0x2180015,   
        MV_FG_PIXEL_TYPE_RGBA8_Packed = 0x2200016,   
        MV_FG_PIXEL_TYPE_BGRA8_Packed = 0x2200017,   
        MV_FG_PIXEL_TYPE_RGB16_Packed = 0x2300033,           
        MV_FG_PIXEL_TYPE_YUV422_Packed = 0x210001F,   
        MV_FG_PIXEL_TYPE_YUV422_YUYV_Packed = 0x2100032,  
        /// <summary>
        /// 0x80000000 is a uint literal, so the sum is a uint above int.MaxValue. unchecked lets
        /// the constant cast wrap to a negative int instead of failing to compile; for example,
        /// HB_Mono8 is 0x81080001, which is -2130182143 as an int.
        /// </summary>
        MV_FG_PIXEL_TYPE_JPEG = unchecked((int)(0x80000000 + 0x0180001)),  
        /// <summary>
        /// Each HB_ member equals the plain member with the same suffix plus 0x80000000, for
        /// example HB_BayerRG8 is BayerRG8 (0x1080009) with the top bit set. Clearing that bit
        /// recovers the plain value; JPEG has no plain counterpart.
        /// </summary>
        MV_FG_PIXEL_TYPE_HB_Mono8 = unchecked((int)(0x80000000 + 0x1080001)),     
        MV_FG_PIXEL_TYPE_HB_Mono10 = unchecked((int)(0x80000000 + 0x1100003)),     
        MV_FG_PIXEL_TYPE_HB_Mono10_Packed = unchecked((int)(0x80000000 + 0x10C0004)),  
        MV_FG_PIXEL_TYPE_HB_Mono12 = unchecked((int)(0x80000000 + 0x1100005)),                                                           
        MV_FG_PIXEL_TYPE_HB_Mono12_Packed = unchecked((int)(0x80000000 + 0x10C0006)),  
        MV_FG_PIXEL_TYPE_HB_Mono16 = unchecked((int)(0x80000000 + 0x1100007)),                                                           
        MV_FG_PIXEL_TYPE_HB_BayerGR8 = unchecked((int)(0x80000000 + 0x1080008)),                                                         
        MV_FG_PIXEL_TYPE_HB_BayerRG8 = unchecked((int)(0x80000000 + 0x1080009)),                                                         
        MV_FG_PIXEL_TYPE_HB_BayerGB8 = unchecked((int)(0x80000000 + 0x108000A)),                                                         
        MV_FG_PIXEL_TYPE_HB_BayerBG8 = unchecked((int)(0x80000000 + 0x108000B)),                                                         
        MV_FG_PIXEL_TYPE_HB_BayerRBGG8 = unchecked((int)(0x80000000 + 0x1080046)),  
        MV_FG_PIXEL_TYPE_HB_BayerGR10 = unchecked((int)(0x80000000 + 0x110000C)),  
        MV_FG_PIXEL_TYPE_HB_BayerRG10 = unchecked((int)(0x80000000 + 0x110000D)),                                                        
        MV_FG_PIXEL_TYPE_HB_BayerGB10 = unchecked((int)(0x80000000 + 0x110000E)),  
        MV_FG_PIXEL_TYPE_HB_BayerBG10 = unchecked((int)(0x80000000 + 0x110000F)),                                                        
        MV_FG_PIXEL_TYPE_HB_BayerGR12 = unchecked((int)(0x80000000 + 0x1100010)),                                                        
        MV_FG_PIXEL_TYPE_HB_BayerRG12 = unchecked((int)(0x80000000 + 0x1100011)),                                                        
        MV_FG_PIXEL_TYPE_HB_BayerGB12 = unchecked((int)(0x80000000 + 0x1100012)),  
        MV_FG_PIXEL_TYPE_HB_BayerBG12 = unchecked((int)(0x80000000 + 0x1100013)),                                                       
        MV_FG_PIXEL_TYPE_HB_BayerGR10_Packed = unchecked((int)(0x80000000 + 0x10C0026)),  
        MV_FG_PIXEL_TYPE_HB_BayerRG10_Packed = unchecked((int)(0x80000000 + 0x10C0027)),                                                
        MV_FG_PIXEL_TYPE_HB_BayerGB10_Packed = unchecked((int)(0x80000000 + 0x10C0028)),  
        MV_FG_PIXEL_TYPE_HB_BayerBG10_Packed = unchecked((int)(0x80000000 + 0x10C0029)),                                                
        MV_FG_PIXEL_TYPE_HB_BayerGR12_Packed = unchecked((int)(0x80000000 + 0x10C002A)),  
        MV_FG_PIXEL_TYPE_HB_BayerRG12_Packed = unchecked((int)(0x80000000 + 0x10C002B)),                                                 
        MV_FG_PIXEL_TYPE_HB_BayerGB12_Packed = unchecked((int)(0x80000000 + 0x10C002C)),  
        MV_FG_PIXEL_TYPE_HB_BayerBG12_Packed = unchecked((int)(0x80000000 + 0x10C002D)),      
        MV_FG_PIXEL_TYPE_HB_RGB8_Packed = unchecked((int)(0x80000000 + 0x2180014)),                                                       
        MV_FG_PIXEL_TYPE_HB_BGR8_Packed = unchecked((int)(0x80000000 + 0x2180015)),                                                       
        MV_FG_PIXEL_TYPE_HB_RGBA8_Packed = unchecked((int)(0x80000000 + 0x2200016)),                                                      
        MV_FG_PIXEL_TYPE_HB_BGRA8_Packed = unchecked((int)(0x80000000 + 0x2200017)),                                                      
        MV_FG_PIXEL_TYPE_HB_RGB16_Packed = unchecked((int)(0x80000000 + 0x2300033)),                                                      
        MV_FG_PIXEL_TYPE_HB_YUV422_Packed = unchecked((int)(0x80000000 + 0x210001F)),  
        MV_FG_PIXEL_TYPE_HB_YUV422_YUYV_Packed = unchecked((int)(0x80000000 + 0x2100032)),                                              
    };
    /// <summary>
    /// Each value is a group base plus an offset: rotations use 0x1000, flips 0x2000 and splits
    /// 0x3000. For SPLIT_BY_LINE the offset equals the number in the name, so SPLIT_BY_LINE_3 is
    /// 0x3003. No member is 0, so default(MV_FG_RECONSTRUCT_MODE) names no mode.
    /// </summary>
    public enum MV_FG_RECONSTRUCT_MODE
    {
        RECONSTRUCT_MODE_ROTATE_90 = (0x00001000 + 1),  
        RECONSTRUCT_MODE_ROTATE_180 = (0x00001000 + 2),  
        RECONSTRUCT_MODE_ROTATE_270 = (0x00001000 + 3),  
        RECONSTRUCT_MODE_FLIP_VERTICAL = (0x00002000 + 1),  
        RECONSTRUCT_MODE_FLIP_HORIZONTAL = (0x00002000 + 2),  
        RECONSTRUCT_MODE_SPLIT_BY_LINE_2 = (0x00003000 + 2),  
        RECONSTRUCT_MODE_SPLIT_BY_LINE_3 = (0x00003000 + 3), 
        RECONSTRUCT_MODE_SPLIT_BY_LINE_4 = (0x00003000 + 4), 
    };
    /// <summary>
    /// Starts at 1, so 0 is not a named unit and default(MV_FG_RESOLUTION_UNIT) matches no member.
    /// </summary>
    public enum MV_FG_RESOLUTION_UNIT
    {
        MV_FG_Resolution_Unit_None = 1, 
        MV_FG_Resolution_Unit_Inch = 2, 
        MV_FG_Resolution_Unit_CENTIMETER = 3, 
    }
    /// <summary>
    /// Embeds the input descriptor, then a destination pointer with two sizes (nBmpBufSize before
    /// nBmpBufLen), then the CFA method. The memory at pBmpBuf belongs to whoever sets it.
    /// </summary>
    public struct MV_FG_SAVE_BITMAP_INFO
    {
        public MV_FG_INPUT_IMAGE_INFO stInputImageInfo;       
        public IntPtr pBmpBuf;                                 
        public uint nBmpBufSize;                            
        public uint nBmpBufLen;                           
        public MV_FG_CFA_METHOD enCfaMethod;                  
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;    
    }
    /// <summary>
    /// Laid out like MV_FG_SAVE_BITMAP_INFO but with an extra nJpgQuality word before the CFA
    /// method. The two structs are not interchangeable in memory.
    /// </summary>
    public struct MV_FG_SAVE_JPEG_INFO
    {
        public MV_FG_INPUT_IMAGE_INFO stInputImageInfo;  
        public IntPtr pJpgBuf;                              
        public uint nJpgBufSize;                         
        public uint nJpgBufLen;                        
        public uint nJpgQuality;                      
        public MV_FG_CFA_METHOD enCfaMethod;                
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;   
        
    }
    /// <summary>
    /// Takes a file path instead of a destination buffer. strImagePath marshals as a pointer to a
    /// null-terminated ANSI string, so path characters outside the ANSI code page may not survive
    /// the conversion.
    /// </summary>
    public struct MV_FG_SAVE_PNG_TO_FILE_INFO
    {
        public MV_FG_INPUT_IMAGE_INFO stInputImageInfo;       
        [MarshalAs(UnmanagedType.LPStr)]
        public string strImagePath;                      
        public uint nPngCompression;                  
        public MV_FG_CFA_METHOD enCfaMethod;                 
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public uint[] nReserved;  
    }
}

using System;

using System.Collections.Generic;

namespace SenseShield
{
    using BYTE  = System.Byte;
    using WORD  = System.UInt16;
    using UINT  = System.UInt32;
    using DWORD = System.UInt32;
    using INT64 = System.Int64;
    using UINT8 = System.Byte;
    using UINT16 = System.UInt16;
    using UINT32 = System.UInt32;
    using UINT64 = System.UInt64;

    /// <summary>
    /// LIight LED control structure
    /// </summary>
    public struct ST_LED_CONTROL
    {
        /// <summary>
        /// LED index
        /// </summary>
        public UINT index;
        /// <summary>
        /// 0 off,1 on,2 flash
        /// </summary>
        public UINT state;
        /// <summary>
        /// flash interval in state
        /// </summary>
        public UINT interval;
    };
    
    /// <summary>
    /// These numbers go straight to the native API and must match it; JSON is 2, not 0.
    /// LICENSE_INFO (3) is the info type that soft licence reading requests. PUB data is text,
    /// which is why the public data is decoded as UTF-8.
    /// </summary>
    public enum INFO_FORMAT_TYPE : uint
    {
        /// <summary>
        /// JSON
        /// </summary>
        JSON            = 2,
        /// <summary>
        /// Structure
        /// </summary>
        STRUCT          = 3,
        /// <summary>
        /// Key value(Lua table with string key and value)
        /// </summary>
        STRING_KV       = 4,
        /// <summary>
        /// 加密数据
        /// </summary>
        CIPHER          = 5
    }
        
    /// <summary>
    /// Slm Info type enum
    /// </summary>
    public enum INFO_TYPE
    {
        /// <summary>
        /// locked device info
        /// </summary>
        LOCK_INFO       = 1,
        /// <summary>
        /// session Info
        /// </summary>
        SESSION_INFO    = 2,
        /// <summary>
        /// License user Info
        /// </summary>
        LICENSE_INFO    = 3,
        /// <summary>
        /// file List info
        /// </summary>
        FILE_LIST       = 4
    };
    
    /// <summary>
    /// Slm License user data type
    /// </summary>
    public enum LIC_USER_DATA_TYPE : uint
    {
        /// <summary>
        /// Read only, because flash erase and write
        /// </summary>
        ROM             = 0,
        /// <summary>
        /// raw data, binary
        /// </summary>
        RAW             = 1,
        /// <summary>
        /// public data, text/string
        /// </summary>
        PUB             = 2
    }

}

/*
 * Holds static helpers for Advantech DAQ access: a check for the DAQNavi driver whose result is
 * cached, and a one-to-one mapping in both directions between the library's AccessMode and this
 * project's AccessModeEnum.
 */
using DALMELIO.Models.Base.Specific.Device;
using System;
using Automation.BDaq;

namespace DALMELIO.Advantech.IOCard
{
    class Helper
    {
        /// <summary>
        /// Null until HasDriver is first read; after that it holds the cached result of the install
        /// check.
        /// </summary>
        private static bool? _hasDriver;
        /// <summary>
        /// 获取 是否拥有驱动
        /// </summary>
        public static bool HasDriver
        {
            get
            {
                if (!_hasDriver.HasValue)
                {
                    // The install check runs only on the first read, and every later read returns
                    // the stored answer.
                    _hasDriver = DriverCheck.HasInstallProgram("DAQNavi");
                }

                return _hasDriver.Value;
            }
        }

        /// <summary>
        /// 转换模式
        /// </summary>
        /// <param name="accessMode"></param>
        /// <returns></returns>
        public static AccessModeEnum Convert(AccessMode accessMode)
        {
            // Maps each of the four library modes to the AccessModeEnum member of the same name;
            // any other value throws ArgumentOutOfRangeException.
            switch (accessMode)
            {
                case AccessMode.ModeRead:
                    return AccessModeEnum.ModeRead;
                case AccessMode.ModeWrite:
                    return AccessModeEnum.ModeWrite;
                case AccessMode.ModeWriteWithReset:
                    return AccessModeEnum.ModeWriteWithReset;
                case AccessMode.ModeWriteShared:
                    return AccessModeEnum.ModeWriteShared;
                default:
                    throw new ArgumentOutOfRangeException(nameof(accessMode));
            }
        }

        /// <summary>
        /// 转换模式
        /// </summary>
        /// <param name="accessMode"></param>
        /// <returns></returns>
        public static AccessMode Convert(AccessModeEnum accessMode)
        {
            // The reverse mapping; a value cast into AccessModeEnum that is not one of its four
            // members throws.
            switch (accessMode)
            {
                case AccessModeEnum.ModeRead:
                    return AccessMode.ModeRead;
                case AccessModeEnum.ModeWrite:
                    return AccessMode.ModeWrite;
                case AccessModeEnum.ModeWriteWithReset:
                    return AccessMode.ModeWriteWithReset;
                case AccessModeEnum.ModeWriteShared:
                    return AccessMode.ModeWriteShared;
                default:
                    throw new ArgumentOutOfRangeException(nameof(accessMode));
            }
        }
    }
}

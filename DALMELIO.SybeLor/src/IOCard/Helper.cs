/*
 * Converts between AccessModeEnum values and their integer codes 0 to 3 in both directions,
 * throwing ArgumentOutOfRangeException for anything outside that set, and exposes a fixed
 * HasDriver flag.
 */
using System;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.SybeLor.IOCard
{
    class Helper
    {
        /// <summary>
        /// Constant true; nothing in this class checks for a driver.
        /// </summary>
        public static bool HasDriver => true;

        public static AccessModeEnum Convert(int accessMode)
        {
            switch (accessMode)
            {
                case 0:
                    return AccessModeEnum.ModeRead;
                case 1:
                    return AccessModeEnum.ModeWrite;
                case 2:
                    return AccessModeEnum.ModeWriteWithReset;
                case 3:
                    return AccessModeEnum.ModeWriteShared;

                // Any other code, such as 4 or -1, throws instead of becoming an undefined enum
                // value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(accessMode));
            }
        }

        public static int Convert(AccessModeEnum accessMode)
        {
            switch (accessMode)
            {
                case AccessModeEnum.ModeRead:
                    return 0;
                case AccessModeEnum.ModeWrite:
                    return 1;
                case AccessModeEnum.ModeWriteWithReset:
                    return 2;
                case AccessModeEnum.ModeWriteShared:
                    return 3;

                // Only reached by an undefined value cast into the enum, such as
                // (AccessModeEnum)7.
                default:
                    throw new ArgumentOutOfRangeException(nameof(accessMode));
            }
        }
    }
}

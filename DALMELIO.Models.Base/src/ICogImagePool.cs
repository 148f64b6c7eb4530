/*
 * Creates IICogImage instances of a requested width, height and pixel format by passing each Rent
 * call to the registered ICogService. The static constructor reads the same maximum stack size and
 * enable flag settings as BitmapPool, once, before first use, and keeps the defaults if reading
 * fails. The dictionary, locks and counters are process-wide static state.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base
{
    public static class ICogImagePool
    {
        private static readonly Dictionary<(int width, int height, PixelFormat), List<IICogImage>> _pools = new Dictionary<(int width, int height, PixelFormat), List<IICogImage>>();
        private static readonly object _lock = new object();
        private static long _totalCount = 0;
        private static readonly int _maxStackSize;
        private static ulong _count = 0;
        private static object _countLock = new object();
        private static bool _enabled = false;
        static ICogImagePool()
        {
            try
            {
                // A non-numeric setting makes int.Parse throw. The empty catch then leaves the
                // size at 0 and skips reading the flag, which stays false.
                _maxStackSize = int.Parse(ResourceManager.AppSettings("ImageMemoryPool", "MaxStackSize", "100"));
                _enabled = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "0") == "1";
            }
            catch
            {
            }
        }

        public static IICogImage Rent(int width, int height, PixelFormat pixelFormat)
        {
                return ServiceManager.Instance.GetService<ICogService>().CreateICogImage(width, height, pixelFormat);

        }

        public static void Return(IICogImage image)
        {
        }

    }
}

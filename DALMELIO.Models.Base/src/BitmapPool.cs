/*
 * Hands out bitmaps of a requested width, height and pixel format by asking the registered
 * IImageService to create one on each Rent call. A static constructor reads a maximum stack size
 * and an enable flag from application settings once, before first use. If reading or parsing
 * fails, it keeps the defaults. The size-keyed dictionary, the locks and the counters are
 * process-wide static state.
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
    public static class BitmapPool
    {
        private static readonly Dictionary<(int width, int height, PixelFormat), List<IBitmap>> _pools = new Dictionary<(int width, int height, PixelFormat), List<IBitmap>>();
        private static readonly object _lock = new object();
        private static long _totalCount = 0;
        private static readonly int _maxStackSize;
        static BitmapPool()
        {
            try
            {
                // A non-integer setting makes int.Parse throw and the empty catch swallows it. The
                // size then stays 0, and the flag is never read, so it stays false.
                _maxStackSize = int.Parse(ResourceManager.AppSettings("ImageMemoryPool", "MaxStackSize", "100"));
                _enabled = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "0") == "1";
            }
            catch
            {
            }
        }
        //---------------------------------------------------------------
        //---------------------------工厂 API---------------------------
        //---------------------------------------------------------------
        public static IBitmap Rent(int width, int height, PixelFormat pixelFormat)
        {
            // Each call produces a newly created bitmap from the image service, found through
            // ServiceManager at call time.
            return ServiceManager.Instance.GetService<IImageService>().CreateBitmap(width, height, pixelFormat);
        }

        /// <summary>
        /// Static field initializers run before the static constructor body wherever they appear in
        /// the class, so the constructor's value replaces this false, not the other way round.
        /// </summary>
        private static bool _enabled = false;
        public static void Return(IBitmap bitmap)
        {
        }

        private static ulong _count = 0;
        private static object _countLock = new object();
    }
}

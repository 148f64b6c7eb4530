using System.IO;
using System.Threading;

namespace DALMELIO.Core
{
    /// <summary>
    /// Marks a file as in use through a named system mutex made from its full path, so that a
    /// second holder (another process, or another thread) is refused while the first keeps it.
    /// </summary>
    public class FileMutexLocker
    {
        private readonly string _mutexName;
        private Mutex _mutex;

        public FileMutexLocker(string filePath)
        {
            // A mutex name may not hold '\', so the path's separators and drive colon become '_'.
            _mutexName = "DALMELIO.FileLock." + Path.GetFullPath(filePath).ToLowerInvariant()
                .Replace('\\', '_').Replace('/', '_').Replace(':', '_');
        }

        /// <summary>
        /// True when the lock is taken (or already held by this locker); otherwise false, and info
        /// holds the translation key of the reason.
        /// </summary>
        public bool TryLockFile(out string info)
        {
            info = string.Empty;
            if (_mutex != null)
            {
                return true;
            }

            var mutex = new Mutex(false, _mutexName);
            bool taken;
            try
            {
                taken = mutex.WaitOne(0);
            }
            catch (AbandonedMutexException)
            {
                // The last holder ended without unlocking: the file is free again.
                taken = true;
            }

            if (!taken)
            {
                mutex.Dispose();
                info = "ZalnovioService.FileLocked";
                return false;
            }

            _mutex = mutex;
            return true;
        }

        public void UnlockFile()
        {
            if (_mutex == null)
            {
                return;
            }

            _mutex.ReleaseMutex();
            _mutex.Dispose();
            _mutex = null;
        }
    }
}

/*
 * Tracks which images are in use by keeping a reference count for each hash code. Add and Remove
 * change the count under one lock and drop an entry when it reaches zero, and CheckIsImageInUse
 * reports whether any count remains. GetImageHashCode chooses the hash to track: the wrapped
 * Control object for IBitmap and IICogImage wrappers, or the object itself for IVPImage and for
 * types the image services recognise. IsImage applies the same tests without producing a hash.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Models.Base
{
    public class ImageInUseService : IImageInUseService
    {
        /// <summary>
        /// Maps each hash code to the number of Add calls not yet matched by Remove. Every stored
        /// count is at least 1.
        /// </summary>
        private Dictionary<int, int> _hashCodesCount = new Dictionary<int, int>();
        private object _lock = new object();
        public void Add(int hashcode)
        {
            lock (_lock)
            {
                if (_hashCodesCount.ContainsKey(hashcode))
                {
                    _hashCodesCount[hashcode]++;
                }
                else
                {
                    _hashCodesCount[hashcode] = 1;
                }
                // Logging runs inside the lock, so the dump shows the table right after this
                // change.
                WriteLog();
            }
        }

        public void Remove(int hashcode)
        {
            lock (_lock)
            {
                // Removing a hash that is not tracked does nothing and logs nothing, so extra
                // Remove calls cannot push a count below zero.
                if (_hashCodesCount.ContainsKey(hashcode))
                {
                    _hashCodesCount[hashcode]--;
                    if (_hashCodesCount[hashcode] == 0)
                    {
                        _hashCodesCount.Remove(hashcode);
                    }
                    WriteLog();
                }
            }
        }

        public void Clear()
        {
            // Clear drops every count and writes no log entry.
            lock (_lock)
            {
                _hashCodesCount.Clear();
            }
        }

        public bool CheckIsImageInUse(int hashcode)
        {
            lock (_lock)
            {
                return _hashCodesCount.ContainsKey(hashcode);
            }
        }

        private void WriteLog()
        {
            // The full table is formatted only when verbose logging is on, because this runs on
            // every Add and every Remove.
            if (DALMELIO.Core.Log.InstanceLogBase.IsVerboseEnable)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("ImageInUseService:");
                foreach (var item in _hashCodesCount)
                {
                    sb.AppendLine($"HashCode:{item.Key}, Count:{item.Value}");
                }

                Specific.Log.RunningLog.WriteVerbose(VPModule.Main, nameof(IImageInUseService), sb.ToString());
            }

        }

        public bool GetImageHashCode(object data, out int hashCode)
        {
            hashCode = 0;
            if (data == null)
            {
                return false;
            }

            // If either service lookup returns null, the matching type test below is skipped.
            var icogService = ServiceManager.Instance.GetService<ICogService>();
            var imageService = ServiceManager.Instance.GetService<IImageService>();

            // Wrappers are tracked by their Control's hash, so two wrappers around the same
            // Control share one count. A wrapper whose Control is null falls through to the later
            // type checks.
            if (data is IBitmap bmp && bmp.Control != null)
            {
                hashCode = bmp.Control.GetHashCode();

            }
            else if (data is IICogImage iimage && iimage.Control != null)
            {
                hashCode = iimage.Control.GetHashCode();

            }
            else if (data is IVPImage ||
                   (icogService != null && icogService.IsICogImage(data.GetType())) ||
                   (imageService != null && imageService.IsBitmap(data.GetType())))
            {
                hashCode = data.GetHashCode();
            }
            else
            {
                // Data that is not recognised as an image returns false with hashCode left at 0.
                return false;
            }
            return true;
        }

        public bool IsImage(object data)
        {
            var icogService = ServiceManager.Instance.GetService<ICogService>();
            var imageService = ServiceManager.Instance.GetService<IImageService>();

            if ((data is IBitmap bmp && bmp.Control != null) ||
                (data is IICogImage iimage && iimage.Control != null) ||
                data is IVPImage ||
                 (icogService != null && icogService.IsICogImage(data.GetType())) ||
                   (imageService != null && imageService.IsBitmap(data.GetType()))
                   )
            {
                return true;
            }
            return false;
        }
    }
}

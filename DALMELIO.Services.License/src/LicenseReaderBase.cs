using System;
using DALMELIO.Service.License.Identify;

namespace DALMELIO.Services.License
{
    /// <summary>
    /// What every licence reader (Virbox, Wibu) offers the licence service: find the best licence
    /// present, and check later that the one found is still there.
    /// </summary>
    internal abstract class LicenseReaderBase : IDisposable
    {
        public abstract string ReaderType { get; }

        /// <summary>
        /// Returns null when no usable licence is present; errMsg then says why.
        /// </summary>
        public abstract LicenseInfo FindLicense(out string errMsg);

        public abstract bool IsLicenseExist(LicenseInfo license, out string errMsg);

        public virtual void Dispose()
        {
        }
    }
}

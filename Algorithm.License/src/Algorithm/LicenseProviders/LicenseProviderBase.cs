/*
 * Base for license sources: each subclass acquires a license session and validates an existing
 * one, reporting failure text through strErrorInfo; GetDisplayName returns a fixed key.
 */
using App.Configuration;

namespace Algorithm.LicenseProviders
{
    internal abstract class LicenseProviderBase
    {
        private readonly string belongKey = "jaldavan";
        public virtual string GetDisplayName()
        {
            return this.belongKey;
        }

        public abstract CacheSettings TryGetLicense(out string strErrorInfo);

        public abstract bool TryValidate(CacheSettings session, out string strErrorInfo);
    }
}

// Stand-in for the dongle licence provider (LicenseService2), which is not in the repo. It reads no
// dongle and always refuses: TryGetLicense finds no licence and TryValidate fails.
using App.Configuration;
using Algorithm.LicenseProviders;

namespace LicenseClient
{
    internal sealed class LicenseService2 : LicenseProviderBase
    {
        private const string NoLicense = "No dongle licence provider in this build: no licence found.";

        private static readonly LicenseService2 _instance = new LicenseService2();

        public static LicenseService2 GetInstance()
        {
            return _instance;
        }

        public override CacheSettings TryGetLicense(out string strErrorInfo)
        {
            strErrorInfo = NoLicense;
            return null;
        }

        public override bool TryValidate(CacheSettings session, out string strErrorInfo)
        {
            strErrorInfo = NoLicense;
            return false;
        }
    }
}

using System;
using System.IO;
using CodeMeter;
using DALMELIO.Core.License;
using Xunit;

namespace DALMELIO.Service.License.Identify.Tests
{
    public class LicenseIdentifyTests
    {
        [Fact]
        public void NoLicenceIsFound()
        {
            LicenseIdentify identify = LicenseIdentify.AutoIni(Path.GetTempPath());

            Assert.Equal(LicenseEnum.None, identify.LicenseType);
            Assert.Null(identify.AvailableLicenseDirectory);
        }

        // A container's licence counts while it has seats or is a dongle without expiry; once
        // expired it has neither.
        [Fact]
        public void ExpiredLicenceHasNoSeatsAndIsNoForeverDongle()
        {
            CmContainer dongle = new CmContainer(3, 1001, null, new Version(3, 0), "", null);
            CmLicense license = new CmLicense(dongle, 6001684, 1, 0, 1, CmLicenseTransferType.StandardLicense, 0, "", 0, 0, new string[0]);
            license.SetUsageStatus(5, 5, new string[0], 0);

            Assert.True(license.IsForeverDongle);
            Assert.Equal(5u, license.TotalLicenses);

            license.SetExpirationTime(new CmTimeExtended(DateTime.Now.AddDays(-1)));

            Assert.True(license.IsExpired());
            Assert.False(license.IsForeverDongle);
            Assert.Equal(0u, license.TotalLicenses);
        }
    }
}

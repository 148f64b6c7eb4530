using Xunit;

namespace SenseLicenseHelper.Tests
{
    public class LicenseManagerTests
    {
        [Fact]
        public void NoLicenceGivesNoFeature()
        {
            LicenseManager manager = LicenseManager.Instance;
            try
            {
                Assert.Equal(LicenseType.NoLicense, manager.CurrentLicenseType);
                Assert.NotEqual(1, manager.GetFeatureData(2560));
            }
            finally
            {
                manager.Dispose();
            }
        }
    }
}

using Algorithm.License;
using Xunit;

namespace Algorithm.License.Tests
{
    public class LicenseServiceTests
    {
        // The Classify tools (ELLEVEL.ClassifyGPUTool, ELLEVEL.ClassifyCPUTool) run only when GetFeatureData(2560) answers 1.
        private const int ClassifyFeature = 2560;

        [Fact]
        public void ToolFeatureIsRefusedWithoutLicence()
        {
            LicenseService service = LicenseService.Instance;

            Assert.NotEqual(1, service.GetFeatureData(ClassifyFeature));
            Assert.False(service.LicenseEffective);
        }

        [Fact]
        public void WithoutLicenceOnlyFunctionsNeedingNoLicenceAreAvailable()
        {
            LicenseService service = LicenseService.Instance;

            Assert.True(service.CheckLicenseAvailable(-1));
            Assert.False(service.CheckLicenseAvailable(ClassifyFeature));
        }
    }
}

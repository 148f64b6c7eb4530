using System.Globalization;
using System.Threading;
using DALMELIO.Presentation.ViewModels.Recipe;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;
using Xunit;

namespace DALMELIO.Presentation.ViewModels.Tests
{
    /// <summary>
    /// The recipe's pin compensation, kept on the pin as a "K,B" text.
    /// </summary>
    public class RecipePinTests
    {
        [Fact]
        public void PinCompensation_AFractionUnderACommaCultureKeepsKAndB()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var vm = new SinglePinDataViewModel(new SinglePinData((DALMELIO.Models.Base.Specific.Procedure.IPinData)null));

                vm.CompensationK = 1.5;
                vm.CompensationB = 0.25;

                Assert.Equal(1.5, vm.CompensationK);
                Assert.Equal(0.25, vm.CompensationB);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}

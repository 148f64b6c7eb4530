using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// The values that signals hand to their flows, read back by id.
    /// </summary>
    public class SignalOutputTests
    {
        [Fact]
        public void GetData_OfAnIdNeverAdded_ReturnsTheFallback()
        {
            var outputs = new SignalOutputItemsService();
            outputs.Add("Signal1", 3);

            Assert.Equal(3, outputs.GetData("Signal1", 0));
            Assert.Equal(7, outputs.GetData("Signal2", 7));
        }
    }
}

using System.Linq;
using DALMELIO.Models.Base.Specific.Device;
using Xunit;

namespace DALMELIO.Models.Base.Tests
{
    public class PlcStructLayoutTests
    {
        [Fact]
        public void ItemsThatExactlyFillTheBlockAreAllPlaced()
        {
            var block = new PlcStructDataInfo(PlcDataReadWriteModeEnum.ReadWrite) { DataType = PLCDataTypeEnum.Int16, Length = 3 };
            var items = Enumerable.Range(1, 3)
                .Select(i => new PlcStructItemInfo { Name = "Addr_" + i, DataType = PLCDataTypeEnum.Int16, Length = 1, Index = -1 })
                .ToList();
            PlcStructCompileCompletedEventArgs result = null;
            block.CompileCompleted += (s, e) => result = e;

            block.AddRange(items);
            block.Compile();

            Assert.False(result.HasError, result.ErrorMessage);
            Assert.Equal(new[] { 0, 1, 2 }, items.Select(x => x.Index));
        }
    }
}

using System.Globalization;
using System.Threading;
using DALMELIO.Models.Base.ParamMetas;
using Xunit;

namespace DALMELIO.Models.Base.Tests
{
    public class ParamMetaCultureTests
    {
        [Fact]
        public void DecimalDefinitionsReadTheSameUnderACommaCulture()
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var range = (RangeMeta)ParamMetaSection.CreateMeta("[0.5:2.5]");
                var array = (ArrayMeta)ParamMetaSection.CreateMeta("[0.5 1.5]");

                Assert.Equal(0.5f, range.Min);
                Assert.Equal(2.5f, range.Max);
                Assert.Equal(new[] { 0.5f, 1.5f }, array.Values);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}

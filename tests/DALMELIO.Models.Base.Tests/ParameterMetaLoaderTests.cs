using DALMELIO.Models.Base.ParamMetas;
using Xunit;

namespace DALMELIO.Models.Base.Tests
{
    public class ParameterMetaLoaderTests
    {
        [Fact]
        public void SectionHeaderWithATrailingCommentKeepsItsName()
        {
            var sections = new ParameterMetaLoader().LoadDefaultValuesText("[General] # main settings\nZoom = 2.5\n");

            var section = Assert.Single(sections);
            Assert.Equal("General", section.Name);
        }
    }
}

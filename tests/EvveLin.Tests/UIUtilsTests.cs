using Xunit;

namespace EvveLin.Tests
{
    public class UIUtilsTests
    {
        public class Recipe
        {
            public const int Format = 2;
            public int Count;
            public string[] Names;
        }

        [Fact]
        public void SavedObjectLoadsBackItsFieldsAfterAConstantAndItsStringArray()
        {
            var saved = new Recipe { Count = 7, Names = new[] { "left", "right" } };

            var doc = UIUtils.GetXmlDocumentFromObject(saved, 1f);
            var loaded = (Recipe)UIUtils.GetObjectFromXmlDocument(doc, 1f);

            Assert.Equal(7, loaded.Count);
            Assert.Equal(new[] { "left", "right" }, loaded.Names);
        }
    }
}

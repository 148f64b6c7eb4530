using System.Collections.Generic;
using LanlaZa.Framework;
using LanlaZa.Preprocess;
using Xunit;

namespace LanlaZa.Tests
{
    public class SettingBindingTests
    {
        [Fact]
        public void CircleRegionRaisesItsRelativeCenterWhenAReferenceIsTurnedOn()
        {
            var region = CircleRegion.CreateInstance(false);
            region.CenterXRelative = 150;
            var reference = PointData.CreateInstance(false);
            reference.XPixel = 40;
            region.XCordReference = reference;
            var names = new List<string>();
            region.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            region.UseXCordReference = true;

            Assert.Equal(110, region.CenterXRelative);
            Assert.Contains("CenterXRelative", names);
        }

        [Fact]
        public void CrossSectionRectangleRaisesItsOrientationWhenItChanges()
        {
            var section = new CrossSectionRectangle();
            var names = new List<string>();
            section.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            section.IsHorizontal = !section.IsHorizontal;

            Assert.Contains("IsHorizontal", names);
        }
    }
}

using System.Collections.Generic;
using LanlaZa.Framework;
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
    }
}

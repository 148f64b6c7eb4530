using System.Linq;
using DALMELIO.Algorithm.Models.Color;
using Xunit;

namespace DALMELIO.Algorithm.Tests
{
    /// <summary>
    /// The colour match atom's setting as saved and loaded.
    /// </summary>
    public class ColorMatchTests
    {
        private static AtomColorMatch NewAtom()
        {
            return (AtomColorMatch)Engine.Instance.Atoms.Create(Engine.Tool("Algorithm2D_VPColor.ColorMatch"));
        }

        [Fact]
        public void SettingLoadedFromAFileWithoutWeights_WeighsEveryChannelOne()
        {
            var saved = NewAtom().Serialize();
            // As written by a version that kept no channel weights.
            var weighted = saved.DescendantsAndSelf().Single(e => e.Attribute("H") != null && e.Attribute("B") != null);
            foreach (var name in new[] { "H", "S", "I", "R", "G", "B" })
                weighted.Attribute(name).Remove();

            var loaded = NewAtom();
            loaded.Deserialize(saved);
            var setting = (AtomColorMatchSetting)loaded.Setting;
            Assert.Equal(new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 }, new[] { setting.H, setting.S, setting.I, setting.R, setting.G, setting.B });
        }
    }
}

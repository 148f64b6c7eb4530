using System;
using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using Xunit;

namespace DALMELIO.CognexExt.Tests
{
    /// <summary>
    /// The plugin's Initialize against the stand-in vision library, which holds no licence: the
    /// licence check stays in force, so nothing is registered.
    /// </summary>
    public class PluginTests
    {
        [Fact]
        public void Initialize_WithoutALicence_RegistersNoAtomsStepsOrResources()
        {
            var engine = Engine.Instance;

            Assert.False(engine.Plugin.IsInitialized);
            Assert.Equal(1, engine.Plugin.GetVersion());
            Assert.DoesNotContain(engine.Atoms.GetAllRegisteredItems(), key => key.StartsWith("Cognex.") || key.StartsWith("Glue.") || key.StartsWith("Guide."));
            Assert.Null(InnerAtomRegister.CreateInnerAtom("DistancePointPoint"));
            Assert.Empty(engine.Resources);
        }

        [Fact]
        public void TheStandInLibrary_ListsNoLicensedFeatures_AndRefusesToStart()
        {
            // The plugin asks CogLicense, or CogMisc on older libraries, for the licensed features.
            var library = typeof(ICogImage).Assembly;
            Assert.Null(library.GetType("Cognex.VisionPro.CogLicense"));
            Assert.Null(library.GetType("Cognex.VisionPro.CogMisc")?.GetMethod("GetLicensedFeatures"));
            Assert.Throws<CogException>(() => Cognex.Vision.Startup.Initialize(Cognex.Vision.Startup.ProductKey.VProX, null, true));
        }
    }
}

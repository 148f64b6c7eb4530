using System.IO;
using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.ToolBlock;
using DALMELIO.CognexExt.Models.Atoms.Connector.DLSetPin;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;
using Moq;
using Xunit;

namespace DALMELIO.CognexExt.Tests
{
    /// <summary>
    /// The pin-search atom's calibration on the vision library, its calibration tool made as the
    /// plugin registers it (the stand-in's missing licence keeps the plugin from doing so), given a
    /// calibration file by name.
    /// </summary>
    public class CalibrationExecutorTests
    {
        [Fact]
        public void LoadCalibrationFile_SelectsTheNamedFile_AndReportsWhetherItLoaded()
        {
            _ = Engine.Instance;
            if (!InnerAtomRegister.ContainsCreator("CalibForRunMode"))
                InnerAtomRegister.RegisterCreators("CalibForRunMode", () => new InnerAtom_CalibForRunMode());
            if (Engine.Instance.Service<ICogService>() == null)
                DALMELIO.Core.ServiceManager.Instance.RegisterService(typeof(ICogService), new Mock<ICogService>().Object);
            var atom = new AtomDLSetPin();
            atom.InitAtom(null, 1);

            // The tool reads the file from the calibration folder under the solution folder.
            string name = System.Guid.NewGuid().ToString("N") + ".evrinex";
            string folder = Path.Combine(Engine.Instance.Service<IZalnovioService>().ZalnovioFolder, @"Config\FlowAndTool\Calibration");
            Directory.CreateDirectory(folder);
            CogSerializer.SaveObjectToFile(new CogToolBlock(), folder + @"\" + name);

            using (var executor = new CalibrationExecutor(atom))
            {
                Assert.False(executor.LoadCalibrationFile("Missing.evrinex"));
                Assert.True(executor.LoadCalibrationFile(name));
                var selected = executor.Serialize().Descendants("CalibrationItem").Where(i => (bool)i.Attribute("IsSelected"));
                Assert.Equal(new[] { name }, selected.Select(i => (string)i.Attribute("CalibFileName")));
            }
        }
    }
}

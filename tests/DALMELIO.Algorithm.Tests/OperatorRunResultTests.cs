using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Decoder;
using Xunit;

namespace DALMELIO.Algorithm.Tests
{
    /// <summary>
    /// The judgement of an atom's declared outputs against its configs.
    /// </summary>
    public class OperatorRunResultTests
    {
        [Fact]
        public void AConfigLoadedUnderAnOutputsFormerName_IsSyncedToTheDeclaredOutput()
        {
            var atom = (AtomDecoder)Engine.Instance.Atoms.Create(Engine.Tool("Algorithm2D_VPIdentify.QRDecoder"));
            // As read from a file written when the angle output had another name.
            var setting = (AtomAlgoSettingSpecBase)atom.Setting;
            setting.OperatorRunResuItConfigs.Single(c => c.Name == AtomDecoder.CONST_OUTPUT_RESULT_AngleOfFirstCode).Name = "FirstCodeAngle";
            atom.ChangeOutputValueByName(AtomDecoder.CONST_OUTPUT_RESULT_Count, 1);
            atom.ChangeOutputValueByName(AtomDecoder.CONST_OUTPUT_RESULT_FirstCodeX, 1.0);
            atom.ChangeOutputValueByName(AtomDecoder.CONST_OUTPUT_RESULT_FirstCodeY, 1.0);
            atom.ChangeOutputValueByName(AtomDecoder.CONST_OUTPUT_RESULT_AngleOfFirstCode, 1.0);

            Assert.True(atom.CalculateOperatorRunResult());
            Assert.DoesNotContain(setting.OperatorRunResuItConfigs, c => c.Name == "FirstCodeAngle");
        }
    }
}

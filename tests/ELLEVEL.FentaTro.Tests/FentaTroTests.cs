using System;
using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.ToolBlock;
using Xunit;

namespace ELLEVEL.Tests
{
    public class FentaTroTests
    {
        static FentaTro Block()
        {
            var block = new FentaTro();
            block.Inputs.Add(new CogToolBlockTerminal("Image", typeof(CogImage8Grey)));
            block.Outputs.Add(new CogToolBlockTerminal("Result", typeof(CogImage8Grey)));
            block.Tools.Add(new CogImageConvertTool { Name = "Convert" });
            return block;
        }

        // The host runs the block (and copies it as a FentaTro): a tool without its image fails the block.
        [Fact]
        public void RunEndsInTheWorstResultOfItsTools()
        {
            var block = Assert.IsType<FentaTro>(((ICloneable)Block()).Clone());

            using (new FentaTroEditV2 { Subject = block })
                block.Run();

            Assert.Equal(CogToolResultConstants.Error, block.RunStatus.Result);
            Assert.StartsWith("Convert: ", block.RunStatus.Message);
        }

        // The editor's script menu: the basic script is the MyToolBlock class referring to each
        // assembly once; the events form joins the events class; other kinds leave the script alone.
        [Fact]
        public void CreateNewScriptBuildsTheRequestedKind()
        {
            var block = Block();

            block.CreateNewScript(CogScriptLanguageConstants.CSharp);

            Assert.Contains("public class MyToolBlock : CogToolBlock", block.Script.Source);
            Assert.False(block.Script.WithEvents);
            var names = block.Script.References.Cast<CogReferencedAssembly>().Select(r => r.ExpandedFullName.ToLowerInvariant()).ToList();
            Assert.Equal(names.Count, names.Distinct().Count());
            Assert.Contains(typeof(CogImage8Grey).Assembly.Location.ToLowerInvariant(), names);

            block.CreateNewScript(CogScriptLanguageConstants.CSharp, CogToolBlockScriptTypeConstants.BasicWithEvents);
            Assert.True(block.Script.WithEvents);
            Assert.Contains("public class CogToolBlockEvents", block.Script.Source);

            var kept = block.Script;
            block.CreateNewScript(CogScriptLanguageConstants.VB, CogToolBlockScriptTypeConstants.Simulation);
            Assert.Same(kept, block.Script);
        }
    }
}

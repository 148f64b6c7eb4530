using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.ToolBlock;
using Xunit;

namespace ELLEVEL.Tests
{
    public class GarmeRenTests
    {
        static GarmeRen Block()
        {
            var block = new GarmeRen();
            block.Inputs.Add(new CogToolBlockTerminal("Image", typeof(CogImage8Grey)));
            block.Inputs.Add(new CogToolBlockTerminal("Mask", typeof(CogImage8Grey)));
            block.Tools.Add(new CogImageConvertTool { Name = "Convert" });
            return block;
        }

        // The host runs the block: its tools run in order, and a tool without its image fails the block.
        [Fact]
        public void RunEndsInTheWorstResultOfItsTools()
        {
            var block = Block();

            using (new GarmeRenEditV2 { Subject = block })
                block.Run();

            Assert.Equal(CogToolResultConstants.Error, block.RunStatus.Result);
            Assert.StartsWith("Convert: ", block.RunStatus.Message);
        }

        // The editor's script menu: the plain script derives from the library block and refers to
        // each assembly once; the designer form joins two classes; other kinds leave the script alone.
        [Fact]
        public void CreateNewScriptBuildsTheRequestedKind()
        {
            var block = Block();
            block.Tools.Add(new GarmeRen { Name = "Inner1" });
            block.Tools.Add(new GarmeRen { Name = "Inner2" });

            block.CreateNewScript(CogScriptLanguageConstants.CSharp);

            Assert.Contains("public class CogToolBlock : Cognex.VisionPro.ToolBlock.CogToolBlock", block.Script.Source);
            Assert.False(block.Script.WithEvents);
            var names = block.Script.References.Cast<CogReferencedAssembly>().Select(r => r.ExpandedFullName.ToLowerInvariant()).ToList();
            Assert.Equal(names.Count, names.Distinct().Count());
            Assert.Single(names, typeof(GarmeRen).Assembly.Location.ToLowerInvariant());

            block.CreateNewScript(CogScriptLanguageConstants.VB, CogToolBlockScriptTypeConstants.DesignerScriptOnly);
            Assert.True(block.Script.WithEvents);
            Assert.Contains("Public Class CogToolBlockEditor", block.Script.Source);

            var kept = block.Script;
            block.CreateNewScript(CogScriptLanguageConstants.CSharp, CogToolBlockScriptTypeConstants.Advanced);
            Assert.Same(kept, block.Script);
        }

        // The editor's save and open buttons: a saved block is read back as a GarmeRen with its
        // terminals and tools; a file that is not a saved block reads as null.
        [Fact]
        public void SavedBlockOpensAgain()
        {
            string path = Path.GetTempFileName();
            try
            {
                var block = new GarmeRen();
                block.Inputs.Add(new CogToolBlockTerminal("Image", typeof(CogImage8Grey)));
                block.Tools.Add(new GarmeRen { Name = "Inner" });
                CogSerializerHelper.SaveObjectToFile(block, path);
                Assert.Equal("EVRINEXFile", XDocument.Load(path).Root.Name.LocalName);

                var loaded = Assert.IsType<GarmeRen>(CogSerializerHelper.LoadObjectFromFile(path));
                Assert.Equal(typeof(CogImage8Grey), loaded.Inputs["Image"].ValueType);
                Assert.Equal("Inner", Assert.IsType<GarmeRen>(loaded.Tools.Single()).Name);

                File.WriteAllText(path, "not a block");
                Assert.Null(CogSerializerHelper.LoadObjectFromFile(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

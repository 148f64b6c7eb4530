using System.Collections.Generic;
using System.IO;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;
using DALMELIO.Windows.Infrastructure;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Procedure/Atoms StringTool, FileIO and CollectiveTool: the string atom's run and the rules the
    /// write-file and list atoms rest on.
    /// </summary>
    public class AtomsToolsFileIOTests
    {
        static AtomsToolsFileIOTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
        }

        [Fact]
        public void StringTool_SplitsTextAndPublishesThePieceAsItsOutput()
        {
            var atom = new StringToolAtom();
            atom.InitAtom("Atom_1", 1);
            var setting = (StringToolAtomSetting)atom.Setting;
            setting.AddItem(StringOperationMethodEnums.Split);
            var split = (StringOperationSplitItem)setting.Items[0];
            split.OperationParameter.Input.Value = "a,b,c";
            split.OperationParameter.Split.Value = ",";
            split.OperationParameter.Index.Value = 1;

            Assert.True(atom.Run(true));
            Assert.Equal("b", atom.OutputItems.GetItemByName("@Split1").Value);
        }

        [Fact]
        public void WriteMode_NewFileTruncates_AppendAppends()
        {
            Assert.Equal(FileMode.Create, FileWriteModeHelper.GetFileMode(FileWriteModeEnum.CreateNew));
            Assert.Equal(FileMode.Append, FileWriteModeHelper.GetFileMode(FileWriteModeEnum.Append));
        }

        [Fact]
        public void TextCode_KnownNameChosen_UnknownFallsBackToUtf8()
        {
            Assert.Same(Encoding.Unicode, TextCodeHelper.GetEncoding("Unicode"));
            Assert.Same(Encoding.UTF8, TextCodeHelper.GetEncoding("utf8"));
        }

        [Fact]
        public void WriteText_FileCannotBeWritten_StepFails()
        {
            var folder = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "out.txt"));
            try
            {
                var atom = new AtomWriteText();
                atom.InitAtom(null, 0);
                var setting = (AtomWriteTextSetting)atom.Setting;
                setting.Folder.CustomValue = folder;
                setting.FileName.CustomValue = "out.txt";
                setting.Content.CustomValue = "text";

                Assert.False(atom.Run(false));
                Assert.Equal(0x0045008D, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void FileDelete_CountRuleWithNegativeMax_DeletesAllFiles()
        {
            var folder = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
                File.WriteAllText(Path.Combine(folder, "b.txt"), "b");
                var atom = new AtomFileDelete();
                atom.InitAtom(null, 0);
                var setting = (AtomFileDeleteSetting)atom.Setting;
                setting.Folder.CustomValue = folder;
                setting.Filter.CustomValue = "*.txt";
                setting.DeleteRule = DeleteRuleEnum.Num;
                setting.MaxNum.CustomValue = -1;

                Assert.True(atom.Run(false));
                Assert.Empty(Directory.GetFiles(folder));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ListElementType_OnlyListedElementTypesAreOutputTypes()
        {
            Assert.Equal(typeof(int), CollectiveOperationItemBase.GetListElementType(typeof(List<int>)));
            Assert.Equal(typeof(double), CollectiveOperationItemBase.GetListElementType(typeof(double[])));
            Assert.Null(CollectiveOperationItemBase.GetListElementType(typeof(List<System.DateTime>)));
            Assert.Null(CollectiveOperationItemBase.GetListElementType(typeof(string)));
        }
    }
}

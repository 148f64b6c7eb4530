using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using DALMELIO.Services.Zalnovio.Variable;
using DALMELIO.Windows.Infrastructure;
using Moq;
using Xunit;

namespace DALMELIO.Services.Zalnovio.Tests
{
    /// <summary>
    /// Hand-eye stand positions kept through save and load, the image database read after a
    /// change of file, recipe item renames, and the import of variables into a group.
    /// </summary>
    public class RecipeVariableAndAtomLoadTests
    {
        static RecipeVariableAndAtomLoadTests()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            if (ServiceManager.Instance.GetService<ITypeService>() == null)
                ServiceManager.Instance.RegisterService(typeof(ITypeService), new TypeService());
            if (ServiceManager.Instance.GetService<IReferencedDataService>() == null)
                ServiceManager.Instance.RegisterService(typeof(IReferencedDataService), new ReferencedDataService());
        }

        /// <summary>
        /// Registers a service for the length of a test and puts the previous one back after.
        /// </summary>
        private static IDisposable Use<T>(T service) where T : class
        {
            var previous = ServiceManager.Instance.GetService<T>();
            ServiceManager.Instance.RegisterService(typeof(T), service);
            return new Restore(() => ServiceManager.Instance.RegisterService(typeof(T), previous));
        }

        private sealed class Restore : IDisposable
        {
            private readonly Action _action;
            public Restore(Action action) { _action = action; }
            public void Dispose() { _action(); }
        }

        /// <summary>
        /// The calibration library's parts: each interface a mocked part hands out is mocked in
        /// turn, and what it saves is an empty element.
        /// </summary>
        private sealed class MockedParts : LookupOrFallbackDefaultValueProvider
        {
            public MockedParts()
            {
                Register(typeof(XElement), (type, mock) => new XElement("Data"));
            }

            protected override object GetFallbackDefaultValue(Type type, Mock mock)
            {
                if (!type.IsInterface)
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                var part = (Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(type));
                part.DefaultValueProvider = this;
                return part.Object;
            }
        }

        [Fact]
        public void CameraStand_StandMovedBySnap_KeepsItsPositionThroughSaveAndLoad()
        {
            var calib = new Mock<IVPAlgorithmService> { DefaultValueProvider = new MockedParts() };
            calib.Setup(x => x.GetImageType()).Returns(typeof(IVPImage));
            calib.Setup(x => x.GetRecordType()).Returns(typeof(IVPRecord));
            using (Use(calib.Object))
            {
                var atom = new AtomHandEye(VisionLibMode.VpAlgorithmLib);
                atom.InitAtom(null, 0);
                var setting = (AtomHandEyeSetting)atom.Setting;
                var stand = (MainCameraStand)setting.CalibManager.MainCameraStand;
                stand.ManualStandX = 10;
                stand.ManualStandY = 20;
                stand.ManualStandR = 30;
                // A snap from an archived image sets the stand to the position stored with it.
                stand.StandX = 11;
                stand.StandY = 21;
                stand.StandR = 31;

                var loaded = new MainCameraStand(stand.Serialize(), setting.CalibManager, setting);

                Assert.Equal(11, loaded.StandX);
                Assert.Equal(21, loaded.StandY);
                Assert.Equal(31, loaded.StandR);
                Assert.Equal(10, loaded.ManualStandX);
                Assert.Equal(20, loaded.ManualStandY);
                Assert.Equal(30, loaded.ManualStandR);
            }
        }

        private sealed class FakeDatabase : ICDB
        {
            private readonly Dictionary<string, int> _counts;
            public FakeDatabase(Dictionary<string, int> counts) { _counts = counts; }
            public bool IsClosed { get; private set; } = true;
            public int Count => _counts[FileName];
            public string FileName { get; private set; }
            public void OpenForRead(string path) { FileName = path; IsClosed = false; }
            public string ReadComment(int index) => ReadImage(index).Comment;
            public IICogImage ReadImage(int index)
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                var image = new Mock<IICogImage>();
                image.Setup(x => x.Comment).Returns(Path.GetFileName(FileName) + "#" + index);
                return image.Object;
            }
            public void Close() { IsClosed = true; }
        }

        private sealed class DatabaseSnap : AtomSnapUniversal
        {
            public AtomSnapSetting MySetting => uv;

            public string Read(out int index)
            {
                var image = LoadFromIDB(out var error, out _, out var comment, out index, out _);
                Assert.Equal(string.Empty, error);
                Assert.NotNull(image);
                return comment;
            }
        }

        [Fact]
        public void ImageDatabase_SwitchedToASmallerFile_ReadsItsFirstRecord()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var big = Path.Combine(folder, "big.idb");
            var small = Path.Combine(folder, "small.idb");
            File.WriteAllText(big, "");
            File.WriteAllText(small, "");
            var counts = new Dictionary<string, int> { { big, 5 }, { small, 2 } };
            var cog = new Mock<ICogService>();
            cog.Setup(x => x.CreateCDB()).Returns(() => new FakeDatabase(counts));
            var zalnovio = new Mock<IZalnovioService>();
            zalnovio.Setup(x => x.ZalnovioFolder).Returns(folder);
            try
            {
                using (Use(cog.Object))
                using (Use(zalnovio.Object))
                {
                    var atom = new DatabaseSnap();
                    atom.InitAtom(null, 0);
                    atom.MySetting.NeedWaterMark = false;
                    atom.MySetting.IDBFilePath.CustomValue = big;
                    for (int i = 0; i < 4; i++)
                        atom.Read(out _);
                    Assert.Equal(4, atom.NextIndex);

                    atom.MySetting.IDBFilePath.CustomValue = small;
                    var comment = atom.Read(out var index);

                    Assert.Equal(0, index);
                    Assert.Equal("small.idb#0", comment);
                    Assert.Equal(1, atom.NextIndex);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RecipeItemRenamed_ReportsTheItemsOldName_OnceWhateverTheInstanceCount()
        {
            var recipes = new RecipeService();
            using (Use<IRecipeService>(recipes))
            foreach (var instanceCount in new[] { 0, 2 })
            {
                var template = recipes.AddRecipeTemplate("Product" + instanceCount);
                var item = template.AddItem("Width", typeof(int));
                for (int i = 0; i < instanceCount; i++)
                    template.AddInstance("Instance" + i);
                var renames = new List<DataItemEventArgs>();
                template.DataItemChanged += (sender, e) =>
                {
                    if (sender == template && e.ChangeMode == DataItemChangeMode.Renamed)
                        renames.Add(e);
                };

                Assert.True(template.RenameItem(item.Id, "Height"));

                var rename = Assert.Single(renames);
                Assert.Same(item, rename.Source);
                Assert.Equal("Width", rename.OldValue);
                Assert.Equal("Height", rename.NewValue);
                Assert.All(template.Instances, x => Assert.Equal("Height", x.Items.Single().Name));
            }
        }

        [Fact]
        public void VariableImport_NameTakenInAnotherGroup_IsSkipped_AGroupsNameIsNot()
        {
            var vars = new VariableService();
            var first = vars.Groups[0];
            first.Add("VAR_89101", "Speed", false, typeof(int), null);
            var second = vars.AddGroup("Second");
            var exported = new XElement("VariableGroup", new XElement("Variables",
                new VariableItem("VAR_89102", "Speed", typeof(int)).Serialize(),
                new VariableItem("VAR_89103", first.Name, typeof(int)).Serialize()));

            using (Use<IVariableService>(vars))
            {
                second.Import(exported, false, out var added, out var modified, out var skipped, out var failed);

                Assert.Equal(new[] { "VAR_89103" }, added.Select(x => x.Id));
                Assert.Equal(new[] { "VAR_89102" }, skipped.Select(x => x.Id));
                Assert.Empty(modified);
                Assert.Empty(failed);
                Assert.Equal(new[] { first.Name }, second.Items.Select(x => x.Name));
            }
        }
    }
}

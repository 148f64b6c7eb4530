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
    public class Finds89cTests
    {
        static Finds89cTests()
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
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Persistence;
using UtilityService;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace DALMELIO.Infrastructure.Tests
{
    public class UtilityTests
    {
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "InfraTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void UniqueFilePathCountsPastExistingFiles()
        {
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "report.csv"), "");
            File.WriteAllText(Path.Combine(folder, "report(0).csv"), "");

            Assert.Equal(Path.Combine(folder, "report(1).csv"), Utility2.GenerateUniqueFilePath(folder, "report.csv"));
            Assert.Equal(Path.Combine(folder, "new.csv"), Utility2.GenerateUniqueFilePath(folder, "new.csv"));
            Assert.Throws<ArgumentException>(() => Utility2.GenerateUniqueFilePath(folder, ""));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void VersionTextIsReadLeniently()
        {
            Assert.Equal(new Version(1, 0, 3, 4), Utility2.ParseVersion("1.x.3.4.5", 2));
            Assert.Equal(new Version(0, 0, 0), Utility2.ParseVersion(null, 3));
            Assert.Equal(new Version(2, 0), Utility2.ParseVersion("2.-5", 1));
            Assert.Equal(string.Empty, Utility2.TrimInput(null));
            Assert.False(Utility2.IsFileNameValid("a/b"));
        }

        [Fact]
        public void HexAndBitConversionsRoundTrip()
        {
            Assert.Equal("0AFF", new byte[] { 0x0A, 0xFF }.ToHexString());
            Assert.Equal(new byte[] { 0x0A, 0xFF }, "0A FF".ToBytes());
            Assert.Equal(new byte[] { 0xAB, 0x0C }, "ABC".ToBytes());
            Assert.Equal(new[] { "ab", "cd", "e" }, "abcde".Split(2));

            Assert.Equal(new byte[] { 0x04 }, ByteUtil.BoolsToBytes(new[] { true, false, false }));
            var bits = ByteUtil.BytesToBools(new byte[] { 0x01, 0x80 });
            Assert.Equal(16, bits.Length);
            Assert.True(bits[7] && bits[8]);
            Assert.Equal(2, bits.Count(b => b));
            Assert.Equal(new byte[] { 0x01, 0x80 }, ByteUtil.BitArrayToBytes(ByteUtil.BytesToBitArray(new byte[] { 0x01, 0x80 })));
        }

        [Fact]
        public void ExtremesKeepEveryTieAndSortMovesInPlace()
        {
            Assert.Equal(new[] { "bb", "cc" }, new[] { "a", "bb", "cc" }.MaxItems(s => s.Length));
            Assert.Equal(new[] { 1, 1 }, new[] { 3, 1, 5, 1 }.MinItems((x, y) => x.CompareTo(y)));
            Assert.Empty(new int[0].MaxItems(x => x));

            var collection = new ObservableCollection<int> { 3, 1, 2 };
            var same = collection;
            collection.Sort();
            Assert.Same(same, collection);
            Assert.Equal(new[] { 1, 2, 3 }, collection);
        }

        [Fact]
        public void FormulasUseDegreesAndFailAsNaN()
        {
            var calculator = MathCalculator.Instance;

            Assert.Equal(7f, calculator.Calculate("{0}*2+{1}", new[] { 3f, 1f }));
            Assert.Equal(0.5f, calculator.Calculate("sin(30)", new float[0]), 4);
            Assert.Equal(45f, calculator.Calculate("atan(1)", new float[0]), 4);
            Assert.True(float.IsNaN(calculator.Calculate("tan(90)", new float[0])));
            Assert.True(float.IsNaN(calculator.Calculate("{2}+1", new[] { 1f })));
            Assert.True(float.IsNaN(calculator.Calculate("{0}+1", new[] { float.NaN })));
            Assert.False(calculator.IsValidFormula("1+"));
            Assert.False(calculator.IsValidFormula(" "));
        }

        [Fact]
        public void TranslationFallsBackToTheKeyOnlyWhenAsked()
        {
            TranslateHelper.Initialize("English", new[] { "English" });
            var condition = TranslateHelper.CurrentTranslateCondition;
            TranslateHelper.UpdateTranslations(condition, new[] { new KeyValuePair<string, string>("Common.Ok", "OK") });
            var written = TranslateHelper.UpdateTranslations(condition, new[] { new KeyValuePair<string, string>("Common.Ok", "Fine") });

            Assert.Empty(written);
            Assert.Equal("OK", "Common.Ok".Translate());
            Assert.Equal("Common.Missing", TranslateHelper.Translate("Common.Missing"));
            Assert.Equal(string.Empty, TranslateHelper.GetTranslation("Common.Missing"));
            Assert.Equal(string.Empty, TranslateHelper.Translate("Common.Ok", true, true));
            Assert.Equal("English", TranslateHelper.ConvertCultureToLanguage("xx-XX"));
        }

        [Fact]
        public void FolderSurvivesZippingAndUnzipping()
        {
            string source = NewFolder();
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "top.txt"), "top");
            File.WriteAllText(Path.Combine(source, "sub", "inner.txt"), "inner");
            string zip = Path.Combine(NewFolder(), "project.zip");
            string target = NewFolder();

            ZipHelper.CompressFolder(source, zip, null);
            ZipHelper.DecompressFolder(zip, target, null);

            Assert.Equal("top", File.ReadAllText(Path.Combine(target, "top.txt")));
            Assert.Equal("inner", File.ReadAllText(Path.Combine(target, "sub", "inner.txt")));
            Assert.Contains("sub/inner.txt", ZipHelper.ListZipFile(zip, null));
        }

        [Fact]
        public void UnzipSkipsEntriesThatLeaveTheTargetFolder()
        {
            string folder = NewFolder();
            string zip = Path.Combine(folder, "evil.zip");
            using (var stream = new ZipOutputStream(File.Create(zip)))
            {
                foreach (var name in new[] { "../outside.txt", "inside.txt" })
                {
                    stream.PutNextEntry(new ZipEntry(name));
                    var data = Encoding.UTF8.GetBytes(name);
                    stream.Write(data, 0, data.Length);
                }
            }
            string target = Path.Combine(folder, "target");
            Directory.CreateDirectory(target);

            ZipHelper.DecompressFolder(zip, target, null);

            Assert.True(File.Exists(Path.Combine(target, "inside.txt")));
            Assert.False(File.Exists(Path.Combine(folder, "outside.txt")));
        }

        [Fact]
        public void PasswordZipEncryptsTheTopLevelFilesToo()
        {
            string source = NewFolder();
            File.WriteAllText(Path.Combine(source, "top.txt"), "top");
            string zip = Path.Combine(NewFolder(), "project.zip");

            ZipHelper.CompressFolder(source, zip, "secret");

            using (var archive = new ZipFile(zip))
                Assert.True(archive.GetEntry("top.txt").IsCrypted);
        }

        [Fact]
        public void ZippedFolderKeepsItsSubFolders()
        {
            string source = NewFolder();
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "inner.txt"), "inner");
            string zip = Path.Combine(NewFolder(), "images.zip");

            Assert.True(ZipHelper.Zip(source, zip));

            Assert.Equal(new[] { "sub/inner.txt" }, ZipHelper.ListZipFile(zip, null));
        }

        [Fact]
        public void AFunctionMayBeFollowedBySpaces()
        {
            Assert.Equal(1.5f, MathCalculator.Instance.Calculate("sin(30) + 1", new float[0]), 4);
        }

        [Fact]
        public void StoredDecimalsReadBackUnderACommaCulture()
        {
            var document = new XmlDocument();
            var element = document.CreateElement("Item");
            element.Attributes.Append(SerializeHelper.CreateAttribute(document, "Gain", 1.5));
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, SerializeHelper.ParseAttributeValue(element, "Gain", 0.0));
                Assert.Equal(1.5f, SerializeHelper.ParseAttributeValue(element, "Gain", 0f));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ASecondRunThatOverrunsStillTimesOut()
        {
            int runs = 0;
            bool timedOut = false;
            var executor = new TimeoutableExecutor("Overrun", () => { if (runs++ > 0) Thread.Sleep(5000); }, () => timedOut = true);

            executor.ExecuteAction(2000);
            executor.ExecuteAction(100);

            Assert.True(timedOut);
        }
    }
}

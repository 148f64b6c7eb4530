using System;
using System.Collections.Generic;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Common;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Services.SystemServices;
using Xunit;

namespace DALMELIO.Services.SystemService.Tests
{
    public class SystemSettingTests
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "sysset-" + Guid.NewGuid().ToString("N"), "bin");
        private static readonly string Etc = Path.Combine(Root, "..", "etc", "systemsetting");
        private static readonly string UserFile = Path.Combine(Root, "UserDefined", "systemsetting", "systemsetting2.ini");

        static SystemSettingTests()
        {
            ServiceManager.AssignRootPath(Root);
            ServiceManager.Instance.RegisterService(typeof(ISpecifiedSystemSettingManager), new ProductTranslations());
        }

        public SystemSettingTests()
        {
            Directory.CreateDirectory(Etc);
            if (Directory.Exists(Path.Combine(Root, "UserDefined")))
                Directory.Delete(Path.Combine(Root, "UserDefined"), true);
            Write("systemsetting.tbl", "[General]\nLanguage = [\"English\",\"Chinese\"]\nSimpleUI = boolean\nZoom = [0:10]\nTitle = string # free text\n");
            Write("systemsetting.ini", "[General]\nLanguage = Chinese\nSimpleUI = false\nZoom = 2.5\nTitle = Line A\n");
        }

        private static void Write(string name, string text) => File.WriteAllText(Path.Combine(Etc, name), text);

        private static T Param<T>(SystemSettingManagerImpl m, string name) where T : ParameterBase => (T)m.Parameters.TryGetItem(name);

        [Fact]
        public void ChangedValuesAreSavedAndWinOverDefaultsOnNextStart()
        {
            var first = new SystemSettingManagerImpl();
            Assert.Equal(2.5f, first.GetParameterValue("Zoom", 0f));
            Assert.False(first.IsParameterValueChanged());

            Param<FloatParameter>(first, "Zoom").Value = 7;
            first.SaveModifiedParameters();

            var next = new SystemSettingManagerImpl();
            Assert.Equal(7f, next.GetParameterValue("Zoom", 0f));
            Assert.True(next.IsParameterValueChanged());
            Assert.Equal("Line A", ((ISystemSettingValues)next).GetParameterValue("Title"));
            Assert.Equal(string.Empty, ((ISystemSettingValues)next).GetParameterValue("Nope"));
        }

        [Fact]
        public void RestoreToFactoryBringsBackTheDefaults()
        {
            var m = new SystemSettingManagerImpl();
            Param<BoolParameter>(m, "SimpleUI").Value = true;
            m.SaveModifiedParameters();
            Assert.True(File.Exists(UserFile));

            m.RestoreSettingParametersToFactory();

            Assert.False(File.Exists(UserFile));
            Assert.False(new SystemSettingManagerImpl().GetParameterValue("SimpleUI", true));
        }

        [Fact]
        public void LanguageSettingFeedsTranslationsAndCultures()
        {
            Write("NationalLanguageSupport.ini", "[NLS]\nChinese = zh-TW\n");

            new SystemSettingManagerImpl();

            Assert.Equal("zh-TW", TranslateHelper.ConvertLanguageToCulture("Chinese").Name);
            Assert.Equal("Store", "Save".Translate());
        }

        [Fact]
        public void UserMetaNarrowsChoicesAndDefaultFollows()
        {
            var m = new SystemSettingManagerImpl();
            Param<StringParameter>(m, "Language").Meta.UserDefinedValue = "[\"English\"]";
            m.SaveModifiedMetaValues();

            var language = Param<StringParameter>(new SystemSettingManagerImpl(), "Language");

            Assert.Equal(new[] { "English" }, ((DALMELIO.Models.Base.ParamMetas.EnumMeta)language.Meta).Values);
            Assert.Equal("English", language.Value);
        }

        [Fact]
        public void MissingOrIncompleteConfigurationStopsConstruction()
        {
            Write("systemsetting.ini", "[General]\nLanguage = Chinese\nSimpleUI = false\nTitle = Line A\n");
            Assert.Throws<ArgumentNullException>(() => new SystemSettingManagerImpl());
            Write("systemsetting.ini", "[Other]\nZoom = 2.5\n");
            Assert.Throws<NullReferenceException>(() => new SystemSettingManagerImpl());

            File.Delete(Path.Combine(Etc, "systemsetting.ini"));
            Assert.Throws<NotSupportedException>(() => new SystemSettingManagerImpl());
        }

        [Fact]
        public void BadUserValueFileKeepsDefaultsAndEmptySaveRemovesIt()
        {
            var unchanged = new SystemSettingManagerImpl();
            Directory.CreateDirectory(Path.GetDirectoryName(UserFile));
            File.WriteAllText(UserFile, "[General]\nTitle = Mine\nZoom = abc\n");

            var m = new SystemSettingManagerImpl();
            Assert.Equal("Mine", m.GetParameterValue("Title", ""));
            Assert.Equal(2.5f, m.GetParameterValue("Zoom", 0f));

            unchanged.SaveModifiedParameters();
            Assert.False(File.Exists(UserFile));
        }

        [Fact]
        public void TypedReadsConvertOrFallBack()
        {
            var m = new SystemSettingManagerImpl();
            var title = Param<StringParameter>(m, "Title");

            title.Value = "1";
            Assert.True(m.GetParameterValue("Title", false));
            title.Value = "friday";
            Assert.Equal(DayOfWeek.Friday, m.GetParameterValue("Title", DayOfWeek.Monday));
            Assert.Equal(5, m.GetParameterValue("Title", 5));
            Assert.Equal(5, m.GetParameterValue("Nope", 5));
        }

        [Fact]
        public void ForceSaveReportsAFailingHandler()
        {
            var m = new SystemSettingManagerImpl();
            Assert.True(m.RaiseForceSaveModified());
            m.ForceSaveModified += (s, e) => throw new IOException();
            Assert.False(m.RaiseForceSaveModified());
        }

        [Fact]
        public void LanguageDefinedAsPlainTextStillLoads()
        {
            Write("systemsetting.tbl", "[General]\nLanguage = string\nSimpleUI = boolean\nZoom = [0:10]\nTitle = string # free text\n");

            var m = new SystemSettingManagerImpl();

            Assert.Equal("Chinese", m.GetParameterValue("Language", ""));
        }

        [Fact]
        public void DecimalValuesReadBackTheSameUnderACommaCulture()
        {
            var saved = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var first = new SystemSettingManagerImpl();
                Assert.Equal(2.5f, first.GetParameterValue("Zoom", 0f));
                Param<FloatParameter>(first, "Zoom").Value = 7.5f;
                first.SaveModifiedParameters();

                Assert.Equal(7.5f, new SystemSettingManagerImpl().GetParameterValue("Zoom", 0f));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        private class ProductTranslations : ISpecifiedSystemSettingManager
        {
            public IDictionary<string, IDictionary<string, string>> LoadSpecifiedTranslations(string[] languageNames)
            {
                var result = new Dictionary<string, IDictionary<string, string>>();
                foreach (var name in languageNames)
                    result[name] = new Dictionary<string, string> { { "Save", "Store" } };
                return result;
            }
        }
    }
}

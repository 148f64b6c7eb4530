using System;
using System.IO;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Services;
using Xunit;

namespace DALMELIO.Infrastructure.Tests
{
    public class ThemeManagerTests
    {
        private static ThemeManager NewThemeManager(params string[] themeFolders)
        {
            string root = Path.Combine(Path.GetTempPath(), "ThemeTests_" + Guid.NewGuid().ToString("N"), "bin");
            Directory.CreateDirectory(root);
            foreach (var theme in themeFolders)
            {
                Directory.CreateDirectory(Path.Combine(root, "../etc/themes", theme));
            }
            ServiceManager.AssignRootPath(root);
            return new ThemeManager();
        }

        [Fact]
        public void ThemesAreTheThemeFoldersAndKeepTheirIcons()
        {
            var manager = NewThemeManager("Light", "Dark");
            Assert.Equal(new[] { "Dark", "Light" }, manager.SupportedThemes.Select(t => t.Name));
            Assert.Same(manager.SupportedThemes[0], manager.CurrentTheme);

            var theme = manager.CurrentTheme;
            theme.AddIcons(new[] { new IconInfo(IconEnum.OpenFile_16, "open.png", "open_Highlight.png", "open_Disabled.png") });
            Assert.Equal("open_Highlight.png", theme.GetIcon(IconEnum.OpenFile_16, IconStateEnums.Highlight));
            Assert.Null(theme.GetIcon(IconEnum.Auto_45));
            Assert.Null(theme.GetAtomColorSwatch(-1));
            Assert.Equal(theme.GetAtomColorSwatch(0), theme.GetAtomColorSwatch(8));

            Assert.Equal("Default", NewThemeManager().CurrentTheme.Name);
        }

        [Fact]
        public void PluginResourcesAreKeptInOrderOncePerPlugin()
        {
            var manager = NewThemeManager();
            // The WPF application registers the pack: scheme that the plugins' resource URIs use.
            _ = System.IO.Packaging.PackUriHelper.UriSchemePack;
            var unpack = new Uri("pack://application:,,,/DALMELIO.AtomDataUnpack;component/Resources/Specific.xaml");
            var script = new Uri("pack://application:,,,/DALMELIO.CSharpScript;component/Resources/Specific.xaml");
            var python = new Uri("pack://application:,,,/DALMELIO.PythonScript;component/Resources/Specific.xaml");

            manager.AddPluginResources("AtomDataUnpack", new[] { unpack });
            manager.AddPluginResources("CSharpScript", new[] { script, unpack });
            manager.AddPluginResources("AtomDataUnpack", new[] { python });

            Assert.Equal(new[] { python, script, unpack }, manager.PluginResourceUris);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DALMELIO.Core;

namespace DALMELIO.Infrastructure.Services
{
    /// <summary>
    /// The themes are the folders under the themes folder (setting Path/UIThemesFolder, as the icon
    /// repository reads it), in name order, the first being the current one; with none there, one
    /// theme named "Default". Plugins add their resource dictionaries under their names (adding
    /// again under a name replaces its list); LoadResouces merges them all into the application's
    /// resources, each once, and a list added after that is merged at once.
    /// </summary>
    public class ThemeManager : IThemeManager
    {
        private readonly List<ITheme> _themes;
        private readonly List<string> _pluginNames = new List<string>();
        private readonly Dictionary<string, List<Uri>> _pluginResources = new Dictionary<string, List<Uri>>();
        private readonly HashSet<Uri> _mergedResources = new HashSet<Uri>();
        private bool _isLoaded;

        public ThemeManager()
        {
            string themesFolder = Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "UIThemesFolder", "../etc/themes"));
            _themes = (Directory.Exists(themesFolder) ? Directory.GetDirectories(themesFolder) : new string[0])
                .Select(Path.GetFileName).OrderBy(name => name, StringComparer.OrdinalIgnoreCase)
                .Select(name => (ITheme)new Theme(name)).ToList();
            if (_themes.Count == 0)
            {
                _themes.Add(new Theme("Default"));
            }
        }

        public ITheme CurrentTheme => _themes[0];

        public IReadOnlyList<ITheme> SupportedThemes => _themes;

        public event EventHandler ThemeChanged { add { } remove { } }

        /// <summary>
        /// The plugins' resource dictionaries in the order the plugins added them, each once.
        /// </summary>
        public IReadOnlyList<Uri> PluginResourceUris => _pluginNames.SelectMany(name => _pluginResources[name]).Distinct().ToList();

        public void AddPluginResources(string pluginName, IEnumerable<Uri> pluginResourceUris)
        {
            if (!_pluginResources.ContainsKey(pluginName))
            {
                _pluginNames.Add(pluginName);
            }
            _pluginResources[pluginName] = pluginResourceUris.ToList();
            if (_isLoaded)
            {
                MergeResources();
            }
        }

        public void LoadResouces()
        {
            _isLoaded = true;
            MergeResources();
        }

        private void MergeResources()
        {
            foreach (var uri in PluginResourceUris.Where(_mergedResources.Add))
            {
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = uri });
            }
        }
    }
}

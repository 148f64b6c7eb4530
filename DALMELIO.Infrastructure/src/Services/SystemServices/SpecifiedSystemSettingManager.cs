using System.Collections.Generic;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.SystemServices
{
    /// <summary>
    /// The product's own translations, which win over the common ones: one file per language,
    /// "&lt;language&gt;.xml" in the language file format, in the folder that the setting
    /// PathManager/SpecifiedLanguagesFolder names. A language without a file gets no entry.
    /// </summary>
    public class SpecifiedSystemSettingManager : ISpecifiedSystemSettingManager
    {
        private readonly string _folder = Path.Combine(ServiceManager.RootPath,
            ResourceManager.GetValue("PathManager", "SpecifiedLanguagesFolder", @"..\etc\Language\Specified"));

        public IDictionary<string, IDictionary<string, string>> LoadSpecifiedTranslations(string[] languageNames)
        {
            var result = new Dictionary<string, IDictionary<string, string>>();
            foreach (var language in languageNames)
            {
                var file = Path.Combine(_folder, language + ".xml");
                if (VPFile.Exists(file))
                {
                    var translations = new Dictionary<string, string>();
                    TranslateHelper.LoadTranslateFile(translations, file);
                    result[language] = translations;
                }
            }
            return result;
        }
    }
}

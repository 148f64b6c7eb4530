/*
 * Loads per-language translation tables from XML locale files and answers lookups for the current
 * language. Initialize fills maps between language names and culture codes, keyed in lower case,
 * and creates one TranslateCondition per supported language. Each condition is filled from the
 * main Language folder, then from every plugin Language folder the static constructor found, and
 * then product-supplied translations and key redirects are applied on top. SetCurrentLanguage
 * chooses which condition Translate and GetTranslation read, and it sets the thread's UI culture.
 * The maps and conditions start empty and CurrentTranslateCondition starts null, so Initialize has
 * to run before any lookup.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using DALMELIO.Core;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Infrastructure.Utilities
{
    public static class TranslateHelper
    {
        #region Public Method

        #region Public Field

        /// <summary>
        /// Language name used whenever a requested locale file or culture mapping is missing.
        /// Locale files are named '&lt;language&gt;.xml', so this also names the fallback file.
        /// </summary>
        public const string EnglishName = "English";

        /// <summary>
        /// Built-in pairs of language name and culture code. Initialize copies this table and
        /// overlays the nationalToLanguage entries on the copy, so that call leaves this table
        /// unchanged.
        /// </summary>
        public static readonly Dictionary<string, string> DefaultNLS = new Dictionary<string, string>
        {
            {"Chinese", "zh-CN"},
            {EnglishName, "en-US"},
            {"Vietnamese", "vi-VN"},

            {"German", "de-DE"},
            {"Greek", "el-GR"},
            {"Malay", "ms-MY"},
            {"Portuguese", "pt-PT"},
            {"Romanian", "ro-RO"},
            {"Spanish", "es-ES"},
            {"Swedish", "sv-SE"},
            {"Norwegian", "nb-NO"},
            {"Danish", "da-DK"},
            {"Finnish", "fi-FI"},
            {"French", "fr-FR"},
            {"Polish", "pl-PL"},
            {"Russian", "ru-RU"},
            {"Uighur", "ug-CN"}

        };

        #endregion

        #region Public Attribute

        /// <summary>
        /// Set only when Initialize receives a non-null completeNls; otherwise it keeps its
        /// previous value, which is null before any such call.
        /// </summary>
        public static Dictionary<string, string> CompleteNls { get; private set; }

        /// <summary>
        /// CurrentLanguage and CurrentTranslateCondition are set together by SetCurrentLanguage.
        /// CurrentTranslateCondition is null until then, and every lookup reads through it.
        /// </summary>
        public static string CurrentLanguage { get; private set; }

        public static TranslateCondition CurrentTranslateCondition { get; private set; }
        #endregion

        #region Public Method


        /// <summary>
        /// The resolved name must be a key that Initialize registered (matched ignoring case);
        /// otherwise the dictionary indexer throws KeyNotFoundException. The UI culture comes from
        /// the culture map and is en-US for unmapped names.
        /// </summary>
        public static void SetCurrentLanguage(string languageName)
        {
            // A language with no XML file resolves to English here. For example, 'Dutch' with no
            // Dutch.xml yields the path of English.xml, so the name becomes 'English'.
            languageName = Path.GetFileNameWithoutExtension(GetLocaleFileFullPath(languageName));
            CurrentLanguage = languageName;
            CurrentTranslateCondition = TranslateConditions[languageName];
            Thread.CurrentThread.CurrentUICulture = ConvertLanguageToCulture(CurrentLanguage);
        }
        /// <summary>
        /// Returns '&lt;language&gt;.xml' in the main folder, or English.xml in the same folder
        /// when that file is absent. English.xml itself is not checked.
        /// </summary>
        private static string GetLocaleFileFullPath(string languageName)
        {
            string basePath = LanguagesFolder;
            string fullPath = Path.Combine(basePath, languageName + ".xml");
            if (!VPFile.Exists(fullPath))
            {
                languageName = EnglishName;
                fullPath = Path.Combine(basePath, languageName + ".xml");
            }
            return fullPath;
        }
        /// <summary>
        /// Builds one candidate path per plugin Language folder, in folder order. The list is empty
        /// when no plugin folders were found.
        /// </summary>
        private static List<string> GetLocaleFileFullPathExternalPlugin(string languageName)
        {
            List<string> localeFileFullPathList = new List<string>();
            foreach (var iFolder in LanguagesFoldersExternalPlugin)
            {
                string fullPath = Path.Combine(iFolder, languageName + ".xml");
                // A folder that lacks the file falls back to English for that folder only. For
                // example, with folders A and B where A has no German.xml, A yields English.xml
                // and B yields German.xml.
                if (!VPFile.Exists(fullPath))
                {
                    fullPath = Path.Combine(iFolder, EnglishName + ".xml");
                }
                localeFileFullPathList.Add(fullPath);
            }

            return localeFileFullPathList;
        }
        /// <summary>
        /// Order matters here. The culture maps and TranslateConditions are filled before
        /// SetCurrentLanguage, which indexes both. Each condition's files are loaded before the
        /// product translations so that those translations can overwrite file entries.
        /// </summary>
        public static void Initialize(string languageName,
            string[] supportLanguageNames,
            Dictionary<string, string> nationalToLanguage = null,
            IDictionary<string, IDictionary<string, string>> productDefinedTranslations = null,
            IList<KeyValuePair<string, string>> productRedirectTranslations = null,
            Dictionary<string, string> bilingualMapping = null, Dictionary<string, string> completeNls = null,
            Dictionary<string, string> displayRegionNames = null)
        {

            // A null completeNls leaves the earlier CompleteNls as it was rather than clearing it.
            if (completeNls != null)
            {
                CompleteNls = completeNls;
            }
            Dictionary<string, string> supportNLS = new Dictionary<string, string>(DefaultNLS);
            // Entries with an empty key or value are logged and skipped. A valid entry replaces a
            // default of the same name; for example, {"Chinese","zh-TW"} makes Chinese map to
            // zh-TW.
            if (nationalToLanguage != null)
            {
                foreach (KeyValuePair<string,string> national in nationalToLanguage)
                {
                    if (!String.IsNullOrEmpty(national.Key) && !String.IsNullOrEmpty(national.Value))
                    {
                        supportNLS[national.Key] = national.Value;
                    }
                    else
                    {
                        Logger.WriteLineError("Initialized National:{0} map to language:{1} failed!", national.Key, national.Value);
                    }
                }
            }

            // Both maps are keyed in lower case so the Convert methods match ignoring case. Unlike
            // TranslateConditions, these maps are not cleared, so pairs from an earlier call stay
            // unless a later pair overwrites them. When two languages share one culture code, the
            // later pair wins in CultureToLanguage.
            foreach (KeyValuePair<string, string> pair in supportNLS)
            {
                LanguageToCulture[pair.Key.ToLower()] = pair.Value;
                CultureToLanguage[pair.Value.ToLower()] = pair.Key;
            }
            // Keys are lower-cased but values are kept as given. GetCultureNativeName compares
            // culture names against these values.
            if (displayRegionNames != null)
            {
                foreach (KeyValuePair<string, string> pair in displayRegionNames)
                {
                    if (!String.IsNullOrEmpty(pair.Key) && !String.IsNullOrEmpty(pair.Value))
                    {
                        DisplayRegionNames[pair.Key.ToLower()] = pair.Value;
                    }
                }
            }
            // Conditions are rebuilt on every call. Because the dictionary ignores case, a
            // duplicate in supportLanguageNames, even one that differs only in case, replaces the
            // earlier condition.
            TranslateConditions.Clear();
            foreach (string supportlanguage in supportLanguageNames)
            {
                TranslateConditions[supportlanguage] = new TranslateCondition(supportlanguage);
            }

            // BilingualMapping is read only while each condition loads in the loop below, so it
            // has to be filled before that loop. It is never cleared between calls.
            if (bilingualMapping != null)
            {
                foreach (KeyValuePair<string, string> pair in bilingualMapping)
                {
                    if (!String.IsNullOrEmpty(pair.Key) && !String.IsNullOrEmpty(pair.Value))
                    {
                        // Mapping keys are lower-cased, and Initialize(TranslateCondition) looks
                        // them up lower-cased too, so the match ignores case.
                        BilingualMapping[pair.Key.ToLower()] = pair.Value;
                    }
                }
            }
              // This runs after TranslateConditions is filled because it indexes that dictionary.
              // The chosen condition is only filled by the loop below, and Translate later reads
              // that same object.
              SetCurrentLanguage(languageName);

            // For each supported language, load its files, then apply its product translations,
            // then apply the shared redirects. The product translations are looked up by exact
            // LanguageName using the caller's dictionary comparer.
            foreach (TranslateCondition translateCondition in TranslateConditions.Values)
            {
                Initialize(translateCondition);

                IDictionary<string, string> LanguageProductDefinedTranslations = null;
                if (productDefinedTranslations != null)
                {
                    productDefinedTranslations.TryGetValue(translateCondition.LanguageName,
                         out LanguageProductDefinedTranslations);
                }

                // Product entries are applied with overwrite on, so they replace file text for the
                // same key.
                UpdateProductSpecifiedTranslations(translateCondition,
                   LanguageProductDefinedTranslations != null ? LanguageProductDefinedTranslations.ToList() : null,
                    productRedirectTranslations);
            }
        }
        /// <summary>
        /// Copies pairs into the condition's table and returns only the pairs it actually wrote.
        /// Null or empty keys are skipped. With overwrite false, an existing key keeps its value,
        /// so among duplicate keys in the input the first wins. With overwrite true, the last
        /// duplicate wins and every written pair is returned. Example: table {A:1}, input [A:2,
        /// B:3], overwrite false gives table {A:1, B:3} and returns [B:3].
        /// </summary>
        public static List<KeyValuePair<string, string>> UpdateTranslations(TranslateCondition translateCondition,
            IList<KeyValuePair<string, string>> productDefinedTranslations, bool overwrite = false)
        {
            List<KeyValuePair<string, string>> newProductDefinedTranslations =
                new List<KeyValuePair<string, string>>();
            if (productDefinedTranslations != null)
            {
                foreach (KeyValuePair<string, string> pair in productDefinedTranslations)
                {
                    if (!string.IsNullOrEmpty(pair.Key))
                    {
                        if (overwrite || !translateCondition.TranslationDictionary.ContainsKey(pair.Key))
                        {
                            translateCondition.TranslationDictionary[pair.Key] = pair.Value;
                            newProductDefinedTranslations.Add(pair);
                        }
                    }
                }
            }
            return newProductDefinedTranslations;
        }
        /// <summary>
        /// Product entries are applied first and redirects second, so a redirect can copy a
        /// product-supplied value.
        /// </summary>
        private static void UpdateProductSpecifiedTranslations(TranslateCondition translateCondition,
            IList<KeyValuePair<string, string>> productDefinedTranslations,
            IList<KeyValuePair<string, string>> productRedirectTranslations = null)
        {
            if (productDefinedTranslations != null)
            {
                UpdateTranslations(translateCondition, productDefinedTranslations, true);
            }
            if (productRedirectTranslations != null)
            {
                // Each redirect sets Key to the current text of the Value key, but only if that
                // key exists. Redirects run in list order, so one can copy the result of an
                // earlier one. Example: table {Save:'Save'} with redirect (Store, Save) adds
                // Store:'Save'.
                foreach (KeyValuePair<string, string> pair in productRedirectTranslations)
                {
                    if (!String.IsNullOrEmpty(pair.Key) && translateCondition.TranslationDictionary.ContainsKey(pair.Value))
                    {
                        translateCondition.TranslationDictionary[pair.Key] =
                            translateCondition.TranslationDictionary[pair.Value];
                    }
                }
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for null or empty input, and returns English for unmapped
        /// codes. The lookup lower-cases the code, so 'DE-de' finds German through the default
        /// table.
        /// </summary>
        public static string ConvertCultureToLanguage(string cultureName)
        {
            if (string.IsNullOrEmpty(cultureName))
            {
                throw new ArgumentNullException("cultureName");
            }
            if (!CultureToLanguage.TryGetValue(cultureName.ToLower(), out string languageName))
            {
                languageName = EnglishName;
            }
            return languageName;
        }
        /// <summary>
        /// Throws ArgumentNullException for null or empty input; an unknown language yields en-US.
        /// </summary>
        public static CultureInfo ConvertLanguageToCulture(string languge)
        {
            if (string.IsNullOrEmpty(languge))
            {
                throw new ArgumentNullException("languge");
            }
            if (!LanguageToCulture.TryGetValue(languge.ToLower(), out string culturename))
            {
                culturename = "en-US";
            }
            return new CultureInfo(culturename);
        }

        /// <summary>
        /// Throws for null or for the invariant culture. If the culture's name is not among the
        /// DisplayRegionNames values, it climbs the Parent chain to the last culture before the
        /// invariant one and returns that culture's native name. For example, de-DE becomes de.
        /// </summary>
        public static string GetCultureNativeName(CultureInfo culture)
        {
            if (culture == null || Equals(culture, CultureInfo.InvariantCulture))
            {
                throw new InvalidOperationException("Can't parse culture native name");
            }
            //Some of culture name can't be direct mapped DisplayRegoinNames, need to find culture and it's parent before CultureInfo.Invariant
            if (!DisplayRegionNames.ContainsValue(culture.Name))
            {
                while (!Equals(culture.Parent, CultureInfo.InvariantCulture))
                {
                    culture = culture.Parent;
                }
            }
            return culture.NativeName;
        }
        /// <summary>
        /// Files that don't exist are skipped, and a file that fails to load or parse is logged and
        /// skipped so the rest still load. Later files overwrite earlier ones per key. This is how
        /// a language file overrides the English base loaded before it.
        /// </summary>
        public static void LoadTranslateFile(Dictionary<string, string> translation, params string[] files)
        {
            if (files != null && files.Length > 0)
            {
                foreach (var file in files)
                {
                    if (VPFile.Exists(file))
                    {
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.LoadXmlDoc(file);
                            if (doc.DocumentElement != null)
                            {
                                // The first query finds LocaleItem nodes under any Section; the
                                // second finds LocaleItem nodes directly under the root. The
                                // second set is applied last, so it wins for a shared key.
                                XmlNodeList nodes = doc.DocumentElement.SelectNodes("//Section/LocaleItem");
                                XmlNodeList noSectionNodes = doc.DocumentElement.SelectNodes("./LocaleItem");
                                ProcessNodes(nodes, translation);
                                ProcessNodes(noSectionNodes, translation);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLineError("Translation dictionary :{0} load failed.{1}", file, ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps each node's key attribute to its inner text, overwriting any earlier entry for that
        /// key.
        /// </summary>
        public static void ProcessNodes(XmlNodeList nodes, Dictionary<string, string> translation)
        {
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    if (node.Attributes != null)
                    {
                        string key = node.Attributes["key"].Value;
                        string value = node.InnerText;
                        // The literal text \r\n (backslash, r, backslash, n) in a value becomes
                        // Environment.NewLine.
                        if (!String.IsNullOrEmpty(value) && value.Contains(@"\r\n"))
                        {
                            value = value.Replace(@"\r\n", Environment.NewLine);
                        }
                        translation[key] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike LoadTranslateFile, this reads only LocaleItem nodes directly under the root.
        /// Entries from all files are gathered first, with later files winning; then only keys
        /// missing from the target are added. Text already in the target is therefore never
        /// replaced.
        /// </summary>
        public static void LoadExternalPluginTranslateFile(Dictionary<string, string> translation, params string[] files)
        {
            Dictionary<string, string> translationTemp = new Dictionary<string, string>();
            if (files != null && files.Length > 0)
            {
                foreach (var file in files)
                {
                    if (VPFile.Exists(file))
                    {
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.LoadXmlDoc(file);
                            if (doc.DocumentElement != null)
                            {
                                XmlNodeList noSectionNodes = doc.DocumentElement.SelectNodes("./LocaleItem");
                                if (noSectionNodes != null)
                                {
                                    foreach (XmlNode node in noSectionNodes)
                                    {
                                        if (node.Attributes != null)
                                        {
                                            string key = node.Attributes["key"].Value;
                                            string value = node.InnerText;
                                            if (!String.IsNullOrEmpty(value) && value.Contains(@"\r\n"))
                                            {
                                                value = value.Replace(@"\r\n", Environment.NewLine);
                                            }
                                            translationTemp[key] = value;
                                        }

                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLineError("Translation dictionary of external pluing :{0} load failed.{1}", file, ex);
                        }
                    }
                }
                foreach (KeyValuePair<string, string> _kvp in translationTemp)
                {
                    if (!translation.ContainsKey(_kvp.Key))
                    {
                        translation[_kvp.Key] = _kvp.Value;
                    }
                }
            }
        }
        /// <summary>
        /// Works like the string[] overload, but over lists of paths, all gathered into one
        /// temporary table. Initialize passes the English list and then the language list, so
        /// plugin text for the language beats plugin English text. Entries already loaded from the
        /// main folder still win over both.
        /// </summary>
        public static void LoadExternalPluginTranslateFile(Dictionary<string, string> translation, params List<string>[] files)
        {
            Dictionary<string, string> translationTemp = new Dictionary<string, string>();
            if (files != null && files.Length > 0)
            {
                foreach (var file in files)
                {
                    foreach (var _file in file)
                    {
                        if (VPFile.Exists(_file))
                        {
                            try
                            {
                                XmlDocument doc = new XmlDocument();
                                doc.LoadXmlDoc(_file);
                                if (doc.DocumentElement != null)
                                {
                                    XmlNodeList noSectionNodes = doc.DocumentElement.SelectNodes("./LocaleItem");
                                    if (noSectionNodes != null)
                                    {
                                        foreach (XmlNode node in noSectionNodes)
                                        {
                                            if (node.Attributes != null)
                                            {
                                                string key = node.Attributes["key"].Value;
                                                string value = node.InnerText;
                                                if (!String.IsNullOrEmpty(value) && value.Contains(@"\r\n"))
                                                {
                                                    value = value.Replace(@"\r\n", Environment.NewLine);
                                                }
                                                translationTemp[key] = value;
                                            }

                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.WriteLineError("Translation dictionary of external pluing :{0} load failed.{1}", _file, ex);
                            }
                        }
                    }

                }
                foreach (KeyValuePair<string, string> _kvp in translationTemp)
                {
                    if (!translation.ContainsKey(_kvp.Key))
                    {
                        translation[_kvp.Key] = _kvp.Value;
                    }
                }
            }
        }


        /// <summary>
        /// Loads extra files into the current language's table with overwrite semantics, so a
        /// current language must already be set.
        /// </summary>
        public static void LoadExtensionFile(params string[] files)
        {
            LoadTranslateFile(TranslationDictionary, files);
        }



        /// <summary>
        /// An empty key gives an empty string. Without bilingual, a missing or empty translation
        /// gives the key itself if ignoreWhiteSpace is true, otherwise an empty string. With
        /// bilingual, ignoreWhiteSpace is ignored: the result is the bilingual text only if it
        /// exists and differs from the primary text, otherwise an empty string. Example: primary
        /// 'Abbrechen' and bilingual 'Cancel' give 'Cancel'; if both were 'Abbrechen' the result is
        /// ''.
        /// </summary>
        public static string Translate(this string key, bool ignoreWhiteSpace = true, bool bilingual = false)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            if (!TranslationDictionary.TryGetValue(key, out string value))
            {
                value = string.Empty;
            }
            if (bilingual)
            {
                if (BilingualTranslationDictionary.TryGetValue(key, out string bilingualValue) &&
                    !string.Equals(value, bilingualValue))
                {
                    value = bilingualValue;
                }
                else
                {
                    value = String.Empty;
                }
            }
            else if (string.IsNullOrEmpty(value) && ignoreWhiteSpace)
            {
                value = key;
            }
            return value;
        }

        /// <summary>
        /// Passes ignoreWhiteSpace false, so an untranslated key yields an empty string instead of
        /// the key.
        /// </summary>
        public static string GetTranslation(string key, bool bilingual = false)
        {
            return Translate(key, false, bilingual);
        }
        /// <summary>
        /// GetTranslation(key, false) binds to the bool overload, so the format string is the plain
        /// translation, which is empty for a missing key. A call with a single bool argument, such
        /// as GetTranslation(k, true), also binds to the bool overload rather than to this one.
        /// </summary>
        public static string GetTranslation(string key, params object[] args)
        {
            return string.Format(GetTranslation(key, false), args);
        }

        #endregion

        #endregion Public Method

        #region Private Method

        /// <summary>
        /// Loads one condition in this order: the English base for non-English languages, then the
        /// language file from the main folder, then plugin files, which only add missing keys. If
        /// BilingualMapping names a different language for this one (looked up lower-cased), that
        /// language's files are loaded into the separate bilingual table.
        /// </summary>
        private static void Initialize(TranslateCondition condition)
        {
            string languageName = condition.LanguageName;
            string fullPath = GetLocaleFileFullPath(languageName);
            List<string> fullPathList = GetLocaleFileFullPathExternalPlugin(languageName);

            string basefullPath = string.Empty;
            List<string> basefullPathList = new List<string>();
            // English needs no base, so for it the base path stays empty and the base plugin list
            // has no entries.
            if (languageName != EnglishName)
            {
                basefullPath = GetLocaleFileFullPath(EnglishName);
                basefullPathList = GetLocaleFileFullPathExternalPlugin(EnglishName);
            }

            LoadTranslateFile(condition.TranslationDictionary, basefullPath, fullPath);
            LoadExternalPluginTranslateFile(condition.TranslationDictionary, basefullPathList, fullPathList);


            string bilingual;
            if (BilingualMapping.TryGetValue(languageName.ToLower(), out bilingual))
            {
                if (!string.IsNullOrEmpty(bilingual) && !string.Equals(languageName, bilingual))
                {
                    // Bilingual is set only when a matching file exists in the main folder or in
                    // some plugin folder. Otherwise it stays null.
                    string bilingualFullPath = Path.Combine(LanguagesFolder, bilingual + ".xml");
                    if (VPFile.Exists(bilingualFullPath))
                    {
                        condition.Bilingual = bilingual;
                        LoadTranslateFile(condition.BilingualTranslationDictionary, bilingualFullPath);
                    }
                    // Each plugin folder is merged in its own call, so a key already present from
                    // the main file or from an earlier folder keeps that text.
                    foreach (var iFolder in LanguagesFoldersExternalPlugin)
                    {
                        string bilingualFullPathExternalPlugin = Path.Combine(iFolder, bilingual + ".xml");
                        if (VPFile.Exists(bilingualFullPathExternalPlugin))
                        {
                            condition.Bilingual = bilingual;
                            LoadExternalPluginTranslateFile(condition.BilingualTranslationDictionary,
                                 bilingualFullPathExternalPlugin);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies every source pair into target, overwriting existing keys. Does nothing if either
        /// dictionary is null.
        /// </summary>
        private static void AddRange(this Dictionary<string, string> target, Dictionary<string, string> source)
        {
            if (target != null && source != null)
            {
                foreach (KeyValuePair<string, string> _kvp in source)
                {
                    target[_kvp.Key] = _kvp.Value;
                }
            }
        }

        #endregion Private Method

        #region Private Attribute

        /// <summary>
        /// Reads through CurrentTranslateCondition, which is null until SetCurrentLanguage runs, so
        /// a lookup before then throws NullReferenceException.
        /// </summary>
        private static Dictionary<string, string> TranslationDictionary
        {
            get { return CurrentTranslateCondition.TranslationDictionary; }
        }

        private static Dictionary<string, string> BilingualTranslationDictionary
        {
            get { return CurrentTranslateCondition.BilingualTranslationDictionary; }
        }
        private static readonly Dictionary<string, string> LanguageToCulture = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> CultureToLanguage = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> DisplayRegionNames = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> BilingualMapping = new Dictionary<string, string>();

        /// <summary>
        /// Resolved once, at type initialization, from RootPath and the configured PathManager
        /// setting, which has a relative default.
        /// </summary>
        private static readonly string LanguagesFolder = Path.Combine(ServiceManager.RootPath,
            ResourceManager.GetValue("PathManager", "LanguagesFolder", @"..\etc\Language"));

        /// <summary>
        /// Filled once by the static constructor. Its order decides which plugin's text wins for a
        /// shared key.
        /// </summary>
        private static readonly List<string> LanguagesFoldersExternalPlugin = new List<string>();


        /// <summary>
        /// Ignores case, so SetCurrentLanguage("german") finds a condition registered as "German".
        /// </summary>
        private static readonly Dictionary<string, TranslateCondition> TranslateConditions = new Dictionary<string, TranslateCondition>(StringComparer.OrdinalIgnoreCase);

        #endregion Private Attribute

        #region constructor

        /// <summary>
        /// Scans each immediate subfolder of the configured plugin folder and records that
        /// subfolder's Language folder only if it exists. This runs once, so plugin folders added
        /// later are not seen.
        /// </summary>
        static TranslateHelper()
        {
            string fullPath = Path.Combine(ServiceManager.RootPath,ResourceManager.AppSettings("Path", "ExternalPluginFolder", "../ExternalPlugin/"));
            if (Directory.Exists(fullPath))
            {
                foreach (string directory in Directory.GetDirectories(fullPath,"*"))
                {                
                    string localeFolder = Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "ExternalPluginFolder", "../ExternalPlugin/"), directory, "Language");
                    if (Directory.Exists(localeFolder))
                    {
                        LanguagesFoldersExternalPlugin.Add(localeFolder);
                    }

                }
            }

        }
        #endregion constructor
    }

    /// <summary>
    /// Holds one language's state: the primary table and the bilingual table, both created empty.
    /// Bilingual stays null unless a bilingual file was loaded.
    /// </summary>
    [Serializable]
    public class TranslateCondition
    {
        #region public attribute
        public string LanguageName { get; }
        public string Bilingual { get; set; }
        public Dictionary<string, string> TranslationDictionary { get; set; }

        public Dictionary<string, string> BilingualTranslationDictionary { get; set; }

        #endregion public attribute


        #region constructor
        public TranslateCondition(string languageName)
        {
            LanguageName = languageName;
            TranslationDictionary = new Dictionary<string, string>();
            BilingualTranslationDictionary = new Dictionary<string, string>();
        }
        #endregion constructor
    }
}

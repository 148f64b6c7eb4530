/*
 * Builds the in-memory system settings from files and applies saved changes back to them.
 * LoadParameters reads the meta table and the default values, lets an optional user meta table
 * replace individual metas, and turns each meta into a typed parameter. It then applies product
 * defaults from ResourceManager and overlays the user values file last, so user values win. The
 * constructor must build the list before InitializeLanguage, which reads Parameters. Saving writes
 * changed parameters, or user-defined meta values, as sectioned key/value text. Readers get values
 * as strings, typed values or raw parameter objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Common;
using DALMELIO.Models.Base.ParamMetas;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Services.SystemServices;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.SystemService
{
    [Serializable]
    public class SystemSettingManagerImpl : ISystemSettingManager, ISystemSettingValues, IPostInitialize
    {
        #region Fields

        /// <summary>
        /// The one parameter store, created in the constructor. ReloadParameters changes these
        /// parameters in place instead of replacing the list, and Parameters exposes this same
        /// instance.
        /// </summary>
        private NamedList<ParameterBase> _parameters;

        #endregion

        #region Properties

        /// <summary>
        /// The meta and default-value files are resolved against a sibling etc folder of RootPath.
        /// The user copies live under UserDefinedPath, where the values file is systemsetting2.ini
        /// rather than systemsetting.ini.
        /// </summary>
        private string MetaFilePath => Path.Combine(ServiceManager.RootPath, "../etc/systemsetting/systemsetting.tbl");
        private string UserDefinedMetaFilePath => Path.Combine(ServiceManager.UserDefinedPath, @"systemsetting/systemsetting.tbl");
        private string DefaultValuesFilePath => Path.Combine(ServiceManager.RootPath, "../etc/systemsetting/systemsetting.ini");
        private string UserDefinedValuesFilePath => Path.Combine(ServiceManager.UserDefinedPath, @"systemsetting/systemsetting2.ini");
        private string NationalLanguageSupportFilePath => Path.Combine(ServiceManager.RootPath, @"../etc/systemsetting/NationalLanguageSupport.ini");

        #endregion

        #region Ctor and finalizer

        public SystemSettingManagerImpl()
        {
            // Must run before InitializeLanguage, because that method reads the Language parameter
            // through Parameters.
            _parameters = LoadParameters();
            InitializeLanguage();
        }
        #endregion
        #region API

        public NamedList<ParameterBase> LoadParameters()
        {
            // Both the meta table and the default values are required. Without either one the
            // constructor throws and no manager is created.
            if (!VPFile.Exists(MetaFilePath) || !VPFile.Exists(DefaultValuesFilePath))
            {
                Logger.WriteLineError("Not find configuration file {0}", MetaFilePath);
                throw new NotSupportedException("System setting configuration not found!");
            }

            var parameters = new NamedList<ParameterBase>();
            var loader = new ParameterMetaLoader();

            using (FileStream fsM = new VPFileStream(MetaFilePath, FileMode.Open))
            {

                var sectionList = loader.LoadParamMetas(fsM);
                // Stays null when there is no user meta file; InitializeUserDefinedValues handles
                // that with a null-conditional lookup.
                List<ParamMetaSection> userMetaSections = null;
                if (VPFile.Exists(UserDefinedMetaFilePath))
                {
                    using (FileStream fsUM = new VPFileStream(UserDefinedMetaFilePath, FileMode.Open))
                    {
                        userMetaSections = loader.LoadParamMetas(fsUM);
                    }
                }

                using (FileStream fsF = new VPFileStream(DefaultValuesFilePath, FileMode.Open))
                {
                    var defaultValues = loader.LoadDefaultValues(fsF, true);
                    InitializeUserDefinedValues(sectionList, userMetaSections, defaultValues, parameters);
                    UpdateProductSpecifiedValues(parameters);
                }

                // A missing or unreadable user values file is tolerated here;
                // UpdateUserDefinedValues logs the error and keeps the defaults.
                UpdateUserDefinedValues(parameters, loader, UserDefinedValuesFilePath);
            }

            return parameters;
        }

        /// <summary>
        ///     Update product difference default values.
        /// </summary>
        /// <param name="parameters"></param>
        private void UpdateProductSpecifiedValues(NamedList<ParameterBase> parameters)
        {
            //UseSimpleUIAsDefault
            var simpleUi = parameters.TryGetItem("SimpleUI") as BoolParameter;
            // The product default is applied only when it differs from the value loaded from the
            // ini. The bool is formatted as "True" or "False" for the token.
            if (simpleUi != null)
            {
                var useSimpleUIAsDefault = ResourceManager.GetValue("Product-GeneralSpecification", "UseSimpleUIAsDefault", false);
                if (simpleUi.Value != useSimpleUIAsDefault)
                {
                    simpleUi.SetDefaultInformation(new DefaultValueToken(simpleUi.Name, $"{useSimpleUIAsDefault}", simpleUi.Meta.Section, ParameterMetaPriorities.ProductDefault));
                }
            }

            //Language
            var language = parameters.TryGetItem("Language") as StringParameter;
            if (language != null)
            {
                var value = language.Value;
                var languageMeta = language.Meta as EnumMeta;
                if (languageMeta != null)
                {
                    //HideUiLanguage
                    var hideUiLanguage = ResourceManager.GetValue("Product-OptionalFeatures", "HideUiLanguage", 0);
                    // Languages are hidden only when HideUiLanguage equals exactly 1 and
                    // NeedHideLanguages is a non-empty comma list.
                    if (1 == hideUiLanguage)
                    {
                        var needHideLanguages = ResourceManager.GetValue("Product-GeneralSpecification", "NeedHideLanguages", "");
                        if (!string.IsNullOrEmpty(needHideLanguages))
                        {
                            Logger.ForceWriteLine("Removed languages:{0}", needHideLanguages);
                            // Example: Values {English, Chinese, Vietnamese} with
                            // "Chinese,,Vietnamese" gives two names after empty entries are
                            // dropped. That leaves {English}, and since 1 != 3 the enum is
                            // narrowed. Names not in the enum are ignored by Remove, and if
                            // nothing was removed Update is skipped.
                            var strLanguages = needHideLanguages.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            if (strLanguages.Length > 0)
                            {
                                var availableLanguages = new List<string>(languageMeta.Values);
                                foreach (var strLanguage in strLanguages)
                                {
                                    availableLanguages.Remove(strLanguage);
                                }

                                if (availableLanguages.Count != languageMeta.Values.Length)
                                {
                                    //Hide some languages.
                                    languageMeta.Update(availableLanguages.ToArray());
                                }
                            }
                        }
                    }
                }

                //DefaultLanguage
                var strDefaultLanguage = ResourceManager.GetValue("Product-GeneralSpecification", "DefaultLanguage", value);
                if (languageMeta != null && !languageMeta.Values.Contains(strDefaultLanguage))
                {
                    strDefaultLanguage = languageMeta.Values.FirstOrDefault();
                }

                if (language.Value != strDefaultLanguage)
                {
                    language.SetDefaultInformation(new DefaultValueToken(language.Name, strDefaultLanguage, language.Meta.Section, ParameterMetaPriorities.ProductDefault));
                    Logger.ForceWriteLine("Redirect default language to :{0}", strDefaultLanguage);
                }
            }
        }

        /// <summary>
        /// Parses enumMetaStr into a meta and, when it is an EnumMeta with at least one value,
        /// replaces the parameter's enum values. It then sets a ProductDefault default: when
        /// defaultValue equals the emptyDefaultValue marker it keeps the current value, and a value
        /// missing from the enum becomes the first enum value. A null parameter does nothing, and
        /// exceptions are logged and swallowed.
        /// </summary>
        private void UpdateEnumMetaAndDefaultValue(StringParameter parameter, string enumMetaStr, string defaultValue, string emptyDefaultValue)
        {
            if (parameter != null)
            {
                try
                {
                    var languageMeta = parameter.Meta as EnumMeta;
                    if (languageMeta != null)
                    {
                        var expectLanguage = ParamMetaSection.CreateMeta(enumMetaStr, null);
                        var enumMeta = expectLanguage as EnumMeta;

                        if (enumMeta != null)
                        {
                            if (enumMeta.Values.Length > 0)
                            {
                                //Hide some languages.
                                languageMeta.Update(enumMeta.Values);
                            }
                        }

                        var strDefaultLanguage = defaultValue == emptyDefaultValue ? parameter.Value : defaultValue;
                        if (!languageMeta.Values.Contains(strDefaultLanguage))
                        {
                            strDefaultLanguage = languageMeta.Values.FirstOrDefault();
                        }

                        if (parameter.Value != strDefaultLanguage)
                        {
                            parameter.SetDefaultInformation(new DefaultValueToken(parameter.Name, strDefaultLanguage, parameter.Meta.Section, ParameterMetaPriorities.ProductDefault));
                            Logger.ForceWriteLine("Redirect default {0} to :{1}", parameter.Name, strDefaultLanguage);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("Failed update {0}.ex:{1}", parameter.Name, ex);
                }
            }
        }

        private void InitializeUserDefinedValues(IEnumerable<ParamMetaSection> sections, IEnumerable<ParamMetaSection> userMetaSections, List<ParamDefaultValueSection> paramDefaultValueSections, NamedList<ParameterBase> parameters)
        {
            foreach (var paramMetaSection in sections)
            {
                foreach (var paramMeta in paramMetaSection.Params)
                {
                    try
                    {
                        // The section is matched by the meta's Section and the key by its Name. If
                        // either is missing, Find returns null and the chain throws. The catch
                        // below logs and rethrows that error, so every meta entry needs a default
                        // value or the whole load fails.
                        var defaultValue = paramDefaultValueSections.Find(x => x.Name == paramMeta.Section)
                            .Parameters.Find(x => x.Key == paramMeta.Name)
                            .Value;


                        // A user meta section is matched by the section name, and within it a meta
                        // by parameter name. A meta with no user counterpart keeps the original.
                        var paramMetaSectionUser = userMetaSections?.FirstOrDefault(x => x.Name == paramMetaSection.Name);

                        var paraMeta = paramMeta;

                        if (paramMetaSectionUser != null)
                        {
                            paraMeta = paramMetaSectionUser.Params.Find(x => x.Name == paramMeta.Name) ?? paramMeta;
                        }

                        // Range metas become float parameters, enum and string metas become string
                        // parameters, and bool metas become bool parameters. Any other meta type
                        // is skipped without a parameter or an error. float.Parse and bool.Parse
                        // throw on bad text, which also aborts the load.
                        if (paraMeta is IRangeMeta)
                        {
                            var floatParameter = new FloatParameter(paraMeta) { Name = paraMeta.Name };
                            floatParameter.Value = float.Parse(defaultValue);
                            floatParameter.SetDefaultInformation(new DefaultValueToken(paraMeta.Name, defaultValue, paraMeta.Section, ParameterMetaPriorities.Root));
                            parameters.Add(floatParameter);
                        }
                        else if (paraMeta is EnumMeta || paraMeta is StringMeta)
                        {
                            var stringParameter = new StringParameter(paraMeta) { Name = paraMeta.Name };
                            stringParameter.Value = defaultValue;
                            stringParameter.SetDefaultInformation(new DefaultValueToken(paraMeta.Name, defaultValue, paraMeta.Section, ParameterMetaPriorities.Root));
                            parameters.Add(stringParameter);
                        }
                        else if (paraMeta is BoolMeta)
                        {
                            var boolParameter = new BoolParameter(paraMeta) { Name = paraMeta.Name };
                            boolParameter.Value = bool.Parse(defaultValue);
                            boolParameter.SetDefaultInformation(new DefaultValueToken(paraMeta.Name, defaultValue, paraMeta.Section, ParameterMetaPriorities.Root));
                            parameters.Add(boolParameter);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLineError("ParameterMeta {0} error: {1}", paramMeta.Name, ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a key/value file on top of existing parameters through SetFromString. Parameters
        /// are never added, so unknown keys are ignored.
        /// </summary>
        private void UpdateUserDefinedValues(NamedList<ParameterBase> parameters, ParameterMetaLoader loader, string highPriorityFilePath)
        {
            try
            {
                if (VPFile.Exists(highPriorityFilePath))
                {
                    using (FileStream fs1 = new VPFileStream(highPriorityFilePath, FileMode.Open))
                    {

                        var defaultValues = loader.LoadDefaultValues(fs1, false);

                        // A file section is used only when some parameter has that section name.
                        // Each key in it is then looked up by name across the whole list, not only
                        // inside that section. When the file repeats a section name, Find uses the
                        // first one.
                        foreach (var group in parameters.GroupBy(x => x.Meta.Section))
                        {
                            var section = defaultValues.Find(x => x.Name == group.Key);
                            if (section != null)
                            {
                                foreach (var param in section.Parameters)
                                {
                                    var t = parameters.Find(x => x.Name == param.Key);
                                    t?.SetFromString(param.Value);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("System setting - UpdateFactoryValues exception : {0}", ex.Message);
            }
        }

        public void InitializeLanguage()
        {
            // These fallbacks are used when there is no Language parameter, its value is empty, or
            // its meta is not an enum.
            string language = "English";
            string[] languages = { "English", "Chinese", "Vietnamese" };
            var param = Parameters.TryGetItem("Language") as StringParameter;
            if (param != null && !string.IsNullOrEmpty(param.Value))
            {
                language = param.Value;
            }
            var enumMeta = param?.Meta as EnumMeta;

            if (enumMeta != null)
            {
                languages = enumMeta.Values;
            }

            InitializeNationalLanguageSupport(out var nationalToLanguage, out var bilingualMapping, out var fullNls, out var displayRegionName);

            var spcLanguageData = new Dictionary<string, IDictionary<string, string>>();
            // The specified-translation service is optional. With no service, or a null result, an
            // empty dictionary is passed on.
            var spcSystemSetting = ServiceManager.Instance.GetService<ISpecifiedSystemSettingManager>();
            if (spcSystemSetting != null)
            {
                var specifiedTranslations = spcSystemSetting.LoadSpecifiedTranslations(languages);
                if (specifiedTranslations != null)
                    spcLanguageData.AddRange(specifiedTranslations);
            }

            var productRedirectTerm = ResourceManager.AppSetting("ProductRedirectTerm");

            // Any of the four NLS dictionaries may be null when the file or one of its sections is
            // missing.
            TranslateHelper.Initialize(language, languages, nationalToLanguage, spcLanguageData, productRedirectTerm, bilingualMapping, fullNls, displayRegionName);
        }

        private void InitializeNationalLanguageSupport(out Dictionary<string, string> nationalToLanguage, out Dictionary<string, string> bilingualMapping,
            out Dictionary<string, string> fullNls, out Dictionary<string, string> displayRegionName)
        {
            // Every out parameter is set to null first, so a missing file, a missing section or a
            // parse error returns nulls for the maps that were not filled.
            nationalToLanguage = null; bilingualMapping = null; fullNls = null; displayRegionName = null;
            var nationalLanguageSupportFilePath = NationalLanguageSupportFilePath;
            if (!string.IsNullOrEmpty(nationalLanguageSupportFilePath) && VPFile.Exists(nationalLanguageSupportFilePath))
            {
                try
                {
                    using (Stream stream = new VPFileStream(nationalLanguageSupportFilePath, FileMode.Open))
                    {
                        var loader = new ParameterMetaLoader();
                        var nlsSections = loader.LoadDefaultValues(stream, true);
                        if (nlsSections != null)
                        {
                            // Section names are matched case-insensitively. ToDictionary throws on
                            // a duplicate key, which the catch logs; dictionaries built before
                            // that point are kept.
                            var nlsDefaultValueSection = nlsSections.FirstOrDefault(x => string.Equals(x.Name, "NLS", StringComparison.InvariantCultureIgnoreCase));
                            if (nlsDefaultValueSection != null)
                            {
                                nationalToLanguage = nlsDefaultValueSection.Parameters.ToDictionary(x => x.Key, x => x.Value);
                            }

                            var bilingualDefaultValueSection = nlsSections.FirstOrDefault(x => string.Equals(x.Name, "Bilingual", StringComparison.InvariantCultureIgnoreCase));
                            if (bilingualDefaultValueSection != null)
                            {
                                bilingualMapping = bilingualDefaultValueSection.Parameters.ToDictionary(x => x.Key, x => x.Value);
                            }

                            var fullNlsDefaultValueSection = nlsSections.FirstOrDefault(x => string.Equals(x.Name, "FullNLS", StringComparison.InvariantCultureIgnoreCase));
                            if (fullNlsDefaultValueSection != null)
                            {
                                fullNls = fullNlsDefaultValueSection.Parameters.ToDictionary(x => x.Key, x => x.Value);
                            }

                            var displayRegionNameDefaultValueSection = nlsSections.FirstOrDefault(x => string.Equals(x.Name, "DisplayRegionName", StringComparison.InvariantCultureIgnoreCase));
                            if (displayRegionNameDefaultValueSection != null)
                            {
                                displayRegionName = displayRegionNameDefaultValueSection.Parameters.ToDictionary(x => x.Key, x => x.Value);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.WriteLineError("Failed to parse file {0}. Ex:{1}", nationalLanguageSupportFilePath, e.Message);
                }
            }
        }

        /// <summary>
        /// True when a saved (non-runtime) parameter differs from the default applied to it.
        /// </summary>
        public bool IsParameterValueChanged()
        {
            return Parameters.Any(x => x.ParamValueDirty && !(x is IRuntimeParameter));
        }

        public void SaveModifiedParameters()
        {
            SaveParameters(UserDefinedValuesFilePath, true);
        }

        public void SaveModifiedMetaValues()
        {
            SaveParameters(UserDefinedMetaFilePath, false);
        }

        /// <summary>
        /// With isParameterValue true, the file gets changed parameter values; otherwise it gets
        /// metas' user-defined values. Runtime parameters are excluded in both modes.
        /// </summary>
        public void SaveParameters(string filePath, bool isParameterValue)
        {
            try
            {
                IList<ParameterBase> modifiedParams = null;
                if (isParameterValue)
                {
                    // A dirty parameter is saved only if it also has a default token with a
                    // non-null DefaultValue.
                    modifiedParams = Parameters.FindAll(x => x.Default != null && x.Default.DefaultValue != null && x.ParamValueDirty && !(x is IRuntimeParameter)).ToList();
                }
                else
                {
                    modifiedParams = Parameters.FindAll(x => x.Meta.UserDefinedValue != null && !(x is IRuntimeParameter)).ToList();
                }

                // With nothing to save the target file is deleted, so settings that now match
                // their defaults also drop old overrides.
                if (modifiedParams.Count <= 0)
                {
                    if (VPFile.Exists(filePath))
                        VPFile.Delete(filePath);
                    return;
                }

                var dir = Path.GetDirectoryName(filePath);
                // A path with no directory part returns without writing.
                if (string.IsNullOrEmpty(dir))
                {
                    return;
                }
                VPDirectory.CreateDirectory(dir);

                // FileMode.Create truncates any existing file, and WriteThrough asks the OS to
                // bypass its write cache.
                using (FileStream fs1 = new VPFileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 1024 * 64, FileOptions.WriteThrough))
                {
                    using (var stream = new StreamWriter(fs1))
                    {
                        foreach (var group in modifiedParams.GroupBy(x => x.Meta.Section))
                        {
                            // Output example: "[Display]", then "\tSimpleUI = True" for each
                            // parameter, then a blank line. This is the same section/key form that
                            // UpdateUserDefinedValues reads back.
                            stream.WriteLine("[{0}]", group.Key);
                            foreach (var param in group)
                            {
                                var value = isParameterValue ? param.GetAsString() : param.Meta.UserDefinedValue;
                                stream.WriteLine("\t{0} = {1}", param.Meta.Name, value);
                            }

                            stream.WriteLine();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, so a caller cannot tell whether the file was
                // written.
                Logger.WriteLineError("{0}", ex);
            }
        }

        /// <summary>
        /// Only the user values file is removed. The in-memory parameters and the user meta file
        /// are left unchanged.
        /// </summary>
        public void RestoreSettingParametersToFactory()
        {
            if (VPFile.Exists(UserDefinedValuesFilePath))
                VPFile.Delete(UserDefinedValuesFilePath);
        }

        public string ParseUserFolderPath(string feature)
        {
            return Path.Combine(ServiceManager.UserDefinedPath, feature);
        }

        /// <summary>
        /// Returns true when there are no subscribers. If a handler throws, later handlers are not
        /// called and the method returns false.
        /// </summary>
        public bool RaiseForceSaveModified()
        {
            try
            {
                ForceSaveModified?.Invoke(null, new EventArgs());
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Interface: IPostInitialize

        void IPostInitialize.PostInitialize()
        {

        }

        #endregion

        #region Interface ISystemSettingValues

        /// <summary>
        /// An unknown name gives an empty string, not null.
        /// </summary>
        string ISystemSettingValues.GetParameterValue(string parameterName)
        {
            var parameter = Parameters.TryGetItem(parameterName);
            return parameter != null ? parameter.GetAsString() : string.Empty;
        }

        /// <summary>
        /// Example: a stored "1" read as bool gives true through the 0/1 shortcut, while "True"
        /// goes through Convert.ChangeType. Enum names are parsed case-insensitively, and other
        /// types are converted with the invariant culture. A failed conversion, such as "abc" as
        /// int, is logged and returns defaultValue, as does a missing key.
        /// </summary>
        public T GetParameterValue<T>(string key, T defaultValue)
        {
            var param = Parameters.TryGetItem(key);
            if (param != null)
            {
                var strParamValue = param.GetAsString();
                var type = typeof(T);
                if (type == typeof(string))
                {
                    return (T)(object)strParamValue;
                }

                if (type == typeof(bool))
                {
                    //Convert int to bool
                    if (strParamValue == "0" || strParamValue == "1")
                    {
                        return (T)(object)(strParamValue == "0" ? false : true);
                    }
                }

                try
                {
                    if (type.IsEnum)
                    {
                        return (T)Enum.Parse(type, strParamValue, true);
                    }

                    return (T)Convert.ChangeType(strParamValue, type, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    Logger.WriteLineError("Failed to convert value. {0}:{1}->value:{2}, default:{3}",
                        "systemSetting", key, strParamValue, defaultValue);
                    return defaultValue;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns the ParameterBase itself, or null for an unknown name.
        /// </summary>
        object ISystemSettingValues.GetParameter(string parameterName)
        {
            return Parameters.TryGetItem(parameterName);
        }
        #endregion

        /// <summary>
        /// Reapplies the default ini and then the user values file to the existing parameters.
        /// Metas, product defaults and the parameter set are not rebuilt. The user values are
        /// applied last, so they win.
        /// </summary>
        public void ReloadParameters()
        {
            Logger.ForceWriteLine("devuser ReloadParameters().");
            var loader = new ParameterMetaLoader();
            UpdateUserDefinedValues(_parameters, loader, DefaultValuesFilePath);
            UpdateUserDefinedValues(_parameters, loader, UserDefinedValuesFilePath);
        }

        /// <summary>
        /// Raised only by RaiseForceSaveModified, with a null sender.
        /// </summary>
        public event EventHandler ForceSaveModified;

        public NamedList<ParameterBase> Parameters => _parameters;

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool SetProcessPreferredUILanguages(
        uint dwFlags,
        string pwszLanguagesBuffer,
        out int pulNumLanguages);
    }
}

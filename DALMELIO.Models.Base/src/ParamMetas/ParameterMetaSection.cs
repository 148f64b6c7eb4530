/*
 * Stores parameter metadata and default values under a root folder, grouped first by priority and
 * then by a string key, and merges default values across priorities. GetUpdatedDefaults reads the
 * levels from GlobalApp down to Root and keeps the first value found for each name.
 * MergeDefaultValues and MergeMetas send each section to the common set when its Root level holds
 * that section, and otherwise to the mode-specific set. ParameterMetasManager creates one
 * ParameterMetas per mode folder on first use and caches it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.ParamMetas
{
    /// <summary>
    /// Maps a key to the sections stored under it; GetKey gives the Root level the empty key.
    /// </summary>
    internal class AppParamMetaSectionMap : Dictionary<string, List<ParamMetaSection>>
    {
    }

    internal class AppParamDefaultValueSectionMap : Dictionary<string, List<ParamDefaultValueSection>>
    {
    }

    /// <summary>
    /// Compares metas by Name alone with ordinal string equality; a null Name throws in
    /// GetHashCode.
    /// </summary>
    internal class MetaNameComparer : IEqualityComparer<ParameterMeta>
    {
        public bool Equals(ParameterMeta x, ParameterMeta y)
        {
            return x.Name == y.Name;
        }

        public int GetHashCode(ParameterMeta obj)
        {
            return obj.Name.GetHashCode();
        }
    }

    public class ParameterMetas : IParameterMetas
    {
        private string _rootPath;
        private Dictionary<ParameterMetaPriority, AppParamDefaultValueSectionMap> _defaultValueMap =
            new Dictionary<ParameterMetaPriority, AppParamDefaultValueSectionMap>();

        private Dictionary<ParameterMetaPriority, AppParamMetaSectionMap> _map =
            new Dictionary<ParameterMetaPriority, AppParamMetaSectionMap>();

        public ParameterMetas(string rootPath)
        {
            _rootPath = rootPath;
        }

        /// <summary>
        /// True only when the Root level has a list under the empty key and that list holds a
        /// section with this name.
        /// </summary>
        private bool ContainsSectionInRoot(string sectionName)
        {
            AppParamMetaSectionMap sectionMap = null;
            if (_map.TryGetValue(ParameterMetaPriorities.Root, out sectionMap))
            {
                List<ParamMetaSection> sectionList = null;
                if (sectionMap.TryGetValue(string.Empty, out sectionList)
                    && sectionList.Find(x => x.Name == sectionName) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a new section object on every call, so callers can change its Params without
        /// touching stored sections.
        /// </summary>
        public ParamMetaSection GetUpdatedParameters(string sectionName)
        {
            var defines = new Dictionary<string, ParameterMeta>();

            var metaSection = new ParamMetaSection(sectionName);

            metaSection.Params.AddRange(defines.Values);
            return metaSection;
        }

        /// <summary>
        /// Earlier calls win because UpdateDefaultValue never overwrites a name, so GlobalApp takes
        /// precedence over ProbeApp, Probe and Root.
        /// </summary>
        public void GetUpdatedDefaults(Dictionary<string, DefaultValueToken> defaultValues,string sectionName)
        {
            UpdateDefaultValue(sectionName, defaultValues, ParameterMetaPriorities.GlobalApp);
            UpdateDefaultValue(sectionName, defaultValues, ParameterMetaPriorities.ProbeApp);
            UpdateDefaultValue(sectionName, defaultValues, ParameterMetaPriorities.Probe);
            UpdateDefaultValue(sectionName, defaultValues, ParameterMetaPriorities.Root);
        }

        /// <summary>
        /// Returns one section per requested name, in the same order; parameterMetas must not be
        /// null whenever a name is missing from the common Root level.
        /// </summary>
        public static List<ParamMetaSection> MergeMetas(ParameterMetas commonMetas, ParameterMetas parameterMetas, string[] sectionNames)
        {
            List<ParamMetaSection> parameters = new List<ParamMetaSection>();
            foreach (var name in sectionNames)
            {
                ParamMetaSection section;
                if (commonMetas != null && commonMetas.ContainsSectionInRoot(name))
                {
                    section = commonMetas.GetUpdatedParameters(name);
                }
                else
                {
                    section = parameterMetas.GetUpdatedParameters(name);
                }
                parameters.Add(section);
            }
            return parameters;
        }

        /// <summary>
        /// One dictionary is shared by all sections, so when sections A and B both give gain, the
        /// value from the section listed first is kept.
        /// </summary>
        public static Dictionary<string, DefaultValueToken> MergeDefaultValues(ParameterMetas commonMetas, ParameterMetas parameterMetas, string[] sectionNames)
        {
            Dictionary<string,DefaultValueToken> defaultValues = new Dictionary<string, DefaultValueToken>();

            foreach (var name in sectionNames)
            {
                if (commonMetas != null && commonMetas.ContainsSectionInRoot(name))
                {
                    commonMetas.GetUpdatedDefaults(defaultValues, name);
                }
                else
                {
                    parameterMetas.GetUpdatedDefaults(defaultValues, name);
                }
            }

            return defaultValues;
        }

        /// <summary>
        /// Reads only the first section with a matching name and adds a token, carrying the name,
        /// value, section and priority, for each name not yet present.
        /// </summary>
        private void UpdateDefaultValue(string section,Dictionary<string,DefaultValueToken> defaultValues, ParameterMetaPriority priority)
        {
            AppParamDefaultValueSectionMap sectionMap = null;
            List<ParamDefaultValueSection> _sections = null;
            if (_defaultValueMap.TryGetValue(priority, out sectionMap) &&
                sectionMap.TryGetValue(GetKey(priority), out _sections))
            {
                var info = _sections.FirstOrDefault(match => match.Name == section);
                if (info != null)
                {
                    foreach (var defaultValue in info.Parameters)
                    {
                        if (defaultValues.ContainsKey(defaultValue.Key) == false)
                        {
                            defaultValues[defaultValue.Key] =
                                new DefaultValueToken(defaultValue.Key, defaultValue.Value, info.Name, priority);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Copies the params of the first matching section at this priority into definitions,
        /// keeping any name already there.
        /// </summary>
        private void GenerateSection(string sectionName, Dictionary<string, ParameterMeta> definitions, ParameterMetaPriority priority)
        {
            AppParamMetaSectionMap sectionMap = null;
            List<ParamMetaSection> _sections = null;
            if (_map.TryGetValue(priority, out sectionMap) &&
                sectionMap.TryGetValue(GetKey(priority), out _sections))
            {
                var info = _sections.FirstOrDefault(match => match.Name == sectionName);
                if (info != null)
                {
                    foreach (var param in info.Params)
                    {
                        if (definitions.ContainsKey(param.Name) == false)
                        {
                            definitions[param.Name] = param;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps Root to the empty key and throws InvalidOperationException for any other level, so
        /// a lookup at another level throws whenever that level has an entry in the map.
        /// </summary>
        private string GetKey(ParameterMetaPriority priority)
        {
            if (priority.Name == ParameterMetaPriorities.RootPriority)
            {
                return string.Empty;
            }

            throw new InvalidOperationException();
        }

        public void Reload(MetaModeEnum metaMode)
        {
        }

        /// <summary>
        /// Sets Priority on every meta in every section through the IParameterMeta interface.
        /// </summary>
        private void UpdateParameterMetaPriority(List<ParamMetaSection> sections, ParameterMetaPriority priority)
        {
            foreach (var sec in sections)
            {
                foreach (var meta in sec.Params)
                {
                    ((IParameterMeta)meta).Priority = priority;
                }
            }
        }
        private static MetaNameComparer _metaNameComparer = new MetaNameComparer();
        /// <summary>
        /// Read once, when the type initializes.
        /// </summary>
        private static readonly bool DebugLoadBehaviour = ResourceManager.GetValue<bool>("FactoryDebug","MetaLoadDebug", false);
    }

    public class ParameterMetasManager : IParameterMetasManager
    {
        private readonly string _rootPath;

        private Dictionary<MetaModeEnum, ParameterMetas> _map = new Dictionary<MetaModeEnum, ParameterMetas>();

        public ParameterMetasManager(string rootPath)
        {
            // The root path must be set before the indexer below runs, because the indexer builds
            // the mode folder path from it. The indexer throws FileNotFoundException when the
            // Common folder is missing.
            _rootPath = rootPath;
            ((ParameterMetas) this[MetaModeEnum.Common]).Reload(MetaModeEnum.Common);
        }

        public string RootPath => _rootPath;

        /// <summary>
        /// Combines the root path with the mode name, for example root/Common, and caches the
        /// instance only when that folder exists, so a missing folder is checked again on each
        /// access.
        /// </summary>
        public IParameterMetas this[MetaModeEnum key]
        {
            get
            {
                ParameterMetas paramMetas;
                if (_map.TryGetValue(key, out paramMetas) == false)
                {
                    string parameterRootPath = System.IO.Path.Combine(_rootPath, key.ToString());
                    if (VPDirectory.Exists(parameterRootPath))
                    {
                        paramMetas = new ParameterMetas(parameterRootPath);
                        _map[key] = paramMetas;
                    }
                    else
                    {
                        throw new FileNotFoundException("Mode parameters file not exist.");
                    }
                }

                return paramMetas;
            }
        }
    }
}

/*
 * Builds the tool-box catalogue of atom, HMI, device and algorithm tools from XML group files. The
 * constructor resolves four base config files, gathers same-named files from each external
 * plugin's ToolBoxConfig subfolder, then calls Reload. Reload clears the shared key index
 * _dicToolInfos and loads, per type, the engineering-debug file then the base file, then the
 * plugin files; since every insert skips an existing key, the first source to register a key wins,
 * and GetToolInfo sees only those winners. Plugin atom, HMI and algorithm files add one merged
 * ExternalPlugin group; plugin device files add tools to existing device groups.
 */
namespace DALMELIO.Services.Specific.ToolBox
{
    using DALMELIO.Core;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Enums;
    using DALMELIO.Core.Serialization;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public class ToolBoxService : IToolBoxService
    {
        /// <summary>
        /// These lists are created empty in the constructor; the Load*Config methods clear them
        /// before adding base groups and plugin groups are appended afterwards.
        /// </summary>
        public List<GroupToolInfo> AtomTools { get; private set; }

        public List<GroupToolInfo> HMITools { get; private set; }

        public List<GroupToolInfo> DeviceTools { get; private set; }

        public List<GroupToolInfo> AtomAlgorithmTools { get; private set; }

        private string _atomConfigFilePath = string.Empty;
        private string _atomAlgConfigFilePath = string.Empty;
        private string _hmiConfigFilePath = string.Empty;
        private string _deviceConfigFilePath = string.Empty;

        private string _atomIconFolderPath = string.Empty;
        private string _hmiIconFolderPath = string.Empty;
        private string _deviceIconFolderPath = string.Empty;

        //EngDebug
        private string _atomConfigFilePathEngDebug = $@"D:/EngDebug/AtomsGroup.xml";
        /// <summary>
        /// These fixed engineering-debug files are checked per tool type; when one exists its
        /// groups and tools take precedence over the base file of that type, as done in LoadConfig.
        /// </summary>
        private string _atomAlgConfigFilePathEngDebug = $@"D:/EngDebug/AtomsAlgorithm.xml";
        private string _hmiConfigFilePathEngDebug = $@"D:/EngDebug/HMIToolGroup.xml";
        private string _deviceConfigFilePathEngDebug = $@"D:/EngDebug/DeviceGroup.xml";

        /// <summary>
        /// Filled in the constructor with the matching file from each plugin subfolder, in the
        /// order Directory.GetDirectories returns them, which is not guaranteed to be sorted.
        /// </summary>
        private List<string> _externalPluginAtomConfigFilePath = new List<string>();
        private List<string> _externalPluginAtomAlgConfigFilePath = new List<string>();
        private List<string> _externalPluginHmiConfigFilePath = new List<string>();
        private List<string> _externalPluginDeviceConfigFilePath = new List<string>();

        /// <summary>
        /// Index of every loaded tool by ToolInfo.Key, shared by all loaders; it decides which
        /// source keeps a duplicated key and backs GetToolInfo.
        /// </summary>
        private Dictionary<string, ToolInfo> _dicToolInfos = new Dictionary<string, ToolInfo>();

        public ToolBoxService()
        {
            // An empty setting leaves configFolder equal to the root path, so the four base files
            // are then looked for directly in it.
            var toolBoxConfigFolder = ResourceManager.AppSettings("Path", "ToolBoxConfigFolder", string.Empty);
            var configFolder = System.IO.Path.Combine(ServiceManager.RootPath, toolBoxConfigFolder);

            this._atomConfigFilePath = Path.Combine(configFolder, "AtomsGroup.xml");
            this._atomAlgConfigFilePath = Path.Combine(configFolder, "AtomsAlgorithm.xml");
            this._hmiConfigFilePath = Path.Combine(configFolder, "HMIToolGroup.xml");
            this._deviceConfigFilePath = Path.Combine(configFolder, "DeviceGroup.xml");

            string externalPluginFolder = Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "ExternalPluginFolder", "../ExternalPlugin/"));
            // A missing plugin folder leaves all four plugin path lists empty.
            if (Directory.Exists(externalPluginFolder))
            {
                string[] eachExternalPluginFolder = (Directory.GetDirectories(externalPluginFolder, "*"));//子文件夹
                foreach (var item in eachExternalPluginFolder)
                {
                    // Directory.GetDirectories returns each subfolder prefixed with the searched
                    // folder, so when that is rooted Path.Combine drops the leading parts and the
                    // result is that subfolder's ToolBoxConfig folder.
                    string externalPluginPath = Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "ExternalPluginFolder", "../ExternalPlugin/"), item, "ToolBoxConfig");
                    // Files are matched by exact name directly inside ToolBoxConfig; nested
                    // folders are not searched.
                    SearchOption subPlugin = SearchOption.TopDirectoryOnly;

                    if (Directory.Exists(externalPluginPath))
                    {
                        string[] atomsGroupPath = Directory.GetFiles(externalPluginPath, "AtomsGroup.xml", subPlugin);                        
                        if (atomsGroupPath.Length > 0)
                        {
                            foreach (var path in atomsGroupPath)
                            {
                                this._externalPluginAtomConfigFilePath.Add(path);
                            }
                        }

                        string[] atomsAlgorithmPath = Directory.GetFiles(externalPluginPath, "AtomsAlgorithm.xml", subPlugin);
                        if (atomsAlgorithmPath.Length > 0)
                        {
                            foreach (var path in atomsAlgorithmPath)
                            {
                                this._externalPluginAtomAlgConfigFilePath.Add(path);
                            }
                        }

                        string[] hmiToolGroupPath = Directory.GetFiles(externalPluginPath, "HMIToolGroup.xml", subPlugin);
                        if (hmiToolGroupPath.Length > 0)
                        {
                            foreach (var path in hmiToolGroupPath)
                            {
                                this._externalPluginHmiConfigFilePath.Add(path);
                            }
                        }
                        
                        string[] deviceGroupPath = Directory.GetFiles(externalPluginPath, "DeviceGroup.xml", subPlugin);
                        if (deviceGroupPath.Length > 0)
                        {
                            foreach (var path in deviceGroupPath)
                            {
                                this._externalPluginDeviceConfigFilePath.Add(path);
                            }
                        }
                    }                       
                }
            }            

            // The lists must exist before Reload, because the loaders clear and append to them
            // rather than replace them.
            this.AtomTools = new List<GroupToolInfo>();
            this.HMITools = new List<GroupToolInfo>();
            this.DeviceTools = new List<GroupToolInfo>();
            this.AtomAlgorithmTools = new List<GroupToolInfo>();

            this.Reload();
        }

        #region Public Methods

        private void Reload()
        {
            // Clearing first makes the index reflect only this load; base loaders also clear their
            // lists, so a repeated call does not duplicate plugin groups.
            _dicToolInfos.Clear();

            this.LoadAtomConfig();
            this.LoadHmiConfig();
            this.LoadDeviceConfig();
            this.LoadAlgConfig();

            // 读取外部插件配置信息
            this.LoadExternalPluginConfig();
        }

        private void LoadExternalPluginConfig()
        {
            // Plugin types load in the order atom, HMI, algorithm, device, so an earlier type
            // keeps a key that a later plugin type also uses.
            LoadExternalPluginAtomConfig();

            LoadExternalPluginHmiConfig();

            LoadExternalPluginAlgConfig();

            LoadExternalPluginDeviceConfig();
        }

        private void LoadExternalPluginAtomConfig()
        {
            var groupInfos = this.LoadExternalPluginConfig(ToolType.Atom, this._externalPluginAtomConfigFilePath);
            // Appends the single merged ExternalPlugin group after the base atom groups.
            AtomTools.AddRange(groupInfos);
        }

        private void LoadExternalPluginAlgConfig()
        {
            var groupInfos = this.LoadExternalPluginConfig(ToolType.AtomAlgorithm, this._externalPluginAtomAlgConfigFilePath);
            AtomAlgorithmTools.AddRange(groupInfos);
        }

        private void LoadExternalPluginHmiConfig()
        {
            var groupInfos = this.LoadExternalPluginConfig(ToolType.Hmi, this._externalPluginHmiConfigFilePath);
            HMITools.AddRange(groupInfos);
        }

        private void LoadExternalPluginDeviceConfig()
        {
            foreach (var path in this._externalPluginDeviceConfigFilePath)
            {
                // Paths were collected in the constructor; this check skips a file removed since
                // then.
                if (File.Exists(path))
                {
                    XElement root = System.IO.VPXDocument.LoadXDocument(path).Root;
                    foreach (XElement ele in root.Elements())
                    {
                        string groupName = ele.GetAttributeValue("Name", string.Empty);
                        bool visible = ele.GetAttributeValue("IsEnabled", true);
                        GroupToolInfo groupInfo = new GroupToolInfo();
                        groupInfo.Name = groupName;
                        groupInfo.IsVisible = visible;
                        groupInfo.Icon = ele.GetAttributeValue("Icon", string.Empty);
                        // A group with IsEnabled false contributes no tools.
                        if (visible)
                        {
                            foreach (XElement xtl in ele.Elements())
                            {
                                string atomName = xtl.GetAttributeValue("Name", string.Empty);

                                // A plugin device tool is added only when DeviceTools already has
                                // a group with the same name that lacks a tool of that name; e.g.
                                // a plugin group named X adds nothing unless a base device group X
                                // exists.
                                GroupToolInfo toolInfos = this.DeviceTools.FirstOrDefault(x => x.Name == groupName);
                                if (toolInfos is not null && toolInfos.Items.FirstOrDefault(x => x.Name == atomName) is null)
                                {
                                    // 创建ToolInfo
                                    ToolInfo toolInfo = new ToolInfo();
                                    toolInfo.GroupName = groupName;
                                    toolInfo.Name = atomName;
                                    toolInfo.IsEnabled = xtl.GetAttributeValue("IsEnabled", true);
                                    toolInfo.Icon = xtl.GetAttributeValue("Icon", string.Empty);
                                    toolInfo.IconRef = xtl.GetAttributeValue("IconRef", string.Empty);
                                    toolInfos.Add(toolInfo);

                                    // Unlike LoadExternalPluginConfig, the tool joins the group
                                    // even when its key is already indexed; the index keeps the
                                    // earlier entry.
                                    if (!this._dicToolInfos.ContainsKey(toolInfo.Key))
                                    {
                                        this._dicToolInfos.Add(toolInfo.Key, toolInfo);
                                    }
                                }                                
                            }
                        }
                    }
                }
            }
        }

        private void LoadAtomConfig()
        {
            // Clearing first means a repeated Reload replaces the base groups instead of appending
            // them.
            AtomTools.Clear();

            IList<GroupToolInfo> infos = LoadConfig(ToolType.Atom);

            AtomTools.AddRange(infos);
        }

        private void LoadHmiConfig()
        {
            HMITools.Clear();

            IList<GroupToolInfo> infos = LoadConfig(ToolType.Hmi);

            HMITools.AddRange(infos);
        }

        private void LoadDeviceConfig()
        {
            DeviceTools.Clear();

            IList<GroupToolInfo> infos = LoadConfig(ToolType.Device);

            DeviceTools.AddRange(infos);
        }

        private void LoadAlgConfig()
        {
            AtomAlgorithmTools.Clear();

            var infos = LoadConfig(ToolType.AtomAlgorithm);
            AtomAlgorithmTools.AddRange(infos);
        }

        public ToolInfo GetToolInfo(string key)
        {
            // Returns null for an unknown key; a null key throws ArgumentNullException, as
            // Dictionary lookups do.
            if (_dicToolInfos.ContainsKey(key))
            {
                return _dicToolInfos[key];
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Private Methods

        private IList<GroupToolInfo> LoadConfig(ToolType toolType)
        {
            // default configFilePath
            string configFilePath = string.Empty;
            string configFilePathEngDebug = string.Empty;

            // A ToolType not listed here leaves both paths empty.
            switch (toolType)
            {
                case ToolType.Atom:
                    configFilePath = _atomConfigFilePath;
                    configFilePathEngDebug = _atomConfigFilePathEngDebug;
                    break;
                case ToolType.Hmi:
                    configFilePath = _hmiConfigFilePath;
                    configFilePathEngDebug = _hmiConfigFilePathEngDebug;
                    break;
                case ToolType.Device:
                    configFilePath = _deviceConfigFilePath;
                    configFilePathEngDebug = _deviceConfigFilePathEngDebug;
                    break;
                case ToolType.AtomAlgorithm:
                    configFilePath = _atomAlgConfigFilePath;
                    configFilePathEngDebug = _atomAlgConfigFilePathEngDebug;
                    break;
            }

            // Keys and groups taken from the debug file: the first lets base tools with the same
            // key be skipped, the second lets a base group reuse the debug group object.
            var engDebug_dicToolInfos = new Dictionary<string, ToolInfo>();
            var engDebug_groupToolInfoDic = new Dictionary<string, GroupToolInfo>();

            // 添加工程模式特供的工具
            if (System.IO.VPFile.Exists(configFilePathEngDebug))
            {
                XElement root_engDebug = System.IO.VPXDocument.LoadXDocument(configFilePathEngDebug).Root;
                foreach (XElement ele in root_engDebug.Elements())
                {
                    string groupName = ele.GetAttributeValue("Name", string.Empty);
                    bool visible = ele.GetAttributeValue("IsEnabled", true);
                    GroupToolInfo groupInfo = new GroupToolInfo();
                    groupInfo.Name = groupName;
                    groupInfo.IsVisible = visible;
                    groupInfo.Icon = ele.GetAttributeValue("Icon", string.Empty);

                    // Every debug tool goes into its debug group, but only keys still new to
                    // _dicToolInfos are indexed and recorded as overriding.
                    foreach (XElement xtl in ele.Elements())
                    {
                        string atomName = xtl.GetAttributeValue("Name", string.Empty);

                        // 创建ToolInfo
                        ToolInfo toolInfo;
                        if (toolType == ToolType.Atom)
                        {
                            // For atoms the kind comes from the group name via GetToolType; other
                            // types use a plain ToolInfo.
                            toolInfo = new AtomToolInfo() { ToolType = GetToolType(groupName) };
                        }
                        else
                        {
                            toolInfo = new ToolInfo();
                        }
                        toolInfo.GroupName = groupName;
                        toolInfo.Name = atomName;
                        toolInfo.IsEnabled = xtl.GetAttributeValue("IsEnabled", true);
                        toolInfo.Icon = xtl.GetAttributeValue("Icon", string.Empty);
                        toolInfo.IconRef = xtl.GetAttributeValue("IconRef", string.Empty);
                        groupInfo.Add(toolInfo);


                        if (!_dicToolInfos.ContainsKey(toolInfo.Key))
                        {
                            _dicToolInfos.Add(toolInfo.Key, toolInfo);
                            engDebug_dicToolInfos.Add(toolInfo.Key, toolInfo);
                        }
                    }
                    // Two debug groups with the same Name make Dictionary.Add throw
                    // ArgumentException.
                    engDebug_groupToolInfoDic.Add(groupInfo.Name, groupInfo);
                }
            }




            List<GroupToolInfo> result = new List<GroupToolInfo>();
            XElement root = System.IO.VPXDocument.LoadXDocument(configFilePath).Root;

            //先读取EngDebug工具箱所在工具箱 并加以确认是否覆盖
            foreach (XElement ele in root.Elements())
            {
                string groupName = ele.GetAttributeValue("Name", string.Empty);
                bool visible = ele.GetAttributeValue("IsEnabled", true);

                #region EngDebug同功能工具箱内覆盖
                GroupToolInfo groupInfo;
                // A same-named debug group is reused with its debug tools, visibility and icon, so
                // the base group's IsEnabled and Icon are ignored; a debug group whose name no
                // base group has never reaches the result.
                if (engDebug_groupToolInfoDic.ContainsKey(groupName))
                {
                    groupInfo = engDebug_groupToolInfoDic[groupName];
                }
                else
                {
                    groupInfo = new GroupToolInfo();
                    groupInfo.Name = groupName;
                    groupInfo.IsVisible = visible;
                    groupInfo.Icon = ele.GetAttributeValue("Icon", string.Empty);
                }
                #endregion

                foreach (XElement xtl in ele.Elements())
                {
                    string atomName = xtl.GetAttributeValue("Name", string.Empty);

                    // 创建ToolInfo
                    ToolInfo toolInfo;
                    if (toolType == ToolType.Atom)
                    {
                        toolInfo = new AtomToolInfo() { ToolType = GetToolType(groupName) };
                    }
                    else
                    {
                        toolInfo = new ToolInfo();
                    }
                    toolInfo.GroupName = groupName;
                    toolInfo.Name = atomName;
                    toolInfo.IsEnabled = xtl.GetAttributeValue("IsEnabled", true);
                    toolInfo.Icon = xtl.GetAttributeValue("Icon", string.Empty);
                    toolInfo.IconRef = xtl.GetAttributeValue("IconRef", string.Empty);

                    // A base tool whose key the debug file indexed is left out, so only the debug
                    // version of that tool appears.
                    if (!engDebug_dicToolInfos.ContainsKey(toolInfo.Key))
                    {
                        groupInfo.Add(toolInfo);

                        // A key already indexed by another tool type keeps that earlier entry, yet
                        // this tool is still listed in its group.
                        if (!_dicToolInfos.ContainsKey(toolInfo.Key))
                        {
                            _dicToolInfos.Add(toolInfo.Key, toolInfo);
                        }
                    }
                }
                // Groups appear in base-file order, disabled ones included; IsVisible carries the
                // flag instead of filtering.
                result.Add(groupInfo);
            }
            return result;
        }

        private IList<GroupToolInfo> LoadExternalPluginConfig(ToolType toolType, List<string> configFilePathList)
        {
            List<GroupToolInfo> result = new List<GroupToolInfo>();
            // One GroupToolInfo is shared by all files, so every ExternalPlugin group across
            // plugins merges into it; the result always holds exactly this one group, even when no
            // file has such a group.
            GroupToolInfo groupInfo = new GroupToolInfo();

            // Visibility is the OR of the enabled flags read so far: once one file's group is
            // enabled, the merged group stays visible.
            bool visibleRecord = false;

            foreach (var item in configFilePathList)
            {
                XElement root = System.IO.VPXDocument.LoadXDocument(item).Root;
                foreach (XElement ele in root.Elements())
                {
                    string groupName = ele.GetAttributeValue("Name", string.Empty);

                    if (groupName != "ExternalPlugin")
                        continue;                    

                    // Example: flags false then true give false, then true; true then false give
                    // true, then true.
                    bool visible = visibleRecord || ele.GetAttributeValue("IsEnabled", true);
                    visibleRecord = visible;
                    groupInfo.Name = groupName;
                    groupInfo.IsVisible = visible;
                    // Each group read overwrites the icon, so the last file's icon is kept, or
                    // empty if it has none.
                    groupInfo.Icon = ele.GetAttributeValue("Icon", string.Empty);

                    foreach (XElement xtl in ele.Elements())
                    {
                        string atomName = xtl.GetAttributeValue("Name", string.Empty);

                        // 创建ToolInfo
                        ToolInfo toolInfo;
                        if (toolType == ToolType.Atom)
                        {
                            toolInfo = new AtomToolInfo() { ToolType = GetToolType(groupName) };
                        }
                        else
                        {
                            toolInfo = new ToolInfo();
                        }
                        toolInfo.GroupName = groupName;
                        toolInfo.Name = atomName;
                        // A tool is enabled only if its own flag and the merged visibility at that
                        // moment are both true, so tools read before a later enabled file stay
                        // disabled.
                        toolInfo.IsEnabled = xtl.GetAttributeValue("IsEnabled", true) && groupInfo.IsVisible ;
                        toolInfo.Icon = xtl.GetAttributeValue("Icon", string.Empty);
                        toolInfo.IconRef = xtl.GetAttributeValue("IconRef", string.Empty);

                        // A tool whose key is already indexed, from base files or an earlier
                        // plugin, is not added to the group at all.
                        if (!_dicToolInfos.ContainsKey(toolInfo.Key))
                        {
                            groupInfo.Add(toolInfo);
                            _dicToolInfos.Add(toolInfo.Key, toolInfo);
                        }
                    }
                }
            }
            result.Add(groupInfo);

            return result;
        }

        /// <summary>
        /// Exact, case-sensitive match: Signal, Module and Logic map to their own kinds; any other
        /// name, including ExternalPlugin, gives Algorithm.
        /// </summary>
        private AtomToolType GetToolType(string groupName)
        {
            AtomToolType toolType = AtomToolType.Algorithm;
            if (groupName == "Signal")
            { toolType = AtomToolType.Source; }
            else if (groupName == "Module")
            { toolType = AtomToolType.Module; }
            else if (groupName == "Logic")
            { toolType = AtomToolType.Logic; }
            return toolType;
        }

        #endregion

    }
}

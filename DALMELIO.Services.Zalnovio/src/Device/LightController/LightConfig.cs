/*
 * Loads light-controller hardware descriptions from up to two XML files into one process-wide
 * instance and exposes them keyed by profinet and by model. Construction reads the main
 * configuration first and the external-plugin copy second. Each file is walked as
 * Profilnets/Profilnet/Item, with Communication and Channel children under each Item. At every
 * level, an element whose Name does not parse as the matching enum is dropped together with its
 * children. After each file the model index is rebuilt from all profilnets loaded so far, so
 * entries in the second file replace same-keyed entries from the first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public class LightConfig : DeviceConfig
    {
        private readonly string _configPath;
        private readonly string _configPathExternalPlugin;
        /// <summary>
        /// Keyed by the parsed Profinet enum. Loading assigns through the indexer, so a Profilnet
        /// in a later file with the same name replaces the earlier entry, Items and all.
        /// </summary>
        private Dictionary<LightProfinetEnum, LightProfilnetInfo> _profilnets;
        /// <summary>
        /// A flat index of every Item across all profilnets. It is derived data that BuildModelMap
        /// rebuilds; it is not filled while parsing.
        /// </summary>
        private Dictionary<LightModelEnum, LightModelInfo> _models;
        public IDictionary<LightProfinetEnum, LightProfilnetInfo> Profilnets => _profilnets;
        public Dictionary<LightModelEnum, LightModelInfo> Models => _models;
        /// <summary>
        /// The constructor is private, so this is the only instance, and both files are read once,
        /// on first use of the type.
        /// </summary>
        public static LightConfig Instance { get; } = new LightConfig();
        private LightConfig()
        {
            _profilnets = new Dictionary<LightProfinetEnum, LightProfilnetInfo>(10);
            _models = new Dictionary<LightModelEnum, LightModelInfo>();
            // A relative value such as the default ../etc/Device/LightConfig.xml is resolved
            // against ServiceManager.RootPath.
            _configPath = System.IO.Path.Combine(ServiceManager.RootPath, ResourceManager.GetValue<string>("Path", "LightConfigPath", "../etc/Device/LightConfig.xml"));
            LoadConfig(_configPath);

            // The external plugin folder gets a Device/ subfolder appended, and the plugin file is
            // LightConfig.xml inside it.
            var externalPlugin = System.IO.Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "ExternalPluginFolder", "../ExternalPlugin/"),"Device/");
            _configPathExternalPlugin = System.IO.Path.Combine(ServiceManager.RootPath, externalPlugin , "LightConfig.xml");
            // This file is loaded second, so its profilnets override those of the main file when
            // the names are equal.
            LoadConfig(_configPathExternalPlugin);
            
        }    
        private void LoadConfig(string configPath)
        {
            // A missing file is not an error. The method returns and leaves both maps as they are,
            // so either file may be absent.
            if (!VPFile.Exists(configPath))
            {
                return;
            }

            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.Algorithm, nameof(LightConfig), "Load config file =" + configPath + ".");

            var xdoc = VPXDocument.LoadXDocument(configPath);
            var root = xdoc.Root;

            LoadProfilnets(root.Element("Profilnets"));
            // Rebuilt after every file so that the model index reflects the merged profilnet map,
            // including any replacements this file made.
            BuildModelMap();
        }

        private void BuildModelMap()
        {
            foreach (var profilnet in _profilnets.Values)
            {
                foreach (var item in profilnet.Items)
                {
                    // Indexer assignment means a model listed under several profilnets does not
                    // throw; the item visited last in enumeration wins.
                    _models[item.Model] = item;
                }
            }
        }

        private void LoadProfilnets(XElement ele)
        {
            if (ele != null)
            {
                foreach (var e in ele.Elements("Profilnet"))
                {
                    var profilnet = LoadProfinet(e);
                    if (profilnet != null) { _profilnets[profilnet.Profinet] = profilnet; }
                }
            }
        }

        private LightProfilnetInfo LoadProfinet(XElement ele)
        {
            if (ele != null)
            {
                var profilnet = Load<LightProfilnetInfo>(ele, () => new LightProfilnetInfo());
                // This Enum.TryParse overload is case-sensitive and also accepts numeric text. A
                // Name that fails to parse causes the whole Profilnet, including its Items, to be
                // skipped.
                if (profilnet != null && Enum.TryParse(profilnet.Name, out LightProfinetEnum profinet))
                {
                    profilnet.Profinet = profinet;
                    foreach (var c in ele.Elements("Item"))
                    {
                        var item = LoadModelItem(c);
                        // An Item whose own Name does not parse is left out, while the profilnet
                        // itself is still kept.
                        if (item != null) { profilnet.Items.Add(item); }
                    }
                    return profilnet;
                }
            }

            return null;
        }

        private LightModelInfo LoadModelItem(XElement ele)
        {
            if (ele != null)
            {
                var item = Load<LightModelInfo>(ele, () => new LightModelInfo());
                if (item != null && Enum.TryParse(item.Name, out LightModelEnum im))
                {
                    item.Model = im;
                    // 255 is passed as the fallback. Reading the attribute as a byte limits the
                    // value to 0..255, and GetMaxIntensity in LightControllerBase later replaces 0
                    // with 255.
                    item.MaxIntensity = ele.GetAttributeValue<byte>("MaxIntensity", 255);
                    foreach (var p in ele.Elements("Communication"))
                    {
                        var protocol = LoadProtocol(p);
                        if (protocol != null) { item.Protocols.Add(protocol); }
                    }
                    foreach (var c in ele.Elements("Channel"))
                    {
                        var channel = LoadChannel(c);
                        if (channel != null) { item.Channels.Add(channel); }
                    }
                    return item;
                }
            }
            return null;
        }

        private LightChannelInfo LoadChannel(XElement ele)
        {
            if (ele != null)
            {
                var item = Load<LightChannelInfo>(ele, () => new LightChannelInfo());
                if (item != null && Enum.TryParse(item.Name, out LightChannelIndexEnum index))
                {
                    item.ChannelIndex = index;
                    // true is passed as the fallback, so a Channel element without IsEnabled is
                    // treated as enabled.
                    item.IsEnabled = ele.GetAttributeValue<bool>("IsEnabled", true);
                    return item;
                }
            }
            return null;
        }

        private LightProtocolInfo LoadProtocol(XElement ele)
        {
            if (ele != null)
            {
                var item = Load<LightProtocolInfo>(ele, () => new LightProtocolInfo());
                // Only the Name-to-enum mapping is added here. A Communication element whose Name
                // is not a LightCommunicationProtocolEnum member yields null and is not added to
                // the item.
                if (item != null && Enum.TryParse(item.Name, out LightCommunicationProtocolEnum cp))
                {
                    item.Protocol = cp;
                    return item;
                }
            }
            return null;
        }
    }

    public class LightProfilnetInfo : BaseInfo
    {
        public LightProfinetEnum Profinet { get; set; }
        /// <summary>
        /// LoadProfinet fills this list in the document order of the Item elements.
        /// </summary>
        public List<LightModelInfo> Items { get; } = new List<LightModelInfo>(2);
    }

    public class LightProtocolInfo : BaseInfo
    {
        public LightCommunicationProtocolEnum Protocol { get; set; }
    }

    public class LightModelInfo : BaseInfo
    {
        public LightModelEnum Model { get; set; }
        public List<LightProtocolInfo> Protocols { get; } = new List<LightProtocolInfo>();
        public List<LightChannelInfo> Channels { get; } = new List<LightChannelInfo>();
        public int MaxIntensity { get; set; }
    }

    public class LightChannelInfo : BaseInfo
    {
        public LightChannelIndexEnum ChannelIndex { get; set; }
        public bool IsEnabled { get; set; }
    }
}

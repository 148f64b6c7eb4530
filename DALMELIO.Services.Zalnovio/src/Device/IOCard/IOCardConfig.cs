/*
 * Loads the IO card catalogue of vendors and card models from XML into one shared instance, built
 * by the static initializer. The constructor reads the main config file and then an external
 * plugin file. Each LoadConfig call turns enabled Vendor elements into IOCardVendorInfo objects,
 * with their Item children as IOCardModelInfo. BuildModelMap then flattens every vendor's items
 * into a lookup keyed by model. Both files fill the same two dictionaries, so an entry in the
 * second file replaces a first-file entry with the same key, and a missing file is skipped without
 * error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Services.Zalnovio.Device.IOCard
{
    /// <summary>
    /// IOCard配置管理类.
    /// </summary>
    public class IOCardConfig : DeviceConfig
    {
        /// <summary>
        /// Full path of the main catalogue, made by combining RootPath with the configured relative
        /// path.
        /// </summary>
        private readonly string _configPath;
        /// <summary>
        /// Full path of the optional catalogue in the external plugin Device folder; it is loaded
        /// second, so its entries override.
        /// </summary>
        private readonly string _configPathExternalPlugin;

        /// <summary>
        /// Vendors keyed by their parsed enum; a vendor is stored only if its IsEnabled is true and
        /// its Name parses.
        /// </summary>
        private Dictionary<IOCardVendorEnum, IOCardVendorInfo> _vendors;
        /// <summary>
        /// Flat model lookup that BuildModelMap fills from every stored vendor's Items; settings
        /// classes index it by model and expect the key to exist.
        /// </summary>
        private Dictionary<IOCardModelEnum, IOCardModelInfo> _models;

        /// <summary>
        /// 厂家列表.
        /// </summary>
        public IDictionary<IOCardVendorEnum, IOCardVendorInfo> Vendors
        {
            get
            {
                return _vendors;
            }
        }

        /// <summary>
        /// 卡型列表.
        /// </summary>
        public Dictionary<IOCardModelEnum, IOCardModelInfo> Models
        {
            get
            {
                return _models;
            }
        }

        /// <summary>
        /// 静态实例.
        /// </summary>
        public static IOCardConfig Instance { get; } = new IOCardConfig();

        /// <summary>
        /// 私有构造函数.
        /// </summary>
        private IOCardConfig()
        {
            _vendors = new Dictionary<IOCardVendorEnum, IOCardVendorInfo>(10);
            _models = new Dictionary<IOCardModelEnum, IOCardModelInfo>();

            // The fallback relative path applies when the Path/IOCardConfigPath resource is
            // absent, and it is resolved against RootPath.
            _configPath = Path.Combine(ServiceManager.RootPath,
                                 ResourceManager.GetValue<string>("Path", "IOCardConfigPath", "../etc/Device/IOCardConfig.xml"));
            LoadConfig(_configPath);

            // t is the external plugin Device folder, built from RootPath, the configured
            // ExternalPluginFolder and Device/.
            string t = Path.Combine(ServiceManager.RootPath,
                                        ResourceManager.AppSettings("Path", "ExternalPluginFolder", "../ExternalPlugin/"),
                                        "Device/");
            // Path.Combine restarts at the last rooted argument, so when t is already absolute the
            // repeated RootPath has no effect and the result is t followed by IOCardConfig.xml.
            _configPathExternalPlugin = Path.Combine(ServiceManager.RootPath, t, "IOCardConfig.xml");
            LoadConfig(_configPathExternalPlugin);
        }

        /// <summary>
        /// 加载配置文件.
        /// </summary>
        /// <param name="configPath"></param>
        private void LoadConfig(string configPath)
        {
            // A missing file is not an error: the catalogue keeps whatever earlier loads produced,
            // possibly nothing.
            if (!(VPFile.Exists(configPath)))
            {
                return;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.IOCardPlugin,
                                      nameof(IOCardConfig),
                                      $"LoadConfig configFilePath={configPath}.");
            }

            // Only the root's Vendors child is read; a document without it adds no vendors, but
            // BuildModelMap still runs.
            var root = VPXDocument.LoadXDocument(configPath).Root;
            LoadProfilnets(root.Element("Vendors"));
            BuildModelMap();
        }

        /// <summary>
        /// 创建模型和信息映射.
        /// </summary>
        private void BuildModelMap()
        {
            // Runs over all vendors loaded so far, not only those from the current file, and
            // overwrites by model key; when two vendors list the same model, the one enumerated
            // later wins.
            foreach (var v in _vendors.Values)
            {
                foreach (var i in v.Items)
                {
                    _models[i.Model] = i;
                }
            }
        }

        #region load config   
        private void LoadProfilnets(XElement ele)
        {
            if (ele != null)
            {
                foreach (XElement vendor in ele.Elements("Vendor"))
                {
                    // An absent IsEnabled attribute counts as enabled; IsEnabled set to false
                    // skips the vendor together with all its items.
                    bool isEnabled = XmlHelper.GetAttributeValue(vendor, "IsEnabled", true);
                    if (isEnabled)
                    {
                        var vendorInfo = LoadVendor(vendor);
                        if (vendorInfo != null)
                        {
                            // Assigning through the indexer instead of calling Add lets a later
                            // file or a duplicate Vendor element replace an earlier one without
                            // throwing.
                            _vendors[vendorInfo.Vendor] = vendorInfo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载厂家信息.
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        private IOCardVendorInfo LoadVendor(XElement ele)
        {
            if (ele != null)
            {
                Func<IOCardVendorInfo> func = () =>
                {
                    return new IOCardVendorInfo();
                };

                // Load receives a factory for a fresh IOCardVendorInfo; the result is kept only if
                // its Name matches an IOCardVendorEnum member.
                var vendorInfo = Load<IOCardVendorInfo>(ele, func);
                if (vendorInfo != null)
                {
                    // Enum.TryParse is case-sensitive here and also accepts numeric text; a vendor
                    // whose Name does not parse is dropped along with every Item element under it.
                    if (Enum.TryParse<IOCardVendorEnum>(vendorInfo.Name, out var vendorEnum))
                    {
                        vendorInfo.Vendor = vendorEnum;

                        foreach (XElement item in ele.Elements("Item"))
                        {
                            // An item whose Name does not parse comes back null and is left out,
                            // while the rest of the vendor still loads.
                            var cardInfo = LoadCardItem(item);
                            if (cardInfo != null)
                            {
                                vendorInfo.Items.Add(cardInfo);
                            }
                        }

                        return vendorInfo;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 加载卡型信息.
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        private IOCardModelInfo LoadCardItem(XElement ele)
        {
            if (ele != null)
            {
                Func<IOCardModelInfo> func = () =>
                {
                    return new IOCardModelInfo();
                };

                var cardInfo = Load<IOCardModelInfo>(ele, func);
                if (cardInfo != null)
                {
                    if (Enum.TryParse<IOCardModelEnum>(cardInfo.Name, out var modelEnum))
                    {
                        cardInfo.Model = modelEnum;

                        // A missing BitNum gives 0 bits and a missing Protocol gives
                        // IOCardProtocolEnum.None; settings size their input and output lists from
                        // BitNum.
                        cardInfo.BitNum = XmlHelper.GetAttributeValue(ele, "BitNum", 0);
                        cardInfo.Protocol = XmlHelper.GetAttributeValue(ele, "Protocol", IOCardProtocolEnum.None);
                        return cardInfo;
                    }
                }
            }
            return null;
        }
        #endregion
    }

    /// <summary>
    /// 卡厂家信息.
    /// </summary>
    public class IOCardVendorInfo : BaseInfo
    {
        /// <summary>
        /// 厂家类型.
        /// </summary>
        public IOCardVendorEnum Vendor { get; set; }

        /// <summary>
        /// 卡列表.
        /// </summary>
        public List<IOCardModelInfo> Items { get; } = new List<IOCardModelInfo>();
    }

    /// <summary>
    /// 卡型信息.
    /// </summary>
    public class IOCardModelInfo : BaseInfo
    {
        /// <summary>
        /// 卡类型.
        /// </summary>
        public IOCardModelEnum Model { get; set; }

        /// <summary>
        /// 位数.
        /// </summary>
        public int BitNum { get; set; }

        /// <summary>
        /// 协议类型.
        /// </summary>
        public IOCardProtocolEnum Protocol { get; set; }
    }
}

/*
 * Builds one shared catalogue of PLC families, models, protocols, memory areas and data types from
 * up to two XML files: the main configuration first, then an optional one in the external plugin
 * folder. Both files feed the same dictionaries. For data types and families, whichever entry is
 * loaded first keeps its key, so the main file takes precedence. Each loaded file parses its
 * global DataTypes before its Profilnets, because per-area type lists copy from the global table.
 * After each file, the model map and the read-only family view are rebuilt from everything loaded
 * so far.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public class PLCConfig : DeviceConfig
    {
        #region Member Variables
        /// <summary>
        /// Global data types keyed by enum, filled across both files. LoadSupportTypes looks names
        /// up here, so it only sees types defined so far.
        /// </summary>
        private Dictionary<PLCDataTypeEnum, PlcDataTypeInfo> _dataTypes;
        /// <summary>
        /// Enabled families keyed by enum. The first enabled definition of a family is kept, and
        /// later ones with the same key are ignored.
        /// </summary>
        private Dictionary<PLCProfinetEnum, PlcProfinetInfo> _profilnets;
        private readonly string _plcConfigPath;
        private readonly string _plcConfigPathExternalPlugin;
        #endregion

        #region Properties
        /// <summary>
        /// Stays null until at least one configuration file exists and loads.
        /// </summary>
        public IReadOnlyDictionary<PLCProfinetEnum, PlcProfinetInfo> Profilnets { get; private set; }
        /// <summary>
        /// Maps each model to its item across all families. Like Profilnets, it stays null when no
        /// file was loaded.
        /// </summary>
        public IReadOnlyDictionary<PLCModelEnums, PlcItemInfo> Models { get; private set; }
        #endregion

        /// <summary>
        /// Created on first access to the class, so the first caller triggers both file loads
        /// synchronously.
        /// </summary>
        public static PLCConfig Instance { get; } = new PLCConfig();
        private PLCConfig()
        {
            _dataTypes = new Dictionary<PLCDataTypeEnum, PlcDataTypeInfo>(12);
            _profilnets = new Dictionary<PLCProfinetEnum, PlcProfinetInfo>(10);

            // The relative fallback path is joined to the root path. The main file loads first, so
            // its data types and families win over plugin duplicates.
            _plcConfigPath = Path.Combine(ServiceManager.RootPath, ResourceManager.GetValue<string>("Path", "PLCConfigPath", @"../etc/Device/PLCConfig.xml"));
            LoadConfig(_plcConfigPath);

            string strPath = Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "ExternalPluginFolder", @"../ExternalPlugin/"), "Device/");
            // Loaded second, so it can add new families and data types but cannot replace ones
            // already defined.
            _plcConfigPathExternalPlugin = Path.Combine(ServiceManager.RootPath, strPath, "PLCConfig.xml");
            LoadConfig(_plcConfigPathExternalPlugin);
        }

        #region Private Methods
        private void LoadConfig(string plcConfigPath)
        {
            // A missing file is silently skipped and leaves the existing state unchanged.
            if (!VPFile.Exists(plcConfigPath))
                return;

            var ele = VPXDocument.LoadXDocument(plcConfigPath).Root;
            // Must run before LoadProfilnets, since data areas resolve SupportDataTypes names
            // against _dataTypes.
            LoadDataTypes(ele.Element("DataTypes"));
            LoadProfilnets(ele.Element("Profilnets"));
            // Rebuilt from scratch after each file so it reflects families from both loads.
            BuildModelMap();

            Profilnets = _profilnets.AsReadOnly();
        }

        private void BuildModelMap()
        {
            Dictionary<PLCModelEnums, PlcItemInfo> models = new Dictionary<PLCModelEnums, PlcItemInfo>();
            foreach (PlcProfinetInfo info in _profilnets.Values)
            {
                foreach (PlcItemInfo info2 in info.Items)
                {
                    // Indexer assignment: if two families list the same model, the one enumerated
                    // later replaces the earlier entry.
                    models[info2.Model] = info2;
                }
            }
            Models = models.AsReadOnly();
        }

        private void LoadProfilnets(XElement ele)
        {
            if (ele == null)
                return;

            foreach (XElement element in ele.Elements("Profilnet"))
            {
                // Elements without IsEnabled count as enabled. Disabled ones are never parsed.
                if (XmlHelper.GetAttributeValue(element, "IsEnabled", true))
                {
                    PlcProfinetInfo info = LoadProfinet(element);
                    if (info != null && !_profilnets.ContainsKey(info.Profinet))
                    {
                        _profilnets[info.Profinet] = info;
                    }
                }
            }
        }

        private PlcProfinetInfo LoadProfinet(XElement ele)
        {
            Func<PlcProfinetInfo> factory = () => new PlcProfinetInfo();
            PlcProfinetInfo info = Load(ele, factory);
            // The element's Name must parse as a PLCProfinetEnum (case-sensitive). Otherwise the
            // family and all its items are dropped.
            if (info != null && Enum.TryParse(info.Name, out PLCProfinetEnum profinet))
            {
                info.Profinet = profinet;
                foreach (XElement element in ele.Elements("Item"))
                {
                    PlcItemInfo info2 = LoadPlcItem(element);
                    if (info2 != null)
                    {
                        info.Items.Add(info2);
                    }
                }
                return info;
            }
            return null;
        }

        private List<PlcDataTypeInfo> LoadSupportTypes(XElement ele)
        {
            List<PlcDataTypeInfo> result = new List<PlcDataTypeInfo>();
            // A comma-style token list naming global data types. The separators come from _Spilts.
            string supportDataTypes = XmlHelper.GetAttributeValue(ele, "SupportDataTypes", string.Empty);
            if (!string.IsNullOrEmpty(supportDataTypes))
            {
                foreach (string item in TokenHelper.FromString(supportDataTypes, _Spilts))
                {
                    // Tokens that do not parse, parse to None, or are not in the global table are
                    // skipped without error.
                    if (Enum.TryParse(item, out PLCDataTypeEnum result3) && result3 != PLCDataTypeEnum.None && _dataTypes.ContainsKey(result3))
                    {
                        PlcDataTypeInfo info = _dataTypes[result3];
                        // Each area gets its own copy, holding only DataType, Name and
                        // Description, so areas do not share instances with the global table.
                        result.Add(new PlcDataTypeInfo(info));
                    }
                }
            }
            foreach (XElement element in ele.Elements("DataType"))
            {
                var info = LoadDataType(element);
                if (info != null)
                {
                    // A child DataType replaces a listed one of the same kind in place, keeping
                    // order. For example, with "Bool,Int" listed and a child Int, the result is
                    // [Bool copy, child Int]. A child Real would be appended as a third entry.
                    int index = result.FindIndex(x => x.DataType == info.DataType);
                    if (index > -1)
                    {
                        result.RemoveAt(index);
                        result.Insert(index, info);
                    }
                    else
                    {
                        result.Add(info);
                    }
                }
            }
            return result;
        }

        private PlcItemInfo LoadPlcItem(XElement ele)
        {
            Func<PlcItemInfo> factory = () => new PlcItemInfo();
            PlcItemInfo info = Load(ele, factory);
            // Items whose Name is not a PLCModelEnums value are discarded along with their
            // protocols and areas.
            if (info != null && Enum.TryParse(info.Name, out PLCModelEnums model))
            {
                info.Model = model;
                // Defaults to false when the attribute is absent.
                // PLCExtensions.IsSupportStructData reads this flag.
                info.IsSupportStructData = XmlHelper.GetAttributeValue(ele, "IsSupportStructData", false);
                IEnumerable<XElement> communicationEles = ele.Elements("Communication");
                foreach (XElement element in communicationEles)
                {
                    PlcProtocolInfo info2 = LoadProtocol(element);
                    if (info2 != null)
                    {
                        info.CommunicationProtocols.Add(info2);
                    }
                }
                // Ordinary areas are the DataArea children directly under the item. Those under
                // StructDataArea are loaded separately below.
                foreach (XElement element2 in ele.Elements("DataArea"))
                {
                    PlcDataAreaInfo info3 = LoadDataArea(element2);
                    if (info3 != null)
                    {
                        info.Areas.Add(info3);
                    }
                }

                XElement structDataEle = ele.Element("StructDataArea");
                if (structDataEle != null)
                {
                    info.SupportStructDataType.MaxLength = XmlHelper.GetAttributeValue(structDataEle, "MaxLength", 0);
                }
                // A missing, zero or negative MaxLength falls back to 400.
                if (info.SupportStructDataType.MaxLength <= 0)
                {
                    info.SupportStructDataType.MaxLength = 400;
                }

                // Struct areas are only read when a StructDataArea element exists. Without one,
                // the list stays empty.
                IEnumerable<XElement> dataAreaEles = structDataEle?.Elements("DataArea");
                if (dataAreaEles != null)
                {
                    foreach (XElement element3 in dataAreaEles)
                    {
                        PlcDataAreaInfo info4 = LoadDataArea(element3);
                        if (info4 != null)
                        {
                            info.SupportStructDataType.Areas.Add(info4);
                        }
                    }
                }
                return info;
            }
            return null;
        }

        private PlcDataAreaInfo LoadDataArea(XElement ele)
        {
            Func<PlcDataAreaInfo> factory = () => new PlcDataAreaInfo();
            PlcDataAreaInfo info = Load(ele, factory);
            if (info != null)
            {
                // The area identifier is taken from the element's Name.
                info.Area = info.Name;
                string strTypes = XmlHelper.GetAttributeValue(ele, "SupportDataTypes", string.Empty);
                List<PlcDataTypeInfo> types = LoadSupportTypes(ele);
                info.DataTypes.AddRange(types);
                return info;
            }
            return null;
        }

        private PlcProtocolInfo LoadProtocol(XElement ele)
        {
            Func<PlcProtocolInfo> factory = () => new PlcProtocolInfo();
            PlcProtocolInfo info = Load(ele, factory);
            // Protocols whose Name is not a PLCCommunicationProtocolEnum value are dropped, so an
            // item may end up with no protocols.
            if(info != null && Enum.TryParse(info.Name, out PLCCommunicationProtocolEnum protocol))
            {
                info.Protocol = protocol;
                return info;
            }
            return null;
        }

        private void LoadDataTypes(XElement element)
        {
            if (element != null)
            {
                foreach (XElement element2 in element.Elements("DataType"))
                {
                    var info = LoadDataType(element2);
                    // The first definition of each data type is kept, whether it came from this
                    // file or an earlier one.
                    if (info != null && !_dataTypes.ContainsKey(info.DataType))
                    {
                        _dataTypes[info.DataType] = info;
                    }
                }
            }
        }

        private PlcDataTypeInfo LoadDataType(XElement ele)
        {
            Func<PlcDataTypeInfo> factory = () => new PlcDataTypeInfo();
            var info = Load(ele, factory);
            if (info != null && Enum.TryParse(info.Name, out PLCDataTypeEnum dataType))
            {
                info.DataType = dataType;
                return info;
            }
            return null;
        }
        #endregion
    }
}

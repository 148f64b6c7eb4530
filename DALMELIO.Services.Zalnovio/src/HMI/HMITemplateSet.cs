/*
 * Manages the catalog of HMI templates, kept in two XML config files of the same name: one in the
 * system template folder and one in the user-defined folder. The constructor resolves both folders
 * from app settings and loads them at once. Loading merges system entries first, then custom ones,
 * into a single list. Saving splits that list back by each item's ItemLevel. AddTemplate packs a
 * template's folder into a zip archive in the matching folder, points the item at it and rewrites
 * both files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.MessageService;

namespace DALMELIO.Services.Zalnovio.HMI
{
    public class HMITemplateSet
    {
        #region AppSettingKey

        private const string AppSettingKey_HMITemplateSystemDir = "HMITemplateSystemDir";
        private const string AppSettingKey_HMITemplateCustomDir = "HMITemplateCustomDir";

        #endregion AppSettingKey

        private const string HMITemplateFileName = "HMITemplateConfig.xml";

        private const string SegHMITemplateSet = "HMITemplateSet";

        /// <summary>
        /// Holds system and custom entries together; each item's ItemLevel, not its position,
        /// decides which file it is saved to.
        /// </summary>
        public List<HMITemplateItem> hMITemplateItems { get; private set; } = new List<HMITemplateItem>();
        public string SystemPath { get; private set; }
        public string CustomPath { get; private set; }

        public string hMITemplateConfigFilePathSystem { get; private set; }
        public string hMITemplateConfigFilePathCustom { get; private set; }

        public const string HmiTemplateExtension = ".HMItemplate";
        public const string HmiTemplatePackgeExtension = ".VpZip";

        public const string HmiTemplateResourceFolder = "\\Images";

        public HMITemplateSet()
        {
            string systemDir = ResourceManager.AppSettings(AppSettingKey_HMITemplateSystemDir, "../etc/Templates/HMI/");
            string customDir = ResourceManager.AppSettings(AppSettingKey_HMITemplateCustomDir, "Templates/HMI/");
            
            // The configured directories end in a slash by default, and AddTemplate and
            // DoDeSerialize join folder and file name by plain string concatenation, so that
            // trailing separator is needed.
            SystemPath = Path.Combine(ServiceManager.RootPath, systemDir);
            CustomPath = Path.Combine(ServiceManager.UserDefinedPath, customDir);

            hMITemplateConfigFilePathSystem = Path.Combine(SystemPath, HMITemplateFileName);
            hMITemplateConfigFilePathCustom = Path.Combine(CustomPath, HMITemplateFileName);
            // Construction itself creates missing template folders and reads both config files.
            LoadHmiTemplates();
        }

        public void LoadHmiTemplates()
        {
            hMITemplateItems.Clear();
            // Both folders are created when missing, even when no config file exists yet.
            if (!Directory.Exists(SystemPath))
            {
                Directory.CreateDirectory(SystemPath);
            }
            if (!Directory.Exists(CustomPath))
            {
                Directory.CreateDirectory(CustomPath);
            }
            if (File.Exists(hMITemplateConfigFilePathSystem))
            {
                // Every child of the root element is read as a template item, whatever its element
                // name, and each item's Path is built from the folder of the file it came from.
                var nodes = VPXDocument.LoadXDocument(hMITemplateConfigFilePathSystem).Elements();
                foreach (var node in nodes.Elements())
                {
                    HMITemplateItem item = new HMITemplateItem();
                    item.DoDeSerialize(node, SystemPath);
                    hMITemplateItems.Add(item);
                }
            }
            // Custom entries are loaded after system ones, so they follow them in the list.
            if (File.Exists(hMITemplateConfigFilePathCustom))
            {
                var nodes = VPXDocument.LoadXDocument(hMITemplateConfigFilePathCustom).Elements();
                foreach (var node in nodes.Elements())
                {
                    HMITemplateItem item = new HMITemplateItem();
                    item.DoDeSerialize(node, CustomPath);
                    hMITemplateItems.Add(item);
                }
            }
        }
        public void SaveHmiTemplates()
        {
            XElement systemItems = new XElement(SegHMITemplateSet);
            XElement customItems = new XElement(SegHMITemplateSet);
            foreach (var item in hMITemplateItems)
            {
                // Items whose level is neither System nor Custom are written to neither file.
                if(item.ItemLevel==HMITemplateItemLevel.System)
                {
                    systemItems.Add(item.DoSerialize());
                }
                else if (item.ItemLevel == HMITemplateItemLevel.Custom)
                {
                    customItems.Add(item.DoSerialize());
                }
            }
            // Both files are rewritten on every save, as an empty HMITemplateSet element when no
            // item has that level.
            XmlHelper.SaveToDiskDirectly(systemItems, hMITemplateConfigFilePathSystem);
            XmlHelper.SaveToDiskDirectly(customItems, hMITemplateConfigFilePathCustom);
        }
        public bool AddTemplate(HMITemplateItem item)
        {
            try
            {
                // A template whose Path does not exist makes the method return false, and nothing
                // is added.
                if (File.Exists(item.Path))
                {
                    string folder = SystemPath;
                    if (item.ItemLevel == HMITemplateItemLevel.Custom)
                        folder = CustomPath;
                    FileInfo fileInfo = new FileInfo(item.Path);
                    // Example: a Custom item with Path C:\work\Line\Line.HMItemplate zips the
                    // whole C:\work\Line folder to CustomPath + Line.VpZip, and Path then points
                    // at that archive. The replace is case-sensitive and hits every occurrence in
                    // the name.
                    string name = fileInfo.Name.Replace(HmiTemplateExtension, HmiTemplatePackgeExtension);
                    ZipHelper.CreateZipArchive(fileInfo.Directory.FullName, folder + name);
                    item.Path = folder + name;
                    // The item is added and the files saved only after the archive was created, so
                    // a failed zip leaves the list unchanged.
                    hMITemplateItems.Add(item);
                    SaveHmiTemplates();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch(Exception ex)
            {
               // Any exception is shown in a message box on the main dispatcher and turned into a
               // false return.
               ServiceManager.MainDispatcher.Invoke(new Action(()=>{
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("提示", ex.ToString());
                }));
                return false;
            }
        }

        public void Dispose()
        {
            // Only clears the in-memory list; files on disk are left alone.
            hMITemplateItems.Clear();
        }
    }

    public class HMITemplateItem
    {
        public uint CameraCount { get; set; }

        public const string SegHMITemplateItem = "HMITemplateItem";
        public const string SegName = "Name";
        public const string SegNameKey = "NameKey";
        public const string SegResolutionX = "ResolutionX";
        public const string SegResolutionY = "ResolutionY";
        public const string SegCameraCount = "CameraCount";
        public const string SegItemDescription = "ItemDescription";
        public const string SegItemLevel = "ItemLevel";
        public const string SegWorkScene = "WorkScene";
        public const string SegInnerToolItem = "InnerToolItem";
        public const string SegItemName = "ItemName";
        public const string SegItemValue = "ItemValue";
        public const string SegFileName = "FileName";

        /// <summary>
        /// These defaults stay in place whenever an attribute is missing from a loaded entry,
        /// because DoDeSerialize passes each current value as its fallback.
        /// </summary>
        public string Name { get; set; } = "空白界面";

        public string NameKey { get; set; }= "HMITemplate.NameKey.Empty";

        public HMITemplateItemLevel ItemLevel { get; set; }

        public double ResolutionX { get; set; } = 1920d;

        public double ResolutionY { get; set; } = 1080d;

        public string ItemDescription { get; set; } = "HMITemplate.ItemDescription.Empty";

        public string Path { get; set; }

        public string WorkScene { get; set; } = "HMITemplate.WorkScene.Empty";

        /// <summary>
        /// Maps each inner tool name to an integer, written as one InnerToolItem child per pair.
        /// </summary>
        public Dictionary<string, int> InnerTools { get; set; }=new Dictionary<string, int>();
        public XElement DoSerialize()
        {
            XElement ele = new XElement(SegHMITemplateItem);
            ele.SetAttributeValue(SegName, Name);
            ele.SetAttributeValue(SegNameKey, NameKey); 
            ele.SetAttributeValue(SegResolutionX, ResolutionX);
            ele.SetAttributeValue(SegResolutionY, ResolutionY);
            ele.SetAttributeValue(SegCameraCount, CameraCount);
            ele.SetAttributeValue(SegItemDescription, ItemDescription);
            ele.SetAttributeValue(SegItemLevel, ItemLevel);
            ele.SetAttributeValue(SegWorkScene, WorkScene);
            // Only the file name is stored. On load it is prefixed with the folder of whichever
            // config file holds the entry, so an archive named Line.VpZip in the custom file comes
            // back as CustomPath + Line.VpZip.
            ele.SetAttributeValue(SegFileName, System.IO.Path.GetFileName(Path));
            foreach (var innerTool in InnerTools)
            {
                var toolItem = new XElement(SegInnerToolItem);
                toolItem.SetAttributeValue(SegItemName, innerTool.Key);
                toolItem.SetAttributeValue(SegItemValue, innerTool.Value);
                ele.Add(toolItem);
            }
            return ele;
        }
        public void DoDeSerialize(XElement node,string folder)
        {
            Name = node.GetAttributeValue(SegName, Name);
            NameKey = node.GetAttributeValue(SegNameKey, NameKey);
            ResolutionX = node.GetAttributeValue(SegResolutionX, ResolutionX);
            ResolutionY= node.GetAttributeValue(SegResolutionY, ResolutionY);
            CameraCount =node.GetAttributeValue(SegCameraCount, CameraCount);
            ItemDescription = node.GetAttributeValue(SegItemDescription, ItemDescription);
            // ItemLevel comes from this attribute, not from which config file the entry was read
            // from.
            ItemLevel = node.GetAttributeValue(SegItemLevel, ItemLevel);
            WorkScene = node.GetAttributeValue(SegWorkScene, WorkScene);
            // Path comes from the saved archive name, or from Name when no archive name was saved.
            Path = folder + node.GetAttributeValue(SegFileName, Name + ".VpZip");
            foreach (var eleItemLevel in node.Elements())
            {
                // Only InnerToolItem children are read. A repeated ItemName keeps the last value,
                // and a missing ItemValue gives 0.
                if (eleItemLevel.Name == SegInnerToolItem)
                {
                    // A missing ItemName yields a null key, which the Dictionary indexer rejects
                    // with ArgumentNullException.
                    var key= eleItemLevel.GetAttributeValue(SegItemName, (string)null);
                    var value = eleItemLevel.GetAttributeValue(SegItemValue, 0);
                    InnerTools[key] = value;
                }
            }
        }
    }
    public class HMIMiniumRole
    {
        /// <summary>
        /// Defaults: open to everyone, with a minimum role level of 9.
        /// </summary>
        public bool Everyone { get; set; } = true;
        public int HMIMinimumRoleLevel { get; set; } = 9; 
    }
}

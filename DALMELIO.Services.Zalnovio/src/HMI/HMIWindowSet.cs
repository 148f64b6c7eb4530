/*
 * Manages one main HMI window and an ordered list of child windows, and stores them in two
 * formats. Save writes each window to its own .window file and returns an index element listing
 * the titles, which Load reads back to rebuild the set. ExportToTemplate writes all windows inline
 * into one template file, copies the images they reference, and zips the result. ImportTemplate
 * unpacks such an archive, places the images under the install folder and loads the windows. Load,
 * template loading and Reset all clear the undo/redo manager, which the move and resize
 * controllers share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;
using DALMELIO.Services.Zalnovio.HMI.UndoManager;

namespace DALMELIO.Services.Zalnovio.HMI
{
    public class HMIWindowSet : IHMIWindowSet
    {
        /// <summary>
        /// Relative folder written into exported image references. ImportTemplate copies images to
        /// this same path under the install folder, and GetImagePathAndSetNewPath resolves relative
        /// paths against that folder, so exported references resolve after import.
        /// </summary>
        public const string FolderForImport = @"HMIWindows\Images\";

        /// <summary>
        /// Subfolder of the folder passed to Save that holds the .window files. Its value is also
        /// stored in the index so Load can find the files again.
        /// </summary>
        private const string SegHMIWindowSetFolder = @"Config\HMIWindows";
        private const string SegHMIWindows = @"HMIWindows";
        private const string SegHMIWindowSet = "HMIWindowSet";
        private const string SegSubFolder = "SubFolder";
        public const string SegMainWindow = "MainWindow";
        private const string SegWindowFileExtension = ".window";
        private const string SegChildWindows = "ChildWindows";
        public const string SegChildWindow = "ChildWindow";
        private const string SegISNewHmiWindowSet = "ISNewHmiWindowSet";
        private const string SegHMIWindowTemplate = "HMIWindowSet";
        public const string SegHMIWindow = "HMIWindow";

        /// <summary>
        /// Child windows in display order. OnWindowsChanged forwards each change notification
        /// through IHMIWindowsChanged.
        /// </summary>
        private NotificationList<IHMIWindow> _childWindows;

        public IHMIWindow MainWindow
        {
            get;
            private set;
        }

        public IReadableList<IHMIWindow> ChildWindows => _childWindows;

        /// <summary>
        /// True for a newly built set and after Reset. Load reads it from the index with false as
        /// the fallback, and ChangeToOldHmiWindowSet sets it to false.
        /// </summary>
        public bool ISNewHmiWindowSet { get; private set; } = true;

        public event CollectionChangedEventHandler<IHMIWindow> IHMIWindowsChanged;

        public HMIWindowSet()
        {
            MainWindow = new HMIWindow()
            {
                IsMainWindow = true
            };
            _childWindows = new NotificationList<IHMIWindow>(OnWindowsChanged, 4);
            // The move and resize controllers receive this same manager instance, which Load,
            // LoadTempalte and Reset later clear.
            UndoRedoManager = new HMIUndoRedoManager();
            HMIMoveController = new HMIMoveController(UndoRedoManager);
            HMIResizeController = new HMIResizeController(UndoRedoManager);
        }

        /// <summary>
        /// Writes the main window and each child to &lt;title&gt;.window in the set folder,
        /// creating the folder if needed. It returns an index holding the subfolder, the flag, the
        /// main title and the child titles in order. Because files are named by title, titles need
        /// to be distinct: two windows with the same title write to one file and the later one
        /// overwrites it. Save never deletes .window files, so files of removed windows remain on
        /// disk.
        /// </summary>
        public XElement Save(string folder)
        {
            string hmiWindowSetFolder = Path.Combine(folder, SegHMIWindowSetFolder);

            if (!System.IO.Directory.Exists(hmiWindowSetFolder))
            {
                System.IO.Directory.CreateDirectory(hmiWindowSetFolder);
            }

            XElement eleRoot = new XElement(SegHMIWindowSet);
            // The subfolder is stored exactly as written here; Load passes it through
            // ConvertSubFolder before using it.
            eleRoot.SetAttributeValue(SegSubFolder, SegHMIWindowSetFolder);
            eleRoot.SetAttributeValue(SegISNewHmiWindowSet, ISNewHmiWindowSet);

            eleRoot.Add(
                new XElement(SegMainWindow, MainWindow.Title));
            string mainFilePath = Path.Combine(hmiWindowSetFolder, MainWindow.Title + SegWindowFileExtension);
            MainWindow.Serialize().SaveToDiskDirectly(mainFilePath);

            XElement eleChildWindowsNode = new XElement(SegChildWindows);
            eleRoot.Add(eleChildWindowsNode);

            if (ChildWindows != null)
            {
                foreach (IHMIWindow display in ChildWindows)
                {
                    eleChildWindowsNode.Add(
                        new XElement(SegChildWindow, display.Title));
                    string childFilePath = Path.Combine(hmiWindowSetFolder, display.Title + SegWindowFileExtension);
                    display.Serialize().SaveToDiskDirectly(childFilePath);
                }
            }

            return eleRoot;
        }

        /// <summary>
        /// Rebuilds the set from an index produced by Save. The main window is deserialized into
        /// the existing MainWindow instance, while the children are replaced by new HMIWindow
        /// objects in index order. Any exception, such as a missing .window file, is logged and not
        /// rethrown, so children loaded before the failure stay and the rest are absent.
        /// </summary>
        public void Load(string folder, XElement ele)
        {
            var trans = UndoRedoManager.CreateTransation();
            try
            {
                ISNewHmiWindowSet = ele.GetAttributeValue<bool>(SegISNewHmiWindowSet, false);
                var subFolder = ele.Attribute(SegSubFolder).Value;

                subFolder = ConvertSubFolder(subFolder);
                string hmiWindowSetFolder = Path.Combine(folder, subFolder);

                var title = ele.Element(SegMainWindow).Value;
                XElement eleMain = XElement.Load(Path.Combine(hmiWindowSetFolder, title + SegWindowFileExtension));
                MainWindow.Deserialize(eleMain);
                // Existing children are dropped only after the main window has deserialized, so a
                // failure while reading the main file leaves them in place.
                _childWindows.Clear();
                foreach (var chid in ele.Element(SegChildWindows).Elements())
                {
                    var childTitle = chid.Value;
                    XElement eleChild = XElement.Load(Path.Combine(hmiWindowSetFolder, childTitle + SegWindowFileExtension));
                    HMIWindow hmiWindow = new HMIWindow();
                    hmiWindow.Deserialize(eleChild);
                    _childWindows.Add(hmiWindow);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("HMI 加载失败：" + ex.ToString());
            }
            finally
            {
                // Runs on success and on failure alike, so the manager is cleared after every load
                // attempt.
                trans.Dispose();
                UndoRedoManager.Clear();
            }
        }

        /// <summary>
        /// Builds the archive folder\name. All windows are serialized inline into one template file
        /// in a fixed temp folder, referenced images are copied into its Images subfolder, and the
        /// temp folder is zipped. Example: name line.VpZip produces a temp file line.HMItemplate
        /// and the archive folder\line.VpZip. The temp folder is deleted again in finally,
        /// exceptions reach the caller, and the method returns true whenever it returns at all.
        /// </summary>
        public bool ExportToTemplate(string folder, string name)
        {
            // Any existing folder at this path is removed first, so the archive holds only the
            // files of this export.
            string tempPath = System.IO.Path.GetTempPath() + "HMITemplateExport";
            if (System.IO.Directory.Exists(tempPath))
            {
                System.IO.Directory.Delete(tempPath, true);
            }
            System.IO.Directory.CreateDirectory(tempPath);
            try
            {
                if (!System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.CreateDirectory(folder);
                }
                List<string> imagePath = new List<string>();
                XElement eleWindows = new XElement(SegHMIWindowSet);

                XElement eleMain = MainWindow.Serialize();
                eleWindows.Add(new XElement(SegMainWindow, eleMain));
                GetImagePathAndSetNewPath(eleMain, imagePath, FolderForImport);

                if (ChildWindows != null)
                {
                    foreach (IHMIWindow display in ChildWindows)
                    {
                        XElement eleChild = display.Serialize();
                        eleWindows.Add(new XElement(SegChildWindow, eleChild));
                        GetImagePathAndSetNewPath(eleChild, imagePath, FolderForImport);
                    }
                }
                eleWindows.SaveToDiskDirectly(tempPath + "\\" + name.Replace(".VpZip", ".HMItemplate"));

                ServiceManager.Instance.GetService<IZalnovioService>();
                string folderImages = tempPath + @"\Images";
                Directory.CreateDirectory(folderImages);
                foreach (string path in imagePath)
                {
                    System.IO.FileInfo fileCopy = new System.IO.FileInfo(path);
                    // Only the file name is kept, which matches the bare names written into the
                    // references. Two images with the same name from different folders map to one
                    // target, and the last one copied wins.
                    File.Copy(path, folderImages + @"\" + fileCopy.Name, true);
                }
                ZipHelper.CreateZipArchive(tempPath, folder + "\\" + name);
            }
            catch
            {
                throw;
            }
            finally
            {
                System.IO.Directory.Delete(tempPath, true);
            }
            return true;
        }

        /// <summary>
        /// 获取图片路径 新路径设置为相对路径
        /// </summary>
        /// <param name="windowNode">窗口node</param>
        /// <param name="paths">原文件的路径</param>
        /// <param name="newFolder">存放的文件夹</param>
        private void GetImagePathAndSetNewPath(XElement windowNode, List<string> paths, string newFolder)
        {
            // Follows the chain Tools/Tool/Setting/ImagePath/RefItem and skips any tool that lacks
            // a link in that chain or has no CustomValue attribute.
            var eleTools = windowNode.Element("Tools");
            if (eleTools == null)
            {
                return;
            }

            foreach (var eleTool in eleTools.Elements("Tool"))
            {
                var eleSetting = eleTool?.Element("Setting");
                if (eleSetting == null)
                {
                    continue;
                }

                var eleImagePath = eleSetting.Element("ImagePath")?.Element("RefItem");
                var path = eleImagePath?.GetAttributeValue("CustomValue", (string)null);
                if (path == null)
                {
                    continue;
                }

                // A path that does not exist as given is tried again relative to the install
                // folder. If neither exists, the reference is left unchanged and no file is
                // collected.
                var fileInfo = new FileInfo(path);
                if (!fileInfo.Exists)
                {
                    // 这里path有可能是相对路径
                    fileInfo = new FileInfo(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + "\\" + path);
                    if (!fileInfo.Exists)
                    {
                        continue;
                    }
                }

                // Example: CustomValue Images\a.png that is found only under the install folder is
                // collected by its full path and rewritten to HMIWindows\Images\a.png.
                paths.Add(fileInfo.FullName);
                // 设置相对目录为当前目录下 path可能为 xxx/xxx/xx/xxxx  现在只截取xxxxx部分作为新的相对路径
                eleImagePath?.SetAttributeValue("CustomValue", newFolder + fileInfo.Name);
            }
        }

        /// <summary>
        /// Loads a template from folder\name. A .VpZip file (exact-case extension) is extracted to
        /// a fixed temp folder, and the template used is the file named like the archive with
        /// .HMItemplate, or else the first extracted file ending in .HMItemplate. Any other file is
        /// loaded directly as template XML. Any exception shows a message box naming the file and
        /// returns false. Otherwise it returns true, even when an archive holds no template and
        /// nothing is loaded.
        /// </summary>
        public bool ImportTemplate(string folder, string name)
        {
            string filePath = Path.Combine(folder, name);
            try
            {
                string tempPath = System.IO.Path.GetTempPath() + "HMITemplateImport";
                string templatePath = filePath;
                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Extension == ".VpZip")
                {
                    ZipHelper.ExtractZipArchive(filePath, tempPath);
                    var fileTemp = new System.IO.FileInfo(tempPath + "\\" + fileInfo.Name.Replace(".VpZip", ".HMItemplate"));
                    if (!fileTemp.Exists)
                    {
                        // 这里是为了兼容以前4.1.0.22462版本 导出HMI模板时,解压出 *.VpHMItemplate的文件,然后再导入HMI窗口同时关闭报错的方法:直接查找路径下防止.HMItemplate的文件代替*.VpHMItemplate
                        var find = Directory.GetFiles(tempPath).FirstOrDefault(x => x.EndsWith(".HMItemplate"));
                        if (find != null)
                        {
                            fileTemp = new System.IO.FileInfo(find);
                        }
                    }

                    if (fileTemp.Exists)
                    {
                        templatePath = fileTemp.FullName;

                        // 拷贝图片到安装目录下
                        if (Directory.Exists(tempPath + @"\Images"))
                        {
                            // Images go to HMIWindows\Images under the install folder, the same
                            // relative folder the export wrote into the references.
                            string installPath = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder;
                            string folderImages = installPath + @"\HMIWindows\Images\";
                            if (!Directory.Exists(folderImages))
                            {
                                Directory.CreateDirectory(folderImages);
                            }
                            ZipHelper.CopyDirectory(tempPath + @"\Images", folderImages, true);
                        }
                        LoadTempalte(templatePath);
                    }

                    System.IO.Directory.Delete(tempPath, true);
                }
                else
                {
                    LoadTempalte(filePath);
                }
            }
            catch (Exception ex)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("提示", "文件" + filePath + $"似乎不是一个有效的HMI模板文件,请检查后重试\n{ex.ToString()}", MessageBoxButtonEnum.Ok, true, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 加载模板
        /// </summary>
        /// <param name="filePath">模板文件路径</param>
        private void LoadTempalte(string filePath)
        {
            // A missing file is ignored without notice. Otherwise the main window comes from
            // MainWindow/HMIWindow, and each ChildWindow element's HMIWindow child becomes a new
            // child window in document order. Importing is set on each window while it
            // deserializes and is reset afterwards, even on error. A failing child is logged and
            // skipped; any other failure is logged and rethrown to ImportTemplate.
            if (File.Exists(filePath))
            {
                var trans = UndoRedoManager.CreateTransation();
                try
                {
                    var eleRoot = XElement.Load(filePath);
                    var eleMain = eleRoot.Element(SegMainWindow).Element(SegHMIWindow);
                    MainWindow.Importing = true;
                    MainWindow.Deserialize(eleMain);
                    _childWindows.Clear();
                    // The MainWindow element sits in the same list of root elements, so the loop
                    // filters by name to skip it.
                    foreach (var eleChild in eleRoot.Elements())
                    {
                        if (eleChild.Name == SegChildWindow)
                        {
                            var eleChildWindow = eleChild.Element(SegHMIWindow);
                            var child = new HMIWindow();
                            try
                            {
                                child.Importing = true;
                                child.Deserialize(eleChildWindow);
                                _childWindows.Add(child);
                            }
                            catch (Exception ex)
                            {
                                Logger.WriteLineError("HMI 导入 反序列化子窗口失败：" + ex.ToString());
                            }
                            finally
                            {
                                child.Importing = false;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("HMI 导入失败：" + ex.ToString());
                    throw;
                }
                finally
                {
                    MainWindow.Importing = false;
                    trans.Dispose();
                    UndoRedoManager.Clear();
                }
            }
        }

        /// <summary>
        /// Replaces a trailing Set with s. Example: Config\HMIWindowSet becomes Config\HMIWindows,
        /// while the Config\HMIWindows value that Save writes passes through unchanged.
        /// </summary>
        private string ConvertSubFolder(string folderPath)
        {
            var oldFolderArchive = "Set";
            if (folderPath.EndsWith(oldFolderArchive))
            {
                folderPath = folderPath.Substring(0, folderPath.Length - oldFolderArchive.Length) + "s";
            }
            return folderPath;
        }

        public void Add(IHMIWindow window)
        {
            _childWindows.Add(window);
        }

        public void Remove(IHMIWindow window)
        {
            _childWindows.Remove(window);
        }

        /// <summary>
        /// Only sets the flag to false; Reset sets it back to true.
        /// </summary>
        public void ChangeToOldHmiWindowSet()
        {
            ISNewHmiWindowSet = false;
        }

        /// <summary>
        /// Returns the set to the state of a new instance. Children are cleared, the main window is
        /// replaced, undo history is cleared, the move and resize controllers are ended, and the
        /// flag is set back to true. The undo manager and both controllers are kept rather than
        /// recreated.
        /// </summary>
        public void Reset()
        {
            _childWindows.Clear();

            (MainWindow as HMIWindow)?.Reset();
            (MainWindow as HMIWindow)?.Dispose();
            MainWindow = new HMIWindow()
            {
                IsMainWindow = true
            };

            UndoRedoManager.Clear();
            HMIMoveController.EndMove();
            HMIResizeController.End();

            ISNewHmiWindowSet = true;
        }

        /// <summary>
        /// Re-raises child list changes with the set itself as the sender.
        /// </summary>
        private void OnWindowsChanged(object sender, CollectionChangedArgs<IHMIWindow> e)
        {
            IHMIWindowsChanged?.Invoke(this, e);
        }

        public IHMIUndoRedoManager UndoRedoManager { get; }

        public IDisplayElementPositionController HMIMoveController { get; }
        public IDisplayElementResizeController HMIResizeController { get; }
    }
}

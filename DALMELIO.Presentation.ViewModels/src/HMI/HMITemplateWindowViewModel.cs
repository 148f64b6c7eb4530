/*
 * Imports an HMI template file and offers it as a new template item. LoadTempalte resets the HMI
 * service, unpacks a .VpZip archive or copies any other file into a temporary import folder, and
 * hands the XML to LoadTemplateXML. LoadTemplateXML fills NewHMITemplateItem with the name, path,
 * main-window resolution and per-name tool counts. The two import commands then add that item to
 * _hMITemplateSet at custom or system level and, on success, to ItemViewModels. A double click
 * passes the selected item's model to OnSelectTemplate subscribers.
 */
using System;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.HMI.Basic;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// HMI模板导出界面交互
    /// </summary>
    public class HMITemplateWindowViewModel : ViewModel
    {
        public const string BlankKey = "HMITemplateWindowViewModel.Blank";

        public const string ImportItemKey = "HMITemplateWindowViewModel.ImportTemplate";

        public HMITemplateSet _hMITemplateSet { get; set; }

        public ObservableCollection<HMITemplateItemViewModel> ItemViewModels { get; set; }

        public ObservableCollection<HMITemplateItemViewModel> DefaultItemViewModels { get; set; }

        private HMITemplateItemViewModel _selectedHmiTemplateItem;
        public HMITemplateItemViewModel SelectedHmiTemplateItem
        {
            get { return _selectedHmiTemplateItem; }
            set
            {
                _selectedHmiTemplateItem = value;
                this.RaisePropertyChanged("SelectedHmiTemplateItem");
            }
        }

        private string _newHMIFileName;
        public string NewHMIFileName
        {
            get { return _newHMIFileName; }
            set
            {
                _newHMIFileName = value;
                RaisePropertyChanged("NewHMIFileName");
            }
        }

        private int _groupSelectedIndex;
        public int GroupSelectedIndex
        {
            get { return _groupSelectedIndex; }
            set
            {
                _groupSelectedIndex = value;
                this.RaisePropertyChanged("GroupSelectedIndex");
            }
        }

        private HMITemplateItemViewModel _newHMITemplateItem;
        public HMITemplateItemViewModel NewHMITemplateItem
        {
            get { return _newHMITemplateItem; }
            set
            {
                _newHMITemplateItem = value;
                RaisePropertyChanged("NewHMITemplateItem");
            }
        }

        public ButtonCommand LeftDoubleClickCommand { get; set; }

        public ButtonCommand ImportToCustomTemplateCommand { get; set; }

        public ButtonCommand ImportToSystemTemplateCommand { get; set; }

        public ButtonCommand SelectFileCommand { get; set; }

        /// <summary>
        /// Raised with the selected item's underlying template model, not its view model.
        /// </summary>
        public event EventHandler<HMITemplateItem> OnSelectTemplate;

        // 是否为启动程序时的选择模式
        public bool StartUpMode { get; set; }

        /// <summary>
        /// The dialog filters for *.VpZip and starts in C:\; a cancelled dialog loads nothing.
        /// </summary>
        private void SelectFile(object obj)
        {
            string filename = "";
            var bRes = DialogUtilities.OpenFile("VP HMI 模板文件(*.VpZip)|*.VpZip", "C:\\", out filename);
            if (bRes)
            {
                LoadTempalte(filename);
            }
        }

        /// <summary>
        /// Reset runs first, so it takes effect even when the load then fails. Every exception
        /// inside, such as malformed XML or a missing element, is caught and only logged.
        /// </summary>
        public void LoadTempalte(string filename)
        {
            try
            {
                // 恢复初始状态
                ServiceManager.Instance.GetService<IHMIService>().Reset();
                // GetTempPath ends with a separator, so this names a HMITemplateImport folder
                // directly under the temp folder. Deleting it first keeps files from an earlier
                // import out of this one and lets File.Copy below run without overwrite.
                string dir = Path.GetTempPath() + "HMITemplateImport";
                if(Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
                FileInfo fileInfo = new FileInfo(filename);
                // The extension test is case-sensitive: only a name ending exactly in .VpZip is
                // unpacked, and any other file is copied in as it is and read as XML.
                if (fileInfo.Extension == ".VpZip")
                {
                    // Zip解压缩
                    Infrastructure.Extensions.ZipHelper.ExtractZipArchive(filename, dir);
                    // The archive must hold an XML file named after the archive, so importing
                    // Line.VpZip reads HMITemplateImport\Line.HMItemplate. If that file is absent,
                    // nothing is loaded and no error is shown.
                    FileInfo fileDir = new FileInfo(dir + @"\" + fileInfo.Name.Replace(".VpZip", ".HMItemplate"));
                    if (fileDir.Exists)
                    {
                        string dirPath = fileDir.FullName;
                        LoadTemplateXML(dirPath);
                        if (Directory.Exists(dir + @"\Images"))
                        {
                            // 存储图片到HMIImages
                            string imageDir = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder;
                            // Bundled images are copied with overwrite into the HMIWindows\Images
                            // folder under the project folder. The path is joined without a
                            // separator, so ZalnovioFolder must already end in a backslash.
                            Infrastructure.Extensions.ZipHelper.CopyDirectory(dir + @"\Images", imageDir + @"HMIWindows\Images\", true);
                        }
                    }
                    
                }
                else
                {
                    string dirPath = Path.Combine(dir, fileInfo.Name);
                    Directory.CreateDirectory(dir);
                    File.Copy(filename, dirPath);
                    LoadTemplateXML(dirPath);
                }

            }
            catch (Exception ex)
            {
                Models.Base.Specific.Log.RunningLog.ShowError("0x00800010", "LoadTempalte", ex.ToString());
            }
        }

        /// <summary>
        /// Requires root/MainWindow/HMIWindow. If either element is missing, Element returns null
        /// and the chained call throws, which LoadTempalte catches. The main window supplies only
        /// the resolution.
        /// </summary>
        private void LoadTemplateXML(string filename)
        {
            XElement root = XElement.Load(filename);
            XElement hmiWindow = root.Element("MainWindow").Element("HMIWindow");
            HMIWindow mainHMIWindow = new HMIWindow();
            mainHMIWindow.Deserialize(hmiWindow);

            // 相机数量统计
            Dictionary<string, int> toolDic = new Dictionary<string, int>();
            // Only ChildWindow elements are counted, not the main window's tools. Tools are keyed
            // by ToolInfo.Name: a child with two tools named A and another with one A and one B
            // give A=3 and B=1.
            foreach (XElement xmlWindow in root.Elements())
            {
                if (xmlWindow.Name == "ChildWindow")
                {
                    XElement chidWindow = xmlWindow.Element("HMIWindow");
                    HMIWindow hmiChid = new HMIWindow();
                    hmiChid.Deserialize(chidWindow);
                    foreach (IHMITool tool in hmiChid.HMIToolList)
                    {
                        if (!toolDic.ContainsKey(tool.ToolInfo.Name))
                        {
                            toolDic[tool.ToolInfo.Name] = 1;
                            continue;
                        }

                        toolDic[tool.ToolInfo.Name] = toolDic[tool.ToolInfo.Name] + 1;
                    }
                    // Each deserialized child is disposed once its tools are counted; the main
                    // window is disposed at the end.
                    hmiChid.Dispose();
                }
            }

            NewHMIFileName = filename;

            // IsEnabled starts true and is set false once the item has been imported.
            NewHMITemplateItem = new HMITemplateItemViewModel(new HMITemplateItem()) { IsEnabled = true };
            // The name is the last backslash-separated segment without .HMItemplate, so
            // ...\Line.HMItemplate gives Line. Path refers to the file in the import folder, which
            // the next LoadTempalte call deletes.
            NewHMITemplateItem.Name = filename.Split(new char[] { '\\' }).Last().Replace(".HMItemplate","");
            NewHMITemplateItem.Path = filename;
            NewHMITemplateItem.ResolutionX = mainHMIWindow.Width;
            NewHMITemplateItem.ResolutionY = mainHMIWindow.Height;
            NewHMITemplateItem.InnerTools = toolDic;
            mainHMIWindow.Dispose();
        }

        /// <summary>
        /// Whether AddTemplate succeeds or fails, NewHMITemplateItem is cleared at the end, so a
        /// second click does nothing until another file is loaded.
        /// </summary>
        private void ImportToCustomTemplate(object obj)
        {
            if(NewHMITemplateItem == null)
            {
                return;
            }

            NewHMITemplateItem.templateItem.ItemLevel = HMITemplateItemLevel.Custom;
            if (this._hMITemplateSet.AddTemplate(NewHMITemplateItem.templateItem))
            {
                NewHMITemplateItem.IsEnabled = false;
                ItemViewModels.Add(NewHMITemplateItem);
                // A null translation falls back to an empty message here and in the other messages
                // below.
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                        TranslateHelper.Translate("Info"),
                        TranslateHelper.Translate("HMITemplateWindowViewModel.AddCustom.Success") ?? "",
                        MessageBoxButtonEnum.OK);
            }
            else
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                        TranslateHelper.Translate("Info"),
                        TranslateHelper.Translate("HMITemplateWindowViewModel.AddCustom.Failed") ?? "",
                        MessageBoxButtonEnum.OK);
            }

            NewHMITemplateItem = null;
        }

        /// <summary>
        /// Unlike the custom import, this leaves NewHMITemplateItem set after both success and
        /// failure.
        /// </summary>
        private void ImportToSystemTemplate(object obj)
        {
            if (NewHMITemplateItem == null)
            {
                return;
            }

            NewHMITemplateItem.templateItem.ItemLevel = HMITemplateItemLevel.System;
            if (!this._hMITemplateSet.AddTemplate(NewHMITemplateItem.templateItem))
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                        TranslateHelper.Translate("Info"),
                        TranslateHelper.Translate("HMITemplateWindowViewModel.AddSystem.Failed") ?? "",
                        MessageBoxButtonEnum.OK);
                return;
            }

            NewHMITemplateItem.IsEnabled = false;
            ItemViewModels.Add(NewHMITemplateItem);
            ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                    TranslateHelper.Translate("Info"),
                    TranslateHelper.Translate("HMITemplateWindowViewModel.AddSystem.Success") ?? "",
                    MessageBoxButtonEnum.OK);
        }

        void LeftDoubleClick(object obj)
        {
            // Does nothing if nothing is selected when the double click arrives.
            if (this.SelectedHmiTemplateItem == null)
            {
                return;
            }
            this.OnSelectTemplate?.Invoke(this, this.SelectedHmiTemplateItem.templateItem);
        }

        /// <summary>
        /// ItemViewModels, DefaultItemViewModels and _hMITemplateSet must all be set before
        /// cleaning; the template set is disposed after both lists are emptied.
        /// </summary>
        protected override void OnClean()
        {
            //清理所有的变量子项
            ItemViewModels.Clear();
            DefaultItemViewModels.Clear();
            this._hMITemplateSet.Dispose();
        }
    }
}

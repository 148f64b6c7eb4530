/*
 * Drives the start page. It builds the template tabs and the history list, exposes the commands
 * bound to its buttons, and turns a double-click on an entry into opening a project. The
 * constructor resolves ISolutionManagerService, creates the tab view models with itself as owner,
 * subscribes to solution-history changes and finally calls Reload, which fills the tabs and
 * history from that service. A successful open hides the page and raises LoadProject with the
 * project kind and folder; a failed open makes the page visible again. IsInMainTemplate and
 * SelectedProjectGroup track whether a group is drilled into, and BackCommand resets that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public class StartPageViewModel : ViewModel
    {
        /// <summary>
        /// Resolved once in the constructor. Reload and RealodHistory read templates and history
        /// from it, and the double-click handler opens files through it.
        /// </summary>
        private readonly ISolutionManagerService _solutionManagerService;
        private GenericTemplateInfoViewModel _genericTemplates;
        private ProductTemplateInfoViewModel _productTemplates;
        private CustomTemplateInfoViewModel _customTemplates;
        private OnlineTemplateInfoViewModel _onlineTemplates;
        private HistoryInfoViewModel _historyInfoVm;
        /// <summary>
        /// Backing list for Templates. Only the four template tabs go in here; the history view
        /// model is exposed separately through HistoryInfoVm.
        /// </summary>
        private ObservableCollection<TemplateInfoViewModelBase> _templates;
        private bool _isInMainTemplate;
        private ProjectGroupInfoViewModelBase _selectedProjectGroup;

        /// <summary>
        /// Raised by OnLoadProject after a project opens. Folder is empty for a blank project, the
        /// chosen file's directory for an opened file, and the project's FolderPath otherwise.
        /// </summary>
        public event EventHandler<LoadProjectEventArgs> LoadProject;

        /// <summary>
        /// 是否在主界面
        /// </summary>
        public bool IsInMainTemplate
        {
            get
            {
                return _isInMainTemplate;
            }

            set
            {
                if (_isInMainTemplate != value)
                {
                    _isInMainTemplate = value;
                    RaisePropertyChanged("IsInMainTemplate");
                }
            }
        }

        /// <summary>
        /// 选择的项目组
        /// </summary>
        public ProjectGroupInfoViewModelBase SelectedProjectGroup
        {
            get
            {
                return _selectedProjectGroup;
            }

            set
            {
                if (_selectedProjectGroup != value)
                {
                    _selectedProjectGroup = value;
                    RaisePropertyChanged("SelectedProjectGroup");
                }
            }
        }

        #region Command
        /// <summary>
        /// 打开样例命令
        /// </summary>
        public ButtonCommand OpenSamples { get; }

        /// <summary>
        /// 帮助命令
        /// </summary>
        public ButtonCommand OpenHelp { get; }

        /// <summary>
        /// 返回命令
        /// </summary>
        public ButtonCommand BackCommand { get; }

        /// <summary>
        /// 鼠标双击模版项目命令
        /// </summary>
        public Command LeftDoubleClickCommand { get; }
        #endregion

        /// <summary>
        /// 模版
        /// </summary>
        public ReadOnlyObservableCollection<TemplateInfoViewModelBase> Templates { get; }

        /// <summary>
        /// 历史信息Vm
        /// </summary>
        public HistoryInfoViewModel HistoryInfoVm { get; }

        public StartPageViewModel()
        {
            _solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();

            _templates = new ObservableCollection<TemplateInfoViewModelBase>();
            _genericTemplates = new GenericTemplateInfoViewModel(this) { Description = "Template.Generic" };
            _productTemplates = new ProductTemplateInfoViewModel(this) { Description = "Template.Product" };
            _customTemplates = new CustomTemplateInfoViewModel(this) { Description = "Template.Custom" };
            _onlineTemplates = new OnlineTemplateInfoViewModel(this) { Description = "Template.Online" };
            // History gets an empty Description and is not added to _templates.
            _historyInfoVm = new HistoryInfoViewModel(this) { Description = "" };
            HistoryInfoVm = _historyInfoVm;
            Templates = _templates.AsReadOnly();

            _templates.Add(_genericTemplates);
            _templates.Add(_productTemplates);
            _templates.Add(_customTemplates);
            _templates.Add(_onlineTemplates);

            OpenSamples = new ButtonCommand("Samples", OnOpenSamplesExecuted)
            {
                Description = "Samples",
                Icon = IconEnum.ML_Open,
            };

            // The quick-start button is visible only when the
            // Product-GeneralSpecification/IsShowStartPageQuickStart value equals 1.
            OpenHelp = new ButtonCommand("MainMenu.QuickStart", OnOpenHelpExecuted)
            {
                Description = "MainMenu.QuickStart",
                Icon = IconEnum.MC_QuickHelp,
                IsVisible = ResourceManager.GetValue<int>("Product-GeneralSpecification", "IsShowStartPageQuickStart", 1) == 1
            };

            BackCommand = new ButtonCommand("Back", OnBackExecuted)
            {
                Icon = IconEnum.MBA_GoBack
            };

            LeftDoubleClickCommand = new Command("LeftDoubleClick", OnLeftDoubleClickExecuted);

            // The page starts on the top-level template view rather than inside a group.
            IsInMainTemplate = true;
            // Subscribed before the first Reload so that later history changes refresh the list.
            _solutionManagerService.SolutionHistory.HistoryChanged += SolutionHistory_HistoryChanged;
            // Reload needs the tab view models and _solutionManagerService, so it must run after
            // both are set above.
            Reload();
        }

        private void SolutionHistory_HistoryChanged(object sender, EventArgs e)
        {
            // The history change may be raised off the UI thread. In that case the reload is
            // queued on the main dispatcher at background priority, so the bound collections are
            // updated on that thread.
            if(!ServiceManager.MainDispatcher.CheckAccess())
            {
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(RealodHistory));
                return;
            }
            RealodHistory();
        }

        private void OnLeftDoubleClickExecuted(object obj)
        {
            // The handler picks a branch by the runtime type of the clicked item. The first
            // matching branch wins, so an item matching several type checks is handled by the
            // earliest one.
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            var solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();
            //1.是否打开了vps文件，如果打开，则提示保存；否则，打开项目
            if (obj is ProjectGroupInfoViewModel projectInfo)
            {
                //在主界面则显示类型组
                SelectedProjectGroup = projectInfo;
                // Drilling into a group; BackCommand returns to the top-level view.
                IsInMainTemplate = false;
            }
            else if (obj is BlankProjectInfoViewModel blank)
            {
                // The save prompt appears only when a project is already open, that is when
                // ZalnovioFolder is set; Cancel aborts the whole open.
                if (!string.IsNullOrEmpty(zalnovioService.ZalnovioFolder) && ZalnovioSaveHelper.SaveWithConfirmDialog() == SaveResultEnum.Cancel)
                {
                    return;
                }

                // The page is hidden before opening, and this branch never shows it again, since
                // OpenBlankProject returns no result to check.
                IsVisible = false;
                solutionManagerService.OpenBlankProject();
                OnLoadProject(ProjectTypeEnum.Blank, string.Empty);
            }
            else if (obj is OpenProjectInfoViewModel)
            {
                // The dialog accepts .zalnovio and .vpsx files and starts in the user's desktop
                // folder.
                var filter = "Vpsx files (*.zalnovio,*.vpsx)|*.zalnovio;*.vpsx";
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

                // Cancelling the file dialog skips the save prompt entirely, because the prompt is
                // only reached after a file is chosen.
                if (DialogUtilities.OpenFile(filter, folder, out string filepath))
                {
                    if (!string.IsNullOrEmpty(zalnovioService.ZalnovioFolder) && ZalnovioSaveHelper.SaveWithConfirmDialog() == SaveResultEnum.Cancel)
                    {
                        return;
                    }
                    // The folder passed to LoadProject is the directory that contains the chosen
                    // file.
                    string workPath = Path.GetDirectoryName(filepath);
                    IsVisible = false;
                    // If Open fails, the page is shown again so the user can pick something else.
                    if (_solutionManagerService.Open(filepath))
                    {
                        OnLoadProject(ProjectTypeEnum.Default, workPath);
                    }
                    else
                    {
                        IsVisible = true;
                    }
                }
            }
            else if (obj is TemplateProjectInfoViewModel template)
            {
                // Same save-then-open pattern as above, using the template's ProjectInfo and
                // reporting its FolderPath.
                if (!string.IsNullOrEmpty(zalnovioService.ZalnovioFolder) && ZalnovioSaveHelper.SaveWithConfirmDialog() == SaveResultEnum.Cancel)
                {
                    return;
                }

                IsVisible = false;
                if (solutionManagerService.OpenTemplateProject(template.ProjectInfo))
                {
                    OnLoadProject(ProjectTypeEnum.Template, template.ProjectInfo.FolderPath);
                }
                else
                {
                    IsVisible = true;
                }
            }
            else if (obj is SampleProjectInfoViewModel samples)
            {
                // Same save-then-open pattern, using the sample's ProjectInfo and reporting its
                // FolderPath.
                if (!string.IsNullOrEmpty(zalnovioService.ZalnovioFolder) && ZalnovioSaveHelper.SaveWithConfirmDialog() == SaveResultEnum.Cancel)
                {
                    return;
                }

                IsVisible = false;
                if (solutionManagerService.OpenSampleProject(samples.ProjectInfo))
                {
                    OnLoadProject(ProjectTypeEnum.Sample, samples.ProjectInfo.FolderPath);
                }
                else
                {
                    IsVisible = true;
                }
            }
            else if (obj is ProjectInfoViewModel projectInfoVm)
            {
                // Reopening the project that is already open (same folder and same file) is
                // refused with a warning instead of a save prompt. Any other history project first
                // asks to save the current one.
                if (!string.IsNullOrEmpty(zalnovioService.ZalnovioFolder))
                {
                    if (zalnovioService.ZalnovioFolder == projectInfoVm.FolderPath && 
                        zalnovioService.ZalnovioFilePath == projectInfoVm.ZalnovioFilePath)
                    {
                        var msgSvr = ServiceManager.Instance.GetService<IMessageBoxService>();
                        ((ISimpleMessage)msgSvr).ShowMessageBox("Warning", "NotSupportOpenZalnovioRepeatly", MessageBoxButtonEnum.OK);
                        return;
                    }
                    else if (ZalnovioSaveHelper.SaveWithConfirmDialog() == SaveResultEnum.Cancel)
                    {
                        return;
                    }
                }

                IsVisible = false;
                if (solutionManagerService.Open(projectInfoVm.ProjectInfo))
                {
                    OnLoadProject(ProjectTypeEnum.Default, projectInfoVm.ProjectInfo.FolderPath);
                }
                else
                {
                    IsVisible = true;
                }
            }
            else if (obj is GlueProjectInfoViewModel glueProject)
            {
                // The glue entry only opens a separate window; it neither prompts to save nor
                // hides the page.
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.GluePackageProjectSample);
            }
        }

        /// <summary>
        /// 返回执行方法
        /// </summary>
        /// <param name="obj"></param>
        private void OnBackExecuted(object obj)
        {
            IsInMainTemplate = true;
        }

        /// <summary>
        /// 打开样例执行方法
        /// </summary>
        /// <param name="obj"></param>
        private void OnOpenSamplesExecuted(object obj)
        {
            try
            {
                // The Samples folder is resolved one level above RootPath. Any failure to start it
                // is shown as a message box instead of propagating.
                Process.Start(Path.Combine(ServiceManager.RootPath, "..", "Samples"));
            }
            catch (Exception ex)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                    "Tips", ex.Message, MessageBoxButtonEnum.OK);
            }
        }

        /// <summary>
        /// 打开帮助执行方法
        /// </summary>
        /// <param name="obj"></param>
        private void OnOpenHelpExecuted(object obj)
        {
            OpenDocument("QuickStartUrl", "VP_QuickStart.pdf");
        }

        /// <summary>
        /// 打开文档方法
        /// </summary>
        /// <param name="urlKey"></param>
        /// <param name="defalutUrl"></param>
        private void OpenDocument(string urlKey, string defalutUrl)
        {
            // Declared outside the try so that the error message can show the path that was
            // attempted.
            string url = "";
            try
            {
                string docDir = ResourceManager.AppSettings("Documents", "DocumentsDir", "Documents");
                url = ResourceManager.AppSettings("Documents", urlKey, defalutUrl);
                // A substring test decides how the value is opened. Values containing web markers,
                // or a drive separator such as C:\, are started as given. Anything else is treated
                // as a file name under RootPath and docDir; for example, VP_QuickStart.pdf with
                // DocumentsDir set to Documents becomes RootPath\Documents\VP_QuickStart.pdf.
                if (url.Contains("http") || url.Contains(".com") || url.Contains(".html")
                    || url.Contains(":\\") || url.Contains(".asp") || url.Contains("www") || url.Contains(".php"))
                {
                    Process.Start(url);
                }
                else
                {
                    url = Path.Combine(ServiceManager.RootPath, docDir, url);
                    Process.Start(url);
                }
            }
            catch (Exception ex)
            {
                // The message includes the resolved url, so a missing document shows where it was
                // looked for.
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                    "Tips", ex.Message + "\n" + url, MessageBoxButtonEnum.OK);
            }
        }

        /// <summary>
        /// 重新加载数据
        /// </summary>
        public void Reload()
        {
            // The first template of each type is used. A type with no template yields null, and
            // Initialize turns that into an empty tab. The generic tab is fixed and is not
            // reloaded here.
            TemplateInfo productTemplateInfo = _solutionManagerService.Templates.FirstOrDefault(x => x.Type == TemplateType.Default);
            TemplateInfo onlineTemplateInfo = _solutionManagerService.Templates.FirstOrDefault(x => x.Type == TemplateType.Online);
            TemplateInfo customTemplateInfo = _solutionManagerService.Templates.FirstOrDefault(x => x.Type == TemplateType.Custom);

            _productTemplates.Initialize(productTemplateInfo);
            _onlineTemplates.Initialize(onlineTemplateInfo);
            _customTemplates.Initialize(customTemplateInfo);

            // Rebuilds the history groups from the service's latest projects, in the same way
            // RealodHistory does.
            _historyInfoVm.Initialize(_solutionManagerService.SolutionHistory.LatestHistoryProjects);
        }

        /// <summary>
        /// 重新加载历史记录
        /// </summary>
        private void RealodHistory()
        {
            // Refreshes only the history and leaves the template tabs untouched.
            _historyInfoVm.Initialize(_solutionManagerService.SolutionHistory.LatestHistoryProjects);
        }

        /// <summary>
        /// 加载项目
        /// </summary>
        /// <param name="projectType"></param>
        /// <param name="folder"></param>
        public virtual void OnLoadProject(ProjectTypeEnum projectType, string folder)
        {
            // With no subscribers, the open still happens but nothing further is notified.
            LoadProject?.Invoke(this, new LoadProjectEventArgs(projectType, folder));
        }
    }

    /// <summary>
    /// Payload of LoadProject, fixed at construction: the kind of project opened and its folder.
    /// </summary>
    public class LoadProjectEventArgs : EventArgs
    {
        public LoadProjectEventArgs(ProjectTypeEnum project, string folder)
        {
            Project = project;
            Folder = folder;
        }
        public ProjectTypeEnum Project { get; }
        public string Folder { get; }
    }
}

/*
 * Builds the application's main menu as a context-menu view model. The constructor gets its
 * services from the ServiceManager singleton, creates the fixed items in display order, and fills
 * the sample, tool and language submenus once. File actions reuse the toolbar view model's
 * commands. The recent-file, sample, tool, language and settings actions go through five commands
 * kept as fields, and each handler reads its target from the command parameter. The recent list is
 * rebuilt every time the menu opens, and a status event from the Zalnovio service enables or
 * disables some entries.
 */
using System;
using System.Diagnostics;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu;
using DALMELIO.Services.SystemServices;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.StartPage;

namespace DALMELIO.Presentation.ViewModels.MainPageToolbar
{
    public class MainPageMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// Each of these commands is shared by every child item generated for its submenu. The
        /// item's CommandParameter, or the item itself, tells the handler which entry was picked.
        /// </summary>
        private readonly Command _recentOpenCommand;
        private readonly Command _openSamplesCommand;
        private readonly Command _openToolCommand;
        private readonly Command _changeLanguageCommand;
        private readonly Command _settingsCommand;
        private readonly ISolutionManagerService _solutionManagerService;
        private readonly IZalnovioService _zalnovioService;
        private readonly IServiceToolService _serviceToolService;
        private readonly ISystemSettingManager _systemSettingManager;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IHostManager _hostManager;
        public MainPageToolBarViewModel MainToolBar { get; }

        public MenuItemViewModel NewSolution { get; }

        public MenuItemViewModel OpenSolution { get; }

        public MenuItemViewModel RecentOpen { get; }

        public MenuItemViewModel Samples { get; }

        public MenuItemViewModel CloseSolution { get; }

        public MenuItemViewModel Save { get; }

        public MenuItemViewModel SaveAs { get; }

        public MenuItemViewModel AppSmartCombine { get; }

        public MenuItemViewModel Tools { get; }

        public MenuItemViewModel Language { get; }

        public MenuItemViewModel Settings { get; }

        public MenuItemViewModel QuickStart { get; }

        public MenuItemViewModel UserManual { get; }

        public MenuItemViewModel UserFeedback { get; }

        public MenuItemViewModel Faq { get; }

        public MenuItemViewModel About { get; }

        public MenuItemViewModel Exit { get; }
        /// <summary>
        /// Defaults to true, but the constructor always overwrites it from the GeneralSpecification
        /// resource before LoadLanguage runs, so the language list uses the configured value.
        /// </summary>
        private readonly bool _useLanguageToCultureNativeName = true;

        public MainPageMenuViewModel(MainPageToolBarViewModel mainToolBar)
        {
            MainToolBar = mainToolBar;
            _solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Enabled states only change when the service raises StatusChanged. Until the first
            // event, every item keeps its initial state.
            _zalnovioService.StatusChanged += ZalnovioService_OnStatusChanged;
            _serviceToolService = ServiceManager.Instance.GetService<IServiceToolService>();
            _systemSettingManager = ServiceManager.Instance.GetService<ISystemSettingManager>();
            _messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            _hostManager =   ServiceManager.Instance.GetService<IHostManager>();
            _useLanguageToCultureNativeName = ResourceManager.GetValue("GeneralSpecification", "UseLanguageToCultureNativeName", true);
            _recentOpenCommand = new Command("RecentOpen", OnRecentOpenCommandExecuted);
            _openSamplesCommand = new Command("OpenSamples", OnOpenSamplesCommandExecuted);
            _openToolCommand = new Command("OpenTool", OnOpenToolExecuted);
            _changeLanguageCommand = new Command("ChangeLanguage", OnChangeLanguageExecuted);
            _settingsCommand = new Command("Settings", OnSettingsExecuted);
            // These items wrap the toolbar view model's command objects, so the menu entry and the
            // toolbar button trigger the same command.
            NewSolution = new MenuItemViewModel(mainToolBar.NewSolutionCommand)
            {
                Description = "MainMenu.NewSolution",
                KeyGestureText = "Ctrl+N",
                Icon = DALMELIO.Infrastructure.Enums.IconEnum.New
            };
            OpenSolution = new MenuItemViewModel(mainToolBar.OpenSolutionCommand)
            {
                Description = "MainMenu.OpenSolution",
                KeyGestureText = "Ctrl+O",
                Icon = DALMELIO.Infrastructure.Enums.IconEnum.OpenFile
            };
            // RecentOpen, Tools and Language get no command of their own. They act as parents
            // whose children are filled by LoadRecent, LoadTools and LoadLanguage.
            RecentOpen = new MenuItemViewModel()
            {
                Description = "MainMenu.RecentOpen",
            };
            Samples = new MenuItemViewModel(_openSamplesCommand)
            {
                Description = "MainMenu.Samples",

            };
            CloseSolution = new MenuItemViewModel(mainToolBar.CloseSolutionCommand)
            {
                Description = "MainMenu.CloseSolution"
            };
            Save = new MenuItemViewModel(mainToolBar.SaveSolutionCommand)
            {
                Description = "MainMenu.Save",
                KeyGestureText = "Ctrl+S",
                Icon = DALMELIO.Infrastructure.Enums.IconEnum.Save
            };
            SaveAs = new MenuItemViewModel(mainToolBar.SaveAsCommand)
            {
                Description = "MainMenu.SaveAs"
            };
            AppSmartCombine = new MenuItemViewModel(mainToolBar.AppSmartCombineCommand)
            {
                Description = "MainMenu.AppSmartCombine"
            };
            Tools = new MenuItemViewModel()
            {
                Description = "MainMenu.Tools",
                Icon = DALMELIO.Infrastructure.Enums.IconEnum.MenuTools
            };
            Language = new MenuItemViewModel()
            {
                Description = "MainMenu.Language",
            };
            Settings = new MenuItemViewModel(_settingsCommand)
            {
                Description = "MainMenu.Settings",
                Icon = DALMELIO.Infrastructure.Enums.IconEnum.Setting
            };
            // Visibility is read once, at construction. A resource value of 1, which is also the
            // default when the key is absent, shows the entry; any other number hides it.
            // UserManual follows the same rule with its own key.
            QuickStart = new MenuItemViewModel("MainMenu.QuickStart", OnQuickStartExecuted)
            {
                IsVisible = ResourceManager.GetValue("Product-GeneralSpecification", "IsShowMainMenuQuickStart", 1) == 1
            };
            UserManual = new MenuItemViewModel("MainMenu.UserManual", OnUserManualExecuted)
            {
                IsVisible = ResourceManager.GetValue("Product-GeneralSpecification", "IsShowMainMenuUserManual", 1) == 1
            };
            UserFeedback = new MenuItemViewModel("MainMenu.UserFeedback", OnUserFeedbackExecuted);

            Faq = new MenuItemViewModel("MainMenu.Faq", OnFaqExecuted);

            About = new MenuItemViewModel("MainMenu.About", OnAboutExecuted);
            Exit = new MenuItemViewModel("MainMenu.Exit", OnExitExecuted)
            {
                KeyGestureText = "Alt+F4",
                Icon = DALMELIO.Infrastructure.Enums.IconEnum.MenuExit
            };

            // Insertion order is the on-screen order. The separators split the menu into file,
            // save, tools and settings, help, and exit groups.
            Items.Add(NewSolution);
            Items.Add(OpenSolution);
            Items.Add(RecentOpen);
            Items.Add(new MenuSeparatorViewModel());
            Items.Add(CloseSolution);
            Items.Add(new MenuSeparatorViewModel());
            Items.Add(Save);
            Items.Add(SaveAs);
            // AppSmartCombine is always constructed, but it is only placed in the menu when the
            // license feature value is exactly 1. Otherwise the property exists but the entry
            // never shows.
            if (ServiceManager.Instance.GetService<ILicenseService>().GetFeatureData(FeatureCodeType.BvGroup) == 1)
            {
                Items.Add(AppSmartCombine);
            }
            Items.Add(new MenuSeparatorViewModel());
            Items.Add(Tools);
            Items.Add(Language);
            Items.Add(Settings);
            Items.Add(new MenuSeparatorViewModel());
            Items.Add(QuickStart);
            Items.Add(UserManual);
            Items.Add(UserFeedback);
            Items.Add(Faq);
            Items.Add(About);
            Items.Add(new MenuSeparatorViewModel());
            Items.Add(Exit);

            // Samples and tools are loaded only here, so later changes in their providers do not
            // appear in this instance. The language list is also rebuilt after the settings dialog
            // closes.
            LoadSamples();
            LoadTools();
            LoadLanguage();
        }

        /// <summary>
        /// Each of these four items is enabled exactly when the status is anything other than
        /// Running. Save, SaveAs, NewSolution and the remaining items are not touched here.
        /// </summary>
        private void ZalnovioService_OnStatusChanged(object sender, EventArgs e)
        {
            RecentOpen.IsEnabled = _zalnovioService.Status != RunningStatus.Running;
            Samples.IsEnabled = _zalnovioService.Status != RunningStatus.Running;
            CloseSolution.IsEnabled = _zalnovioService.Status != RunningStatus.Running;
            Language.IsEnabled = _zalnovioService.Status != RunningStatus.Running;
        }

        private void OnExitExecuted(object obj)
        {
            _hostManager.ShutDown();
        }

        private void OnAboutExecuted(object obj)
        {
            var service = ServiceManager.Instance.GetService<IWindowPopupService>();
            service.ShowDialogWindow(WindowType.AboutDialog, null);
        }

        /// <summary>
        /// Opens a help document either as a direct target or as a file under the application's
        /// documents folder. urlKey selects an entry in the Documents app settings, falling back to
        /// defalutUrl; the folder comes from DocumentsDir, falling back to Documents.
        /// </summary>
        private void OpenDocument(string urlKey, string defalutUrl)
        {
            var filePath = string.Empty;
            try
            {
                var dir = ResourceManager.AppSettings("Documents", "DocumentsDir", "Documents");
                var url = ResourceManager.AppSettings("Documents", urlKey, defalutUrl);
                // The value counts as a direct target if it contains any of these substrings, so
                // absolute Windows paths containing ':\' are also started as they are. For
                // example, VP_Faq.pdf matches none and becomes RootPath\Documents\VP_Faq.pdf,
                // while help.html matches .html and is started unchanged.
                if (url.Contains("http") || url.Contains(".com") || url.Contains(".html") || url.Contains(":\\") || url.Contains(".asp") || url.Contains("www") || url.Contains(".php"))
                {
                    filePath = url;
                    Process.Start(url);
                }
                else
                {
                    var localFile = System.IO.Path.Combine(ServiceManager.RootPath, dir, url);
                    // filePath is set before Process.Start so that, if starting fails, the message
                    // box can show which path was tried.
                    Process.Start(filePath = localFile);
                }
            }
            catch (Exception e)
            {
                // Any failure here, such as a missing file or no program associated with the file
                // type, is shown as a Tips message: the exception text followed by the attempted
                // path. filePath is still empty if a settings lookup threw.
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", e.Message + "\n" + filePath, MessageBoxButtonEnum.OK, true);
            }
        }

        private void OnFaqExecuted(object obj)
        {
            OpenDocument("FaqUrl", "VP_Faq.pdf");
        }

        private void OnUserFeedbackExecuted(object obj)
        {
            // Starts a fixed web address directly. Unlike the other help entries it does not go
            // through OpenDocument, so an exception from Process.Start is not caught in this
            // method.
            Process.Start("http://www.vendor.example/message.php");
        }


        private void OnUserManualExecuted(object obj)
        {
            OpenDocument("UserManualUrl", "VP_UserManual.pdf");
        }

        private void OnQuickStartExecuted(object obj)
        {
            OpenDocument("QuickStartUrl", "VP_QuickStart.pdf");
        }

        private void OnSettingsExecuted(object obj)
        {
            var service = ServiceManager.Instance.GetService<IWindowPopupService>();
            // A fresh settings view model is created each time the dialog is opened.
            var vm = new VPSettingViewModel();
            service.ShowDialogWindow(WindowType.VPSettingDialog, vm);

            //保存配置项
            vm.SaveSettingsCommand.Execute(null);
            // The language list is rebuilt after saving, so its check mark follows a language
            // chosen in the settings dialog. Clean is called last, once the view model is no
            // longer used here.
            LoadLanguage();
            vm.Clean();
        }

        private void OnChangeLanguageExecuted(object obj)
        {
            // The parameter is expected to be the clicked language item itself. Its Tag holds the
            // raw language value set in LoadLanguage.
            var menu = obj as MenuItemViewModel;
            if (menu != null)
            {
                // Interpolation turns a null Tag into an empty string, which the check below then
                // ignores.
                var language = $"{menu.Tag}";
                var parameter = _systemSettingManager.Parameters.GetItem<StringParameter>("Language");
                if (!string.IsNullOrEmpty(language))
                {
                    // The check mark moves even when the choice equals the stored value. The
                    // parameter is only written and saved, and the restart notice only shown, when
                    // the value actually changes.
                    Language.MutuallyExclusiveCheck(menu);

                    if (parameter.Value != language)
                    {
                        parameter.Value = language;
                        _systemSettingManager.SaveModifiedParameters();
                        _messageBoxService.ShowMessageBox("Tips", "ItTakeEffectAfterSoftwareRestarted", MessageBoxButtonEnum.OK);
                    }
                }
            }
        }

        private void OnOpenToolExecuted(object obj)
        {
            // Any parameter other than a ServiceToolInfo, including null, is ignored.
            var tool = obj as ServiceToolInfo;
            if (tool != null)
            {
                _serviceToolService.Execute(tool);
            }
        }

        private void OnOpenSamplesCommandExecuted(object obj)
        {
            // Only a ProjectInfo parameter opens a sample. Any other parameter skips straight to
            // hiding the menu.
            var projectInfo = obj as Models.Base.Specific.SolutionManager.ProjectInfo;
            if (projectInfo != null)
            {
                // When ZalnovioFolder is non-empty, the user is first asked to save. Cancel aborts
                // the open and leaves the menu visible; any other result lets the open continue.
                if (!string.IsNullOrEmpty(_zalnovioService.ZalnovioFolder) && ZalnovioSaveHelper.SaveWithConfirmDialog() == SaveResultEnum.Cancel)
                {
                    return;
                }

                _solutionManagerService.OpenSampleProject(projectInfo);
            }

            // Reached after a sample is opened or when the parameter is not a ProjectInfo, but not
            // after a cancelled save prompt.
            IsVisible = false;
        }

        /// <summary>
        /// Uses the same save-prompt guard as the samples handler, but opens the history entry
        /// through Open and leaves IsVisible unchanged.
        /// </summary>
        private void OnRecentOpenCommandExecuted(object obj)
        {
            var projectInfo = obj as Models.Base.Specific.SolutionManager.ProjectInfo;
            if (projectInfo != null)
            {
                if (!string.IsNullOrEmpty(_zalnovioService.ZalnovioFolder) && ZalnovioSaveHelper.SaveWithConfirmDialog() == SaveResultEnum.Cancel)
                {
                    return;
                }
                _solutionManagerService.Open(projectInfo);

            }
        }

        public void Refresh()
        {
            LoadRecent();
        }

        /// <summary>
        /// Rebuilding on every opening keeps the recent list in step with the solution history
        /// without any event from the solution manager. Closing the menu does nothing extra.
        /// </summary>
        protected override void OnIsOpenChanged()
        {
            base.OnIsOpenChanged();
            if (IsOpen)
            {
                Refresh();
            }
        }

        private void LoadRecent()
        {
            //最近在前
            var histories = _solutionManagerService.SolutionHistory.LatestHistoryProjects.OrderByDescending(x => x.LastDateTime).ToList();
            // Clearing first stops entries from piling up across repeated openings.
            RecentOpen.Clear();
            // Numbering restarts on each rebuild and follows the sorted order, so entry 1 is the
            // history item with the latest LastDateTime.
            var index = 1;

            foreach (var item in histories)
            {
                // Entries are numbered from 1 and show only the file name. For example, C:\p\a.zalnovio
                // as the third entry reads "3 a.zalnovio".
                var command = new MenuItemViewModel(_recentOpenCommand)
                {
                    Description = $"{index++} {System.IO.Path.GetFileName(item.ZalnovioFilePath)}",
                    CommandParameter = item
                };
                // The history item itself is the command parameter, which
                // OnRecentOpenCommandExecuted casts to ProjectInfo and opens.
                RecentOpen.Add(command);

            }
        }

        private void LoadSamples()
        {
            Samples.Clear();
            //加载样例解决方案中的例程
            foreach (var group in _solutionManagerService.SolutionSampleProvider.ProjectGroups)
            {
                // Group items have no command; they only hold one group's projects as children.
                // Group descriptions get a Samples. prefix, while project descriptions are used
                // unchanged.
                var groupMenuItem = new MenuItemViewModel()
                {
                    Description = $"Samples.{group.Description}",
                    Name = group.Name,
                    CommandParameter = group,
                };
                foreach (var project in group.Projects)
                {
                    var menuItem = new MenuItemViewModel(_openSamplesCommand)
                    {
                        CommandParameter = project,
                        Description = project.Description,
                        Name = project.Name,
                    };
                    groupMenuItem.Add(menuItem);
                }

                Samples.Add(groupMenuItem);
            }
        }

        private void LoadTools()
        {
            Tools.Clear();
            foreach (var item in _serviceToolService.ThirdToolsProvider.GetTools())
            {
                // Tool descriptions get a Tools. prefix. The tool object is passed as the
                // parameter to OnOpenToolExecuted, which hands it to the service tool service.
                var menuItem = new MenuItemViewModel(_openToolCommand)
                {
                    Description = $"Tools.{item.Description}",
                    CommandParameter = item
                };
                Tools.Add(menuItem);
            }
        }

        private void LoadLanguage()
        {
            Language.Clear();
            var parameter = _systemSettingManager.Parameters.GetItem<StringParameter>("Language");
            MenuItemViewModel checkedMenuItem = null;
            // The choices are the values of the Language parameter's metadata, so that Meta must
            // be an EnumMeta for the cast to succeed.
            foreach (var item in ((Models.Base.ParamMetas.EnumMeta)parameter.Meta).Values)
            {
                var descr = item;
                if (_useLanguageToCultureNativeName)
                {
                    // With the flag on, each value is converted to a culture and shown by that
                    // culture's native name; with it off, the raw value is shown. Tag keeps the
                    // raw value either way, and that is what gets compared and saved.
                    descr = DALMELIO.Infrastructure.Utilities.TranslateHelper.GetCultureNativeName(DALMELIO.Infrastructure.Utilities.TranslateHelper.ConvertLanguageToCulture(item));
                }
                var menu = new MenuItemViewModel(_changeLanguageCommand)
                {
                    Description = $"{descr}",
                    Tag = item,
                    IsCheckable = true
                };
                // This is an exact comparison with the stored value, so a stored value that is not
                // in the list leaves checkedMenuItem null.
                if (item == parameter.Value)
                {
                    checkedMenuItem = menu;
                }
                Language.Add(menu);
            }
            // Applied once after the loop, so the item matching the stored setting is the one left
            // checked.
            Language.MutuallyExclusiveCheck(checkedMenuItem);
        }

    }
}

/*
 * Hosts the editor for a module file. LoadModule resolves the path, unpacks the file through the
 * main virtual group's module setting, rewrites the atom ids in its FlowPage to suit that group,
 * and imports the result into the group. It then builds the designer view model on the main
 * dispatcher. The popup toolbox supplies the atoms available while editing. WindowClosing asks
 * whether to save and, on Yes, starts an export wizard whose work runs on a task and sets Saved
 * once the export succeeds.
 */
using System;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Presentation.ViewModels.AtomSetting.Module;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Core.UtilityService;

namespace DALMELIO.Presentation.ViewModels.Recipe
{
    public class EditModuleWindowViewModel : ViewModel
    {
        #region MemberVariables

        /// <summary>
        /// Holds the resolved path once LoadModule has run and is empty before that.
        /// </summary>
        private string _filePath = string.Empty;
        private AtomSettingGroupModuleViewModel _groupVM;
        /// <summary>
        /// Holds the main virtual group filled by LoadModule; OnClean resets that group's flow
        /// page.
        /// </summary>
        private IAtomGroup _group;
        private PopupGroupAtomToolBoxViewModel _groupAtomsToolBoxViewModel;

        #endregion Fields

        #region Constructors

        public EditModuleWindowViewModel()
        {
            _groupAtomsToolBoxViewModel = new PopupGroupAtomToolBoxViewModel();
        }

        public void LoadModule(string filePath)
        {
            var pageService = ServiceManager.Instance.GetService<IFlowPageService>();
            var flowPageSet = pageService.FlowPageSet;
            // The module content goes into the main virtual group of the current flow page set
            // rather than into a newly created group.
            var vGroup = flowPageSet.GetVirtualAtom(VirtualAtomType.MainGroup) as IAtomGroup;

            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // A path with no drive colon is treated as relative to the ZALNOVIO folder, e.g. "a.mod"
            // becomes ZalnovioFolder\a.mod.
            if (!filePath.Contains(":")) filePath = zalnovioService.ZalnovioFolder + "\\" + filePath;
            _filePath = filePath;

            // The module file is unpacked into the path given by CreateZipTempPath, and the
            // returned path points to the XML document that is loaded next.
            var zipFilePath = (vGroup.Setting as AtomSettingGroupModule).UnZipGroupFile(filePath,
                (vGroup.Setting as AtomSettingGroupModule).CreateZipTempPath(true));
            var doc = XDocument.Load(zipFilePath);
            var settingChild = doc.Root.Element("Setting");
            var flowPageChild = settingChild.Element("FlowPage");
            // Atom ids inside the FlowPage element are rewritten for vGroup. The out string is
            // passed on below so that references elsewhere in Setting can be rewritten to match.
            var newFlowPageChild = AtomSettingGroupModule.ReplaceFlowPageChildAtomsId(vGroup,
                flowPageChild, out var dictionary);
            // The rewritten FlowPage replaces the original element in the document before the
            // import.
            doc.Root.Element("Setting").Element("FlowPage").ReplaceWith(newFlowPageChild);
            // A null or empty string skips the reference rewrite.
            if (!string.IsNullOrEmpty(dictionary))
            {
                AtomSettingGroupModule.ReplaceRefSourcesAndOutputsId(settingChild, dictionary, "ATOM_2147483647");
            }
            vGroup.Import(doc.Root);

            _group = vGroup;

            // Invoke runs this block on the main dispatcher. It sets the designer's drag-drop key
            // and hides its settings, start and stop buttons while the module is being edited.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                // Assigning through the property raises the GroupVM notification; the lines after
                // it use the backing field directly.
                GroupVM = new AtomSettingGroupModuleViewModel(vGroup);
                _groupVM.DesignerViewModel.DragDropKey = "DynamicAtom";
                _groupVM.DesignerViewModel.OpenSettingWindowCommand.IsVisible = false;
                _groupVM.DesignerViewModel.StartGroupCommand.IsVisible = false;
                _groupVM.DesignerViewModel.StopGroupCommand.IsVisible = false;
            });
        }

        protected override void OnClean()
        {
            _groupAtomsToolBoxViewModel.Clean();
            _groupVM?.Clean();
            (_group.GetGroupFlowPage() as FlowPage)?.Reset();
        }

        #endregion Constructors

        #region Properties

        public string FilePath => _filePath;

        public AtomSettingGroupModuleViewModel GroupVM
        {
            get => _groupVM;
            set
            {
                _groupVM = value;
                this.RaisePropertyChanged("GroupVM");
            }
        }

        public PopupGroupAtomToolBoxViewModel GroupAtomsToolBoxViewModel
        {
            get => _groupAtomsToolBoxViewModel;
            set
            {
                _groupAtomsToolBoxViewModel = value;
                this.RaisePropertyChanged("GroupAtomsToolBoxViewModel");
            }
        }

        public bool Saved { get; set; }

        public string WarnningText { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns true when the window may close, which is on Yes or No. Cancel or any other
        /// answer returns false and keeps the window open. The path is resolved the same way
        /// LoadModule resolves it.
        /// </summary>
        public bool WindowClosing(string filePath)
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (!filePath.Contains(":")) filePath = zalnovioService.ZalnovioFolder + "\\" + filePath;
            // Yes is passed as the default button of the three-way prompt.
            var result = ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>()
                .ShowMessageBox("Confirm",
                    $"{TranslateHelper.Translate("DoYouWantToSaveTheModule?")}\r\n{filePath}",
                    Core.Enums.MessageBoxButtonEnum.YesNoCancel, true, null,
                    (Core.Enums.MessageBoxButtonEnum?)Core.Enums.MessageBoxButtonEnum.Yes);
            if (result == Core.Enums.MessageBoxResultExtend.Yes)
            {
                var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                System.Exception ex = null;
                // On Yes, the export runs on a task started from the wizard callback and
                // WindowClosing returns true without waiting for it. Saved becomes true only
                // later, and only if ExportGroupTpPackge finishes without throwing.
                wizardManager.Startup("ModuleExporting", $"{TranslateHelper.Translate("GroupModule.ViewModel.Exporting")}",
                    () =>
                    {
                        ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("ModuleExporting",
                            () =>
                            {
                                try
                                {
                                    GroupVM.DesignerViewModel.ExportGroupTpPackge(Path.GetDirectoryName(filePath),
                                        Path.GetFileName(filePath), wizardManager);
                                    wizardManager.Close();
                                    Saved = true;
                                }
                                catch (Exception exp)
                                {
                                    // On failure the wizard is closed first, then the exception
                                    // message is shown inside the translated export content.
                                    wizardManager.Close();
                                    ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>()
                                        .ShowMessageBox($"{TranslateHelper.Translate("GroupModule.ViewModel.Export.Title")}",
                                            $"{string.Format(TranslateHelper.Translate("GroupModule.ViewModel.Export.Content"), "Error", exp.Message)}",
                                            Core.Enums.MessageBoxButtonEnum.Ok);
                                    ex = exp;
                                }
                            });
                    }, double.NaN, WizardButtonEnum.Cancel, true);
                return true;
            }
            else if (result == Core.Enums.MessageBoxResultExtend.No)
            {
                return true;
            }
            return false;
        }
        #endregion Methods
    }
}

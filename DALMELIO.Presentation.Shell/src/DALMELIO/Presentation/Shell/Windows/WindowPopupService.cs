using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.Shell.Common.Record;
using DALMELIO.Presentation.Shell.Common.Reference;
using DALMELIO.Presentation.Shell.UserControls;
using DALMELIO.Presentation.Shell.UserControls.AtomSetting;
using DALMELIO.Presentation.Shell.UserControls.AtomSetting.Module;
using DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility;
using DALMELIO.Presentation.Shell.UserControls.CTAnalysis;
using DALMELIO.Presentation.Shell.UserControls.DBManager;
using DALMELIO.Presentation.Shell.UserControls.DiagramDesigner;
using DALMELIO.Presentation.Shell.UserControls.GlueWizard;
using DALMELIO.Presentation.Shell.UserControls.HMI.Result;
using DALMELIO.Presentation.Shell.UserControls.Device;
using DALMELIO.Presentation.Shell.UserControls.HMI.Basic.AddProduct;
using DALMELIO.Presentation.Shell.UserControls.HMI.Designer;
using DALMELIO.Presentation.Shell.UserControls.HMI.Result.Image;
using DALMELIO.Presentation.Shell.UserControls.HMI.Runtime;
using DALMELIO.Presentation.Shell.UserControls.HMI.Tables.CommonReport;
using DALMELIO.Presentation.Shell.UserControls.Log;
using DALMELIO.Presentation.Shell.UserControls.MPA;
using DALMELIO.Presentation.Shell.UserControls.PopupViews;
using DALMELIO.Presentation.Shell.UserControls.Preview;
using DALMELIO.Presentation.Shell.UserControls.Recipe;
using DALMELIO.Presentation.Shell.UserControls.Response;
using DALMELIO.Presentation.Shell.UserControls.Variable;
using DALMELIO.Presentation.Shell.UserControls.View;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Alert;
using DALMELIO.Presentation.ViewModels.DBManager;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.GlueWizard;
using DALMELIO.Presentation.ViewModels.MainPageToolbar.MainPageMenusViewModel;
using DALMELIO.Presentation.ViewModels.Preview;
using DALMELIO.Presentation.ViewModels.Recipe;
using DALMELIO.Presentation.ViewModels.StartPage;
using DALMELIO.Presentation.ViewModels.AccountAuthority;
using DALMELIO.Presentation.ViewModels.AtomSetting.Module;
using DALMELIO.Presentation.ViewModels.CTAnalysis;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Presentation.ViewModels.HMI.Basic.AddProduct;
using DALMELIO.Presentation.ViewModels.Log;
using DALMELIO.Presentation.ViewModels.MPA;
using DALMELIO.Presentation.ViewModels.MergeSolution;
using DALMELIO.Presentation.ViewModels.Response;
using DALMELIO.Presentation.ViewModels.Variable;
using DALMELIO.Presentation.ViewModels.View;

namespace DALMELIO.Presentation.Shell.Windows
{
    /// <summary>
    /// Opens the shell's pop-up windows by type, with the caller's view model as their data
    /// context, keeping one open window a type. A type whose view the shell holds opens that view;
    /// any other opens a plain window showing the view model through the data template registered
    /// for its type. Windows are owned by the main window.
    /// </summary>
    public class WindowPopupService : IWindowPopupService
    {
        private readonly Dictionary<WindowType, Window> _windows = new Dictionary<WindowType, Window>();

        /// <summary>
        /// What each open window shows that its caller passed or stored (see CallerContent).
        /// </summary>
        private readonly Dictionary<WindowType, object> _contents = new Dictionary<WindowType, object>();

        /// <summary>
        /// The types whose callers read a result, release what they stored for the window, or
        /// clean its view model right after ShowWindow: those windows are shown modally.
        /// </summary>
        private static readonly HashSet<WindowType> ModalWindowTypes = new HashSet<WindowType>
        {
            WindowType.RangeColorMap, WindowType.ColorMapEditorWindow, WindowType.WindowMPATemplateCustomize,
            WindowType.BlobExEditMaskWindow, WindowType.PMAlignEditModel, WindowType.PopupELTrainingModelWindow,
            WindowType.HMICheckerboard, WindowType.HMIToolBlockEditor_Calculation,
            WindowType.ConnectorEditPinROIWindow, WindowType.ConnectorPMAlignConfigWindow, WindowType.ConnectorSearchMaxConfigWindow,
            WindowType.ConnectorToolBlockConfigWindow, WindowType.ConnectorUpdateParameterToOtherPinsWindow,
            WindowType.ConnectorData, WindowType.ConnectorCalcFunctionDesigner, WindowType.EditDataItemModule,
            WindowType.EditDataItemImageParamters, WindowType.CalibrationCommandFormatWindow, WindowType.GuideAnalysisHistoryData
        };

        /// <summary>
        /// Brings an open window of the type to the front when it shows what the caller passes or
        /// has stored, else closes it and opens one with the new content. The windows whose
        /// callers go on with their result are shown modally, and an operator window that an HMI
        /// button opens as its window's setting says.
        /// </summary>
        public void ShowWindow(WindowType windowType, object dataContext = null)
        {
            if (ShowOwnWindow(windowType, dataContext))
            {
                return;
            }
            if (_windows.TryGetValue(windowType, out var window))
            {
                if (Equals(_contents[windowType], CallerContent(windowType, dataContext)))
                {
                    window.Activate();
                    return;
                }
                window.Close();
            }
            window = Open(windowType, dataContext);
            if (ModalWindowTypes.Contains(windowType)
                || (windowType == WindowType.Add_Button && ServiceManager.Instance.GetService<IHMIService>().CurrentWindow.IsModal))
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }

        public bool? ShowDialogWindow(WindowType windowType, object dataContext = null)
        {
            if (ShowOwnWindow(windowType, dataContext))
            {
                return null;
            }
            var window = Open(windowType, dataContext);
            bool? result = window.ShowDialog();
            // The confirm dialog and the combine editor keep the answer in their own field (the
            // editor's stays null when it is closed without OK or Cancel).
            return window is DialogConfirmWindow confirmWindow ? confirmWindow.result
                : window is StringToolParamEditPopupWindow editWindow ? editWindow.status : result;
        }

        public void CloseWindow(WindowType windowType)
        {
            if (TryGetOpen(windowType, out var window))
            {
                window.Close();
            }
        }

        public void CloseAll()
        {
            foreach (var window in _windows.Values.ToList())
            {
                window.Close();
            }
        }

        /// <summary>
        /// Owns the window by the open window of the type, or by the main window.
        /// </summary>
        public void SetOwner(WindowType windowType, Window window)
        {
            if (!TryGetOpen(windowType, out var owner))
            {
                owner = Application.Current?.MainWindow;
            }
            if (owner != null && owner != window && owner.IsLoaded)
            {
                window.Owner = owner;
            }
        }

        public void Clean()
        {
            CloseAll();
            _windows.Clear();
        }

        private Window Open(WindowType windowType, object dataContext)
        {
            var window = CreateWindow(windowType, dataContext);
            if (window.Owner == null)
            {
                SetOwner(WindowType.MainWindow, window);
            }
            _windows[windowType] = window;
            _contents[windowType] = CallerContent(windowType, dataContext);
            window.Closed += (sender, e) =>
            {
                if (_windows.TryGetValue(windowType, out var open) && open == window)
                {
                    _windows.Remove(windowType);
                }
            };
            return window;
        }

        /// <summary>
        /// The open window of the type. Callers name the atom's settings window AtomSetting or
        /// AtomSettingWindow; when none of those is open it is the one of the types that open the
        /// atom's settings (a container's dialog over the diagram's window first). A wizard that
        /// finishes closes FlowChart: the glue wizard's window, else the atom's settings that hold
        /// the hand-eye, guide and set-pin wizards. The HMI designer's settings (hmiSetting) are
        /// the designer's window.
        /// </summary>
        private bool TryGetOpen(WindowType windowType, out Window window)
        {
            if (!_windows.TryGetValue(windowType, out window))
            {
                window = OpeningTypes(windowType).Where(_windows.ContainsKey).Select(t => _windows[t]).FirstOrDefault();
            }
            return window != null;
        }

        private static IEnumerable<WindowType> OpeningTypes(WindowType windowType)
        {
            switch (windowType)
            {
                case WindowType.AtomSetting:
                case WindowType.AtomSettingWindow:
                    return AtomSettingWindowTypes;
                case WindowType.FlowChart:
                    return new[] { WindowType.GluePackageProjectSample, WindowType.AtomSetting }.Concat(AtomSettingWindowTypes);
                case WindowType.hmiSetting:
                    return new[] { WindowType.HMI };
                default:
                    return Enumerable.Empty<WindowType>();
            }
        }

        private static readonly WindowType[] AtomSettingWindowTypes =
        {
            WindowType.ATOM_SETTING_WND, WindowType.AlgoFlowBasicSetting, WindowType.InteropViewWindow, WindowType.EditAppearance
        };

        /// <summary>
        /// The windows that are not the shell's, shown modally as their callers go on with what
        /// they edit: a pin's blob settings, the Windows Forms form its caller stores, and a sub
        /// tool's editor, which the Cog service (the vision plugin's, registered with its licence)
        /// opens itself. False for any other type.
        /// </summary>
        private static bool ShowOwnWindow(WindowType windowType, object dataContext)
        {
            switch (windowType)
            {
                case WindowType.ConnectorBlobConfigWindow:
                    ((System.Windows.Forms.Form)Interop.ConnectorBlobConfigWindow).ShowDialog();
                    return true;
                case WindowType.SubToolEdit:
                case WindowType.UnittestWindow:
                    ServiceManager.Instance.GetService<ICogService>()?.ShowCogToolEditor((SubToolInfo)dataContext);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// What a window of the type shows that its caller passes, or stores in the interop
        /// service before opening it (the atom, device, recipe template, item or operator window);
        /// null for a window that makes its own.
        /// </summary>
        private static object CallerContent(WindowType windowType, object dataContext)
        {
            switch (windowType)
            {
                case WindowType.InteropViewWindow:
                case WindowType.EditAppearance:
                case WindowType.DebugReferenceWindow:
                    return Interop.Atom;
                case WindowType.DeviceManager:
                    return Interop.DeviceViewModel;
                case WindowType.RecipeEditWindow:
                    return Interop.RecipeViewModel;
                case WindowType.RunHMILogViewWindow:
                    return Interop.HMILogViewViewModel;
                case WindowType.StandardWindow:
                    return Interop.ConnectorSignalChoiceViewModel;
                case WindowType.SelectGraphic:
                    return Interop.AdvancedRecordItemViewModel;
                case WindowType.DeviationAnalysisDataView:
                    return Interop.DeviationAnalysisDataViewModel;
                case WindowType.CalibrationResultDataEditWindow:
                    return Interop.CalibrationResultDataEditWindowViewModel;
                case WindowType.CalibrationNPointDetailWindow:
                    return Interop.CalibrationNPointDetailWindowViewModel;
                case WindowType.CalibrationCommandStatusWindow:
                    return Interop.CalibrationCommandStatusWindowViewModel;
                case WindowType.ObjectViewer:
                case WindowType.Viewer:
                    return Interop.ObjectViewerTarget;
                case WindowType.HMI:
                case WindowType.Add_Button:
                    // The runtime shows the current operator window; the tool bar's designer, its own.
                    var hmiService = ServiceManager.Instance.GetService<IHMIService>();
                    return windowType == WindowType.Add_Button || hmiService.IsRuntime ? hmiService.CurrentWindow : null;
                default:
                    return dataContext;
            }
        }

        private static Window CreateWindow(WindowType windowType, object dataContext)
        {
            switch (windowType)
            {
                case WindowType.AtomDialogConfirm:
                    return new DialogConfirmWindow(dataContext);
                case WindowType.StringToolCombineParamEditWindow:
                    return new StringToolParamEditPopupWindow { DataContext = dataContext };
                // The container's output picker is the same reference picker over the same view model.
                case WindowType.SelectAtomRefOutputWindow:
                case WindowType.MultipleSelectionWindow:
                    return new MultipleRefItemSelectWindow { DataContext = dataContext };
                case WindowType.COMMONREPORTTABLE:
                    return new CommonReportGridEditWindow { DataContext = dataContext };
                case WindowType.LockPasswordViewWindow:
                    return new AtomSettingGroupModuleOpenLockWindow { DataContext = dataContext };
                case WindowType.UnlockPasswordViewWindow:
                    return new AtomSettingGroupModuleCloseLockWindow { DataContext = dataContext };
                case WindowType.RESPONSE_MODEL_MANAGER:
                    return new ResponseManagementWindow { DataContext = dataContext ?? new ResponseManagementViewModel() };
                // The page's own view model (the device page's one instance, or one created for the
                // window and cleaned when it closes).
                case WindowType.DEVICE:
                case WindowType.Device:
                    return HostWindow(windowType, new DevicePage(), DevicePageViewModel.Instance);
                case WindowType.RECIPE:
                case WindowType.Recipe:
                    return PageWindow(windowType, new RecipeServiceControl(), new RecipeServiceViewModel());
                case WindowType.VARIABLE:
                    return PageWindow(windowType, new VariableServiceControl(), new VariableServiceViewModel());
                case WindowType.LogManager:
                    return PageWindow(windowType, new LogPage(), new LogPageViewModel());
                case WindowType.HMI:
                    // The tool bar opens the designer; the switch to runtime opens the current window.
                    return ServiceManager.Instance.GetService<IHMIService>().IsRuntime
                        ? RuntimeWindow(windowType)
                        : PageWindow(windowType, new HMIDesignerPage(), new HMIDesignerPageViewModel());
                case WindowType.Add_Button:
                    return RuntimeWindow(windowType);
                case WindowType.CTANALYSIS:
                    return PageWindow(windowType, new CTAnalysisToolView(), new CTAnalysisToolViewModel());
                case WindowType.CREATE_IMAGE_TEMPLATE:
                case WindowType.WindowMPATemplateCustomize:
                    return PageWindow(windowType, new MPAAdjustImageTemplateSettingView(), new MPAAdjustImageTemplateSettingViewModel(ServiceManager.Instance.GetService<IMPAService>().Setting));
                case WindowType.ADJUST_IMAGE:
                    return PageWindow(windowType, new MPAImageManagerView(), new MPAImageManagerViewModel(ServiceManager.Instance.GetService<IMPAService>().Setting));
                case WindowType.WindowMpaManager:
                    // The device settings of the image manager that opens them, whose commands close them.
                    return HostWindow(windowType, new MPADeviceSetting(), dataContext
                        ?? Application.Current.Windows.OfType<Window>().Select(w => w.DataContext).OfType<MPAImageManagerViewModel>().FirstOrDefault());
                case WindowType.IMAGE_MANAGER:
                    return PageWindow(windowType, new ImageManagerView(), new ImageManagerViewModel());
                case WindowType.USER_MANAGER:
                    return PageWindow(windowType, new AccountAuthoritySettingView(), new AccountAuthoritySettingViewModel());
                case WindowType.REFENCEDCALLSTACK:
                    return PageWindow(windowType, new ReferencedDataServiceView(), new ReferencedDataServiceViewModel());
                case WindowType.APPSMARTCOMBINE:
                    return PageWindow(windowType, new AppSmartMergeView(), new AppSmartMergeViewModel());
                case WindowType.AboutDialog:
                    return PageWindow(windowType, new AboutView(), new MainPageMeun_AbountViewModel());
                case WindowType.HMIAddProductWindow:
                    // Closing after a source was chosen asks whether to drop the new product.
                    var addProduct = new AddProductWindowViewModel();
                    var addProductWindow = PageWindow(windowType, new AddProductControl(), addProduct);
                    addProductWindow.Closing += (sender, e) => e.Cancel = !addProduct.WindowClosing();
                    return addProductWindow;
                case WindowType.GluePackageProjectSample:
                    return PageWindow(windowType, new GlueWizardView(), new GlueWizardViewModel());
                case WindowType.HelpTopic:
                    // The caller passes the window the help belongs to, which owns it.
                    var helpWindow = PageWindow(windowType, new HelpTopicView(), new MainHelpTopicViewModel());
                    helpWindow.Owner = dataContext as Window;
                    return helpWindow;
                // The caller passes its view model, shown in its view.
                case WindowType.HMIOverviewmapView:
                case WindowType.VP_Record:
                case WindowType.OpenHmiImage:
                    // An operator window tool enlarged: its display, by the template its plugin names.
                    var hmiTool = (HMIToolThumbnailViewModel)dataContext;
                    return HostWindow(windowType, Templated(hmiTool, ServiceManager.Instance.GetService<IHMIFactoryManager>().HMIVMCreatorFactory.SelectTemplate(hmiTool.HMITool)), hmiTool);
                case WindowType.MPARange:
                    return HostWindow(windowType, new MPARangeRestrict(), dataContext);
                case WindowType.MPAPreviewWindow:
                    return HostWindow(windowType, new MPARecordDisplay(), dataContext);
                case WindowType.AlgoToolsPreview:
                case WindowType.PreviewDataImageView:
                    // The full-screen copy of an algorithm preview is the one its caller stores.
                    var previewViewModel = (IPreviewViewModel)(windowType == WindowType.AlgoToolsPreview
                        ? ServiceManager.Instance.GetService<IRealTimeInteropService>().CustomPreviewViewModel ?? dataContext
                        : dataContext);
                    return HostWindow(windowType, PreviewView(previewViewModel), previewViewModel);
                case WindowType.GroupSettingView:
                    return HostWindow(windowType, new AtomSettingGroupModulePasswordView(), dataContext);
                case WindowType.RefInputListView:
                    return HostWindow(windowType, new RefInputItemCollectionControl(), ((GroupDiagramDesignerViewModel)dataContext).RefInputItemCollectionControlViewModel);
                case WindowType.RefOutPutListView:
                    return HostWindow(windowType, new RefInputItemCollectionControl(), ((GroupDiagramDesignerViewModel)dataContext).RefOutputItemCollectionControlViewModel);
                case WindowType.ATOM_SETTING_WND:
                case WindowType.AlgoFlowBasicSetting:
                    // The atom's settings (a container's switch for its case).
                    return AtomSettingWindow(windowType, dataContext);
                case WindowType.RangeColorMap:
                case WindowType.ColorMapEditorWindow:
                    return (Window)ServiceManager.Instance.GetService<IRealTimeInteropService>().ColorMapEditorWindow;
                case WindowType.DBMANAGER:
                    // The tree of tables is filled when the view loads.
                    var dbManager = (DBManagerViewModel)dataContext ?? new DBManagerViewModel();
                    var dbManagerWindow = HostWindow(windowType, new DBManagerView(), dbManager);
                    dbManagerWindow.Loaded += (sender, e) => dbManager.LoadedCommand.Execute(null);
                    return dbManagerWindow;
                case WindowType.HMI3DDisplaySetting:
                    return HostWindow(windowType, new HMI3DDisplaySettingView(), dataContext);
                case WindowType.FindResults:
                    return HostWindow(windowType, new FindResults(), dataContext ?? ServiceManager.Instance.GetService<IRealTimeInteropService>().FindResultsViewModel);
                // The caller stores what the window shows in the interop service and passes nothing.
                case WindowType.DeviceManager:
                    return DeviceManagerWindow(windowType, (DeviceViewModelBase)Interop.DeviceViewModel);
                case WindowType.RunHMILogViewWindow:
                    return HostWindow(windowType, new HMILogView(), Interop.HMILogViewViewModel);
                case WindowType.StandardWindow:
                    return HostWindow(windowType, new ConnectorSignalChoice(), Interop.ConnectorSignalChoiceViewModel);
                case WindowType.DebugReferenceWindow:
                    return HostWindow(windowType, new DebugReferenceControl(), new DebugReferenceViewModel(Interop.Atom.Setting));
                case WindowType.InteropViewWindow:
                case WindowType.EditAppearance:
                    return AtomSettingWindow(windowType, Interop.Atom);
                case WindowType.ObjectViewer:
                case WindowType.Viewer:
                    // The viewer (a plugin's control) reads its target from the interop service itself.
                    return HostWindow(windowType, Templated(null, "DALMELIO.TelerikExt.ObjectViewerControl.DataTemplate"), null);
                case WindowType.RecipeEditWindow:
                    return HostWindow(windowType, new RecipeTemplateControl(), Interop.RecipeViewModel);
                case WindowType.VideoPreviewWindow:
                    var preview = Interop.CustomPreviewViewModel;
                    return HostWindow(windowType, preview is ColorMapCustomPreviewViewModelBase ? new VPRecordPreview() : new BitmapPreview(), preview);
                case WindowType.Rename:
                case WindowType.RenameWindow:
                case WindowType.RealTime_RenameWindow:
                    return HostWindow(windowType, new RenameView(), Interop.RenameWindowViewModel);
                case WindowType.CalibResultWindow:
                    var calibResult = Interop.CalibResultData;
                    return HostWindow(windowType, new CalibResultView(calibResult.isDelegate, calibResult.text), calibResult.vm);
                case WindowType.HMICheckerboard:
                    return ControlWindow(windowType, Interop.CheckerboardEditor);
                case WindowType.HMIToolBlockEditor_Calculation:
                    return ControlWindow(windowType, Interop.ToolBlockEditor);
                case WindowType.HalconPreview:
                case WindowType.PreviewHalconFullScreen:
                    return ControlWindow(windowType, Interop.HalconPreviewControl);
                case WindowType.CogPreview:
                    return ControlWindow(windowType, Interop.CogPreviewControl);
                case WindowType.ConnectorEditPinROIWindow:
                    return (Window)Interop.ConnectorEditPinROIWindow;
                case WindowType.ConnectorPMAlignConfigWindow:
                    return (Window)Interop.ConnectorPMAlignConfigWindow;
                case WindowType.ConnectorSearchMaxConfigWindow:
                    return (Window)Interop.ConnectorSearchMaxConfigWindow;
                case WindowType.ConnectorUpdateParameterToOtherPinsWindow:
                    return (Window)Interop.ConnectorUpdateParameterToOtherPinsWindow;
                case WindowType.ConnectorToolBlockConfigWindow:
                    return (Window)Interop.ConnectorToolBlockConfigWindow;
                case WindowType.PopupELTrainingModelWindow:
                    return (Window)Interop.ELClassifyTrainingWindow;
                case WindowType.PopupELModelSelectWindow:
                    return (Window)Interop.ELClassifyModelSelectWindow;
                case WindowType.PMAlignEditModel:
                    return (Window)Interop.PMAlignEditModelWindow;
                case WindowType.BlobExEditMaskWindow:
                    return (Window)Interop.BlobExEditMaskWindow;
                // A view model that the caller stores or passes, in its plain view.
                case WindowType.StatisticTableSetting:
                    return HostWindow(windowType, new StatisticTableSettingView(), Interop.StatisticTableSettingViewModel);
                case WindowType.DeviationAnalysisDataView:
                    return HostWindow(windowType, new DeviationAnalysisDataView(), Interop.DeviationAnalysisDataViewModel);
                case WindowType.CalibrationResultToolDataCompensationEditWindow:
                    return HostWindow(windowType, new ToolDataCompensationEditView(), Interop.CalibrationResultToolDataCompensationEditWindowViewModel);
                case WindowType.CalibrationResultDataEditWindow:
                    return HostWindow(windowType, new CalibResultItemEditView(), Interop.CalibrationResultDataEditWindowViewModel);
                case WindowType.CalibrationCommandFormatWindow:
                    return HostWindow(windowType, new CommandFormatView(), Interop.CalibrationCommandFormatWindowViewModel);
                case WindowType.CalibrationCommandStatusWindow:
                    return HostWindow(windowType, new CommandStatusView(), Interop.CalibrationCommandStatusWindowViewModel);
                case WindowType.CalibrationNPointDetailWindow:
                    return HostWindow(windowType, new NPointDetailView(), Interop.CalibrationNPointDetailWindowViewModel);
                case WindowType.ConnectorData:
                    return HostWindow(windowType, new ConnectorDataView(), Interop.ConnectorDataViewModel);
                case WindowType.ConnectorCalcFunctionDesigner:
                    return HostWindow(windowType, new ConnectorCalcFunctionDesignerView(), Interop.ConnectorDataViewModel);
                case WindowType.EditDataItemModule:
                    return EditModuleWindow(windowType, (EditModuleWindowViewModel)Interop.EditModuleWindowViewModel);
                case WindowType.EditDataItemImageParamters:
                    return HostWindow(windowType, new AdjustImageParameterView(), Interop.EditImageParameterWindowViewModel);
                case WindowType.GuideAnalysisHistoryData:
                    return HostWindow(windowType, new HistoryDataView(), Interop.GuideAnalysisHistoryDataViewModel);
                case WindowType.AlarmToolbar:
                    var alerts = new AlertMessagesViewModel(windowType.ToString());
                    var alertWindow = HostWindow(windowType, new AlertMessagesView(), alerts);
                    alertWindow.Closed += (sender, e) => alerts.Clean();
                    return alertWindow;
                case WindowType.PopupWindowLogInfo:
                    return HostWindow(windowType, new LogInfoView(), dataContext);
                case WindowType.VPSettingDialog:
                    return HostWindow(windowType, new VPSettingView(), dataContext);
                case WindowType.AtomIOScanManualData:
                    return HostWindow(windowType, new ManualDataView(true), dataContext);
                case WindowType.AtomPLCScanManualData:
                case WindowType.AtomDataReceivedManualInputBox:
                case WindowType.AtomOpcSubscriptionTest:
                    return HostWindow(windowType, new ManualDataView(false), dataContext);
                case WindowType.AtomSetting:
                    var settingViewModel = (IAtomSettingViewModel)dataContext;
                    return SettingContainerWindow(windowType, settingViewModel, settingViewModel.Atom);
                case WindowType.SelectGraphic:
                    return HostWindow(windowType, Interop.SelectCogGraphicControl, Interop.AdvancedRecordItemViewModel);
                case WindowType.EditAtomGroupModuleFlow:
                    return HostWindow(windowType, new EditGroupModuleFlowView(), dataContext);
                case WindowType.AlgoFlowContainer:
                    return HostWindow(windowType, new AtomEditorItemsView(), dataContext);
                case WindowType.AboutV3Detail:
                    return HostWindow(windowType, new AboutDetailView(), new MainPageMeun_AbountViewModel());
                // The tool bar's find: the flow's find results, as Ctrl+F opens them.
                case WindowType.SEARCH:
                    return HostWindow(windowType, new FindResults(), Interop.FindResultsViewModel);
                case WindowType.CREATE_SOLUTION:
                    return CreateSolutionWindow(windowType);
                default:
                    return HostWindow(windowType, dataContext, dataContext);
            }
        }

        private static Window HostWindow(WindowType windowType, object content, object dataContext)
        {
            return new UiServiceAwareWindow(TranslateHelper.Translate(windowType.ToString()))
            {
                Content = content,
                DataContext = dataContext,
                SizeToContent = SizeToContent.WidthAndHeight
            };
        }

        private static IRealTimeInteropService Interop => ServiceManager.Instance.GetService<IRealTimeInteropService>();

        /// <summary>
        /// The settings window of an atom: the view model that the atom's plugin registered with
        /// the factory, in the settings container with the template the plugin names (none: the
        /// template of the view model's type). The view model is cleaned when the window closes.
        /// </summary>
        private static Window AtomSettingWindow(WindowType windowType, object atom)
        {
            var factory = ServiceManager.Instance.GetService<IAtomFactoryManager>().AtomSettingVMCreatorFactory;
            var viewModel = factory.CreateViewModel((IAtom)atom);
            var window = SettingContainerWindow(windowType, viewModel, (IAtom)atom);
            window.Closed += (sender, e) => (viewModel as IClean)?.Clean();
            return window;
        }

        /// <summary>
        /// The settings container over a setting view model that its caller created (and cleans).
        /// </summary>
        private static Window SettingContainerWindow(WindowType windowType, IAtomSettingViewModel viewModel, IAtom atom)
        {
            var factory = ServiceManager.Instance.GetService<IAtomFactoryManager>().AtomSettingVMCreatorFactory;
            var container = new AtomSettingContainer();
            container.SettingContent.ContentTemplate = FindTemplate(factory.SelectTemplate(atom));
            return HostWindow(windowType, container, viewModel);
        }

        /// <summary>
        /// The operation view of a device, with the template its plugin names; the device page
        /// mounts it while the window shows and takes it back when it closes.
        /// </summary>
        private static Window DeviceManagerWindow(WindowType windowType, DeviceViewModelBase viewModel)
        {
            var factory = ServiceManager.Instance.GetService<IDeviceFactoryManager>().DeviceVMCreatorFactory;
            var window = HostWindow(windowType, Templated(viewModel, factory.SelectTemplate(viewModel.Device)), viewModel);
            window.Loaded += (sender, e) =>
            {
                // Set again: closing the window this one replaces clears the page's flags.
                viewModel.IsPoppedUp = true;
                DevicePageViewModel.Instance.OnWindowShow();
            };
            window.Closed += (sender, e) => DevicePageViewModel.Instance.OnWindowClose();
            return window;
        }

        /// <summary>
        /// A window around a control that its caller keeps and shows again later: the control is
        /// let go when the window closes. A Windows Forms control (the vision tools' editors) is
        /// hosted.
        /// </summary>
        private static Window ControlWindow(WindowType windowType, object control)
        {
            var host = control is System.Windows.Forms.Control formsControl ? new WindowsFormsHost { Child = formsControl } : null;
            var window = HostWindow(windowType, host ?? control, null);
            window.Closing += (sender, e) =>
            {
                if (host != null)
                {
                    host.Child = null;
                }
                window.Content = null;
            };
            return window;
        }

        /// <summary>
        /// A group module of a recipe item: closing asks whether to save it, and a cancel keeps
        /// the window open.
        /// </summary>
        private static Window EditModuleWindow(WindowType windowType, EditModuleWindowViewModel viewModel)
        {
            var window = HostWindow(windowType, new EditModuleView(), viewModel);
            window.Closing += (sender, e) => e.Cancel = !viewModel.WindowClosing(viewModel.FilePath);
            return window;
        }

        /// <summary>
        /// A new solution from the tool bar: the start page's templates, the window closing once
        /// the chosen project loads.
        /// </summary>
        private static Window CreateSolutionWindow(WindowType windowType)
        {
            var startPage = new StartPageViewModel();
            var window = HostWindow(windowType, new StartPageView(), startPage);
            startPage.LoadProject += (sender, e) => window.Close();
            window.Closed += (sender, e) => startPage.Clean();
            return window;
        }

        private static ContentControl Templated(object content, string templateKey)
        {
            return new ContentControl { Content = content, ContentTemplate = FindTemplate(templateKey) };
        }

        /// <summary>
        /// A template of the application's resources (those the plugins load with theirs); none
        /// for no key.
        /// </summary>
        private static DataTemplate FindTemplate(string templateKey)
        {
            return templateKey == null ? null : Application.Current?.TryFindResource(templateKey) as DataTemplate;
        }

        /// <summary>
        /// A window over a view model that it creates itself, cleaned when the window closes.
        /// </summary>
        private static Window PageWindow(WindowType windowType, object view, object viewModel)
        {
            var window = HostWindow(windowType, view, viewModel);
            window.Closed += (sender, e) => (viewModel as IClean)?.Clean();
            return window;
        }

        /// <summary>
        /// The operator window that the HMI service holds as current, in the runtime view. Its
        /// close command leaves it: the main operator window goes back to the designer.
        /// </summary>
        private static Window RuntimeWindow(WindowType windowType)
        {
            var hmiService = ServiceManager.Instance.GetService<IHMIService>();
            var hmiWindow = hmiService.CurrentWindow;
            var view = new RuntimeView();
            var viewModel = new RuntimeWindowViewModel(new HMIWindowViewModel(hmiWindow));
            var window = PageWindow(windowType, view, viewModel);
            viewModel.SwitchToDesignerCommand += (sender, e) =>
            {
                if (hmiWindow.Id == hmiService.HMIWindowSet.MainWindow.Id)
                {
                    hmiService.IsRuntime = false;
                }
                window.Close();
            };
            window.Closed += (sender, e) => view.Dispose();
            return window;
        }

        /// <summary>
        /// A preview in the shell's preview views, or a plugin's preview by the template it
        /// registered for its preview type.
        /// </summary>
        private static object PreviewView(IPreviewViewModel preview)
        {
            if (preview is ColorMapCustomPreviewViewModelBase)
            {
                return new VPRecordPreview();
            }
            if (preview is CustomPreviewViewModelBase)
            {
                return new BitmapPreview();
            }
            return Templated(preview, ServiceManager.Instance.GetService<IPreviewService>().SelectTemplate(preview.PreviewType));
        }
    }
}

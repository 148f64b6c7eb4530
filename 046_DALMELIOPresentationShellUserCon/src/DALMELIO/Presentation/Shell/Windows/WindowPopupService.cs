using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.Shell.Common.Record;
using DALMELIO.Presentation.Shell.Common.Reference;
using DALMELIO.Presentation.Shell.UserControls.AtomSetting.Module;
using DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility;
using DALMELIO.Presentation.Shell.UserControls.CTAnalysis;
using DALMELIO.Presentation.Shell.UserControls.DBManager;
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
using DALMELIO.Presentation.ViewModels.AccountAuthority;
using DALMELIO.Presentation.ViewModels.AtomSetting.Module;
using DALMELIO.Presentation.ViewModels.CTAnalysis;
using DALMELIO.Presentation.ViewModels.DBManager;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Presentation.ViewModels.HMI.Basic.AddProduct;
using DALMELIO.Presentation.ViewModels.Log;
using DALMELIO.Presentation.ViewModels.MPA;
using DALMELIO.Presentation.ViewModels.MainPageToolbar.MainPageMenusViewModel;
using DALMELIO.Presentation.ViewModels.MergeSolution;
using DALMELIO.Presentation.ViewModels.Preview;
using DALMELIO.Presentation.ViewModels.Recipe;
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
        /// The types whose callers read a result, release what they stored for the window, or
        /// clean its view model right after ShowWindow: those windows are shown modally.
        /// </summary>
        private static readonly HashSet<WindowType> ModalWindowTypes = new HashSet<WindowType>
        {
            WindowType.RangeColorMap, WindowType.ColorMapEditorWindow, WindowType.WindowMPATemplateCustomize,
            WindowType.BlobExEditMaskWindow, WindowType.PMAlignEditModel, WindowType.PopupELTrainingModelWindow,
            WindowType.HMICheckerboard, WindowType.HMIToolBlockEditor_Calculation,
            WindowType.ConnectorEditPinROIWindow, WindowType.ConnectorPMAlignConfigWindow, WindowType.ConnectorSearchMaxConfigWindow,
            WindowType.ConnectorBlobConfigWindow, WindowType.ConnectorToolBlockConfigWindow, WindowType.ConnectorUpdateParameterToOtherPinsWindow,
            WindowType.ConnectorData, WindowType.ConnectorCalcFunctionDesigner, WindowType.EditDataItemModule,
            WindowType.EditDataItemImageParamters, WindowType.CalibrationCommandFormatWindow, WindowType.GuideAnalysisHistoryData
        };

        /// <summary>
        /// Brings an open window of the type to the front, else opens one. The windows whose
        /// callers go on with their result are shown modally, and an operator window that an HMI
        /// button opens as its window's setting says.
        /// </summary>
        public void ShowWindow(WindowType windowType, object dataContext = null)
        {
            if (_windows.TryGetValue(windowType, out var window))
            {
                window.Activate();
                return;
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
            var window = Open(windowType, dataContext);
            bool? result = window.ShowDialog();
            // The confirm dialog closes itself and keeps the answer in its own field.
            return window is DialogConfirmWindow confirmWindow ? confirmWindow.result : result;
        }

        public void CloseWindow(WindowType windowType)
        {
            if (_windows.TryGetValue(windowType, out var window))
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
            if (!_windows.TryGetValue(windowType, out var owner))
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
            window.Closed += (sender, e) =>
            {
                if (_windows.TryGetValue(windowType, out var open) && open == window)
                {
                    _windows.Remove(windowType);
                }
            };
            return window;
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
                    return PageWindow(windowType, new AddProductControl(), new AddProductWindowViewModel());
                case WindowType.HelpTopic:
                    // The caller passes the window the help belongs to, which owns it.
                    var helpWindow = PageWindow(windowType, new HelpTopicView(), new MainHelpTopicViewModel());
                    helpWindow.Owner = dataContext as Window;
                    return helpWindow;
                // The caller passes its view model, shown in its view.
                case WindowType.HMIOverviewmapView:
                case WindowType.VP_Record:
                    // An operator window tool enlarged: its display, by the template its plugin names.
                    var hmiTool = (HMIToolThumbnailViewModel)dataContext;
                    return HostWindow(windowType, ViewOf(hmiTool, ServiceManager.Instance.GetService<IHMIFactoryManager>().HMIVMCreatorFactory.SelectTemplate(hmiTool.HMITool)), hmiTool);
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
                    // The atom's settings (a container's switch for its case): the view model its
                    // plugin registered, in the view the plugin names.
                    var atomSetting = AtomSettingContent(dataContext);
                    return PageWindow(windowType, atomSetting, atomSetting.Content);
                case WindowType.RangeColorMap:
                case WindowType.ColorMapEditorWindow:
                    return (Window)ServiceManager.Instance.GetService<IRealTimeInteropService>().ColorMapEditorWindow;
                case WindowType.DBMANAGER:
                    return HostWindow(windowType, new DBManagerView(), dataContext ?? new DBManagerViewModel());
                case WindowType.HMI3DDisplaySetting:
                    return HostWindow(windowType, new HMI3DDisplaySettingView(), dataContext);
                case WindowType.FindResults:
                    return HostWindow(windowType, new FindResults(), dataContext ?? ServiceManager.Instance.GetService<IRealTimeInteropService>().FindResultsViewModel);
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
        /// The setting view model that the atom's plugin registered with the factory, shown by the
        /// template the plugin names (none: the template of the view model's type).
        /// </summary>
        private static ContentControl AtomSettingContent(object atom)
        {
            var factory = ServiceManager.Instance.GetService<IAtomFactoryManager>().AtomSettingVMCreatorFactory;
            return ViewOf(factory.CreateViewModel((IAtom)atom), factory.SelectTemplate((IAtom)atom));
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
            return ViewOf(preview, ServiceManager.Instance.GetService<IPreviewService>().SelectTemplate(preview.PreviewType));
        }

        /// <summary>
        /// The view model shown by the template of that key in the application's resources, where
        /// the plugins load theirs.
        /// </summary>
        private static ContentControl ViewOf(object viewModel, string templateKey)
        {
            return new ContentControl
            {
                Content = viewModel,
                ContentTemplate = templateKey == null ? null : Application.Current.TryFindResource(templateKey) as DataTemplate
            };
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.Shell.Common.Reference;
using DALMELIO.Presentation.Shell.UserControls.AtomSetting.Module;
using DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility;
using DALMELIO.Presentation.Shell.UserControls.DBManager;
using DALMELIO.Presentation.Shell.UserControls.HMI.Result.Image;
using DALMELIO.Presentation.Shell.UserControls.HMI.Tables.CommonReport;
using DALMELIO.Presentation.Shell.UserControls.Response;
using DALMELIO.Presentation.Shell.UserControls.View;
using DALMELIO.Presentation.ViewModels.DBManager;
using DALMELIO.Presentation.ViewModels.Response;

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
        /// Brings an open window of the type to the front, else opens one. The colour map editor,
        /// which its callers create and release around this call, is shown modally.
        /// </summary>
        public void ShowWindow(WindowType windowType, object dataContext = null)
        {
            if (_windows.TryGetValue(windowType, out var window))
            {
                window.Activate();
                return;
            }
            window = Open(windowType, dataContext);
            if (windowType == WindowType.RangeColorMap || windowType == WindowType.ColorMapEditorWindow)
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
    }
}

/*
 * Hides, shows, enables and disables the input controls of each HMI tool placed on the runtime
 * canvas, according to the current account and each tool's display and edit conditions. A pass
 * runs when the items list changes, when the account changes, or when a tool's role selection
 * changes; the latter two passes run only in runtime mode, and items-changed passes are not
 * checked here. Each pass finds the canvas named "runtimeCanvas", subscribes to every tool view
 * model on it, and queues work on the dispatcher. Two dictionaries keyed by the tool's input
 * setting cache its presenter element and the input controls found inside it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.ViewModels.AccountAuthority;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Services.Zalnovio.HMI;
using Telerik.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Runtime
{
    /// <summary>
    /// RuntimeView.xaml 的互動邏輯
    /// </summary>
    public partial class RuntimeView : UserControl
    {
        /// <summary>
        /// Lazily filled by ControlTypes; only the exact types listed there count as input
        /// controls.
        /// </summary>
        private List<Type> _controlTypes;
        private IAccountAuthorityService _accountAuthorityService;
        /// <summary>
        /// Setting to the input controls found inside its presenter; the controls whose IsEnabled
        /// each pass sets.
        /// </summary>
        private IDictionary<HMIInputSettingBase, IList<Control>> _childOfItemDic;
        /// <summary>
        /// Setting to the presenter element first seen for it; lets a role-selection change find
        /// the element again without rescanning the canvas.
        /// </summary>
        private IDictionary<HMIInputSettingBase, FrameworkElement> _settingAndControlDic;

        public RuntimeView()
        {
            InitializeComponent();
            _accountAuthorityService = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            _accountAuthorityService.AccountChanged += AccountAuthorityService_AccountChanged;
            _childOfItemDic = new Dictionary<HMIInputSettingBase, IList<Control>>();
            _settingAndControlDic = new Dictionary<HMIInputSettingBase, FrameworkElement>();

            // Removing before adding keeps exactly one subscription on this delegate field.
            itemsControl.ItemsChanged -= OnItemsChanged;
            itemsControl.ItemsChanged += OnItemsChanged;
        }

        /// <summary>
        /// Not called from within this class; whoever owns the view must call it to release the
        /// service subscription, since the service would otherwise keep this view alive.
        /// </summary>
        public void Dispose()
        {
            _accountAuthorityService.AccountChanged -= AccountAuthorityService_AccountChanged;
            itemsControl.ItemsChanged -= OnItemsChanged;
            if (_childOfItemDic?.Count > 0) _childOfItemDic?.Clear();
            if (_settingAndControlDic?.Count > 0) _settingAndControlDic?.Clear();
        }

        /// <summary>
        /// ELLEVELItemControl raises this before its base OnItemsChanged runs.
        /// </summary>
        private void OnItemsChanged()
        {
            UpdateItemsStatus();
        }

        private void AccountAuthorityService_AccountChanged(object sender, IVPAccount e)
        {
            var hmiService = ServiceManager.Instance.GetService<IHMIService>();
            if (!hmiService.IsRuntime) return;
            // The account event may arrive off the UI thread, so the refresh is marshalled to the
            // dispatcher and any exception is logged with a code rather than thrown.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    UpdateItemsStatus();
                }
                catch (Exception ex)
                {
                    RunningLog.WriteError(Core.Enums.VPModule.HMI, "UpdateItemsStatus", "0x004112A0", ex.ToString());
                }
            }));
        }

        /// <summary>
        /// Does nothing if the named canvas is not yet in the visual tree, for example before the
        /// template has been applied.
        /// </summary>
        private void UpdateItemsStatus()
        {
            var hmiService = ServiceManager.Instance.GetService<IHMIService>();
            if (!hmiService.IsRuntime) return;
            Canvas canvas = FindCanvasInVisualTree(itemsControl, "runtimeCanvas");
            if (canvas?.Children != null)
            {
                foreach (var item in canvas.Children)
                {
                    // Only presenters whose data context is a tool view model are handled; other
                    // canvas children are skipped.
                    if (!(item is ContentPresenter contentPresenter)) continue;
                    if (!(contentPresenter.DataContext is HMIToolThumbnailViewModel toolVM)) continue;
                    // Each pass removes and re-adds its handlers, so repeated passes never stack
                    // duplicate subscriptions.
                    toolVM.CleanEventHandler -= ToolVM_CleanEventHandler;
                    toolVM.CleanEventHandler += ToolVM_CleanEventHandler;

                    toolVM.MyEnableRoleSelectViewModel.ValueChangedEventHandler -= MyRoleSelectViewModel_ValueChangedEventHandler;
                    toolVM.MyEnableRoleSelectViewModel.ValueChangedEventHandler += MyRoleSelectViewModel_ValueChangedEventHandler;

                    toolVM.MyVisibleRoleSelectViewModel.ValueChangedEventHandler -= MyRoleSelectViewModel_ValueChangedEventHandler;
                    toolVM.MyVisibleRoleSelectViewModel.ValueChangedEventHandler += MyRoleSelectViewModel_ValueChangedEventHandler;

                    SetControlStatus(toolVM.HMITool.InputSetting as HMIInputSettingBase, contentPresenter, toolVM);
                }
            }
        }

        private void MyRoleSelectViewModel_ValueChangedEventHandler(object sender, HMIInputSettingBase e)
        {
            // Reacts only to settings already cached by ChildOfUserControl; a change for a tool
            // not yet processed waits for the next full pass.
            if (_settingAndControlDic.ContainsKey(e))
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        SetControlStatus(e, _settingAndControlDic[e], sender as HMIToolThumbnailViewModel);
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(Core.Enums.VPModule.HMI, "UpdateItemsStatus", "0x004112A1", ex.ToString());
                    }
                }));

            }
        }

        /// <summary>
        /// Detaches every handler this view added to the tool and drops its cached control list;
        /// the presenter entry stays, and a later SetControlStatus rescans the controls.
        /// </summary>
        private void ToolVM_CleanEventHandler(object sender, HMIInputSettingBase e)
        {
            try
            {
                if (sender is HMIToolThumbnailViewModel tVM)
                {
                    tVM.CleanEventHandler -= ToolVM_CleanEventHandler;
                    tVM.MyEnableRoleSelectViewModel.ValueChangedEventHandler -= MyRoleSelectViewModel_ValueChangedEventHandler;
                    tVM.MyVisibleRoleSelectViewModel.ValueChangedEventHandler -= MyRoleSelectViewModel_ValueChangedEventHandler;
                    if (_childOfItemDic.ContainsKey(e))
                    {
                        _childOfItemDic.Remove(e);
                    }

                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(Core.Enums.VPModule.HMI, "ToolVM_CleanEventHandler", "0x004112A2", ex.ToString());
            }
        }

        /// <summary>
        /// Every UI change is queued with BeginInvoke at the same priority, so it runs in order:
        /// caching the controls, then visibility, then enabled state. SetControlEnable therefore
        /// always sees the control list on the first pass.
        /// </summary>
        private void SetControlStatus(HMIInputSettingBase setting, FrameworkElement userControl, HMIToolThumbnailViewModel toolVM)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ChildOfUserControl(userControl, setting);
            }));


            //read
            bool readState = true;
            // With the visible role selection switched on, the element is shown only when both the
            // display condition holds and the role check passes; otherwise the role check alone
            // decides.
            if (toolVM.MyVisibleRoleSelectViewModel.IsOn)
            {
                readState = setting.CanDisplayConditionRefItem.Result && CompairCompairUserLevel(toolVM.MyVisibleRoleSelectViewModel);
            }
            else
            {
                readState = CompairCompairUserLevel(toolVM.MyVisibleRoleSelectViewModel);
            }

            ReadAuthentication(readState, userControl);
            // A hidden element keeps whatever enabled state it had; edit permission is only worked
            // out for visible ones.
            if (readState)
            {
                //edit
                bool allowEdit = true;
                if (toolVM.MyEnableRoleSelectViewModel.IsOn)
                {
                    allowEdit = setting.CanEditConditionRefItem.Result && CompairCompairUserLevel(toolVM.MyEnableRoleSelectViewModel);
                }
                else
                {
                    allowEdit = CompairCompairUserLevel(toolVM.MyEnableRoleSelectViewModel);
                }
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    SetControlEnable(setting, allowEdit);
                }));
            }
        }

        /// <summary>
        /// No-op for a setting that has no cached control list.
        /// </summary>
        private void SetControlEnable(HMIInputSettingBase setting, bool enable)
        {
            if (_childOfItemDic.ContainsKey(setting))
            {
                foreach (Control control in _childOfItemDic[setting])
                {
                    control.IsEnabled = enable;
                }
            }
        }

        /// <summary>
        /// The first element seen for a setting is kept; a later, different element for the same
        /// setting is not recorded.
        /// </summary>
        private void ChildOfUserControl(FrameworkElement userControl, HMIInputSettingBase setting)
        {
            if (!_childOfItemDic.ContainsKey(setting))
            {
                _childOfItemDic.Add(setting, SetControlsForOperation(userControl));
            }

            if (!_settingAndControlDic.ContainsKey(setting))
            {
                _settingAndControlDic.Add(setting, userControl);
            }
        }

        private IList<Control> SetControlsForOperation(FrameworkElement userControl)
        {
            List<Control> result = new List<Control>();
            FindAllChildrenByType(userControl, result);
            return result;
        }

        /// <summary>
        /// Uses Hidden, not Collapsed, so the element keeps its place and size on the canvas.
        /// </summary>
        private void ReadAuthentication(bool canRead, FrameworkElement userControl)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                userControl.Visibility = canRead ? Visibility.Visible : Visibility.Hidden;
            }));
        }

        /// <summary>
        /// With nobody logged in, only the role's Everyone flag grants access; with an account, the
        /// view model's own IsRoleAuthorEnabled decides.
        /// </summary>
        private bool CompairCompairUserLevel(RoleSelectDetailViewModel roleSelectDetail)
        {
            if (_accountAuthorityService.CurrentAccount == null)
                return roleSelectDetail.InputRole.Everyone;
            else
                return roleSelectDetail.IsRoleAuthorEnabled;
        }

        /// <summary>
        /// A roleLevel of 0 lets anyone through; otherwise a smaller or equal level number passes.
        /// For roleLevel 3, a role of level 2 passes, level 4 fails, and a null role fails.
        /// </summary>
        private bool CompairUserLevel(int roleLevel, IVPRole role)
        {
            if (roleLevel == 0)
                return true;
            if (role != null)
            {
                if (role.Level <= roleLevel)
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Depth-first walk of the visual tree. A matching control is collected and its own
        /// children are not searched, so parts inside it, such as a ComboBox's text box, are not
        /// collected separately.
        /// </summary>
        private void FindAllChildrenByType(DependencyObject depObj, List<Control> controls)
        {
            if (depObj != null)
            {
                for (var i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);
                    // GetType must equal a listed type exactly; subclasses of these controls are
                    // not matched.
                    if (child != null && child is Control && ControlTypes.Contains(child.GetType()))
                    {
                        controls.Add(child as Control);
                    }
                    else
                    {
                        FindAllChildrenByType(child, controls);
                    }
                }
            }
        }

        private List<Type> ControlTypes
        {
            get
            {
                if (_controlTypes == null)
                {
                    _controlTypes = new List<Type>
                    {
                        typeof(TextBox),
                        typeof(Button),
                        typeof(RadButton),
                        typeof(IconButton),
                        typeof(RadioButton),
                        typeof(RadRadioButton),
                        typeof(ComboBox),
                        typeof(RadComboBox),
                        typeof(RadNumericUpDown),
                        typeof(CheckBox),
                        typeof(ToggleButton),
                        typeof(RadToggleButton),
                        typeof(RadWatermarkTextBox),
                    };
                }
                return _controlTypes;
            }
        }

        /// <summary>
        /// Depth-first search that returns the first Canvas with the given name, testing each child
        /// before descending into it, or null if none is found.
        /// </summary>
        private Canvas FindCanvasInVisualTree(DependencyObject parent, string canvasName)
        {
            if (parent == null)
                return null;

            int childrenCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);

                // 如果子元素是Canvas並且名稱符合指定名稱，則返回該Canvas
                if (child is Canvas canvas && canvas?.Name == canvasName)
                {
                    return canvas;
                }

                // 否則繼續搜索子元素的Visual Tree
                Canvas resultCanvas = FindCanvasInVisualTree(child, canvasName);
                if (resultCanvas != null)
                {
                    return resultCanvas;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Items control that calls a plain Action before its base handling, so a listener runs before
    /// the base class has processed the collection change.
    /// </summary>
    public class ELLEVELItemControl : ItemsControl
    {
        public Action ItemsChanged;
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ItemsChanged?.Invoke();
            base.OnItemsChanged(e);
        }
    }
}

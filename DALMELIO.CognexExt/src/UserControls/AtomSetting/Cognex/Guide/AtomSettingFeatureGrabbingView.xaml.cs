/*
 * Code-behind for the feature-grabbing settings view, plus a selector that picks a content
 * template from a tab index. The constructor takes the step manager from the view model if one is
 * already the DataContext. The calibration checkbox asks for confirmation and reverts on No.
 * Loading resets the view to the first tab, and a menu item copies part of a translated tip to the
 * clipboard.
 */
using Cognex.VisionPro;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Guide;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Guide
{
    /// <summary>
    /// AtomSettingFeatureGrabbingView.xaml 的交互逻辑
    /// </summary>
    public partial class AtomSettingFeatureGrabbingView : UserControl
    {
        public const string INTERACTIVE_GRAPHIC_NAME = "@Interactive";
        public const string STATIC_GRAPHIC_NAME = "@Static";
        public InnerAtomStepManager mManager { get; set; }

        public AtomSettingFeatureGrabbingView()
        {
            InitializeComponent();
            // If DataContext is not yet this view model type here, mManager stays null.
            var vm = this.DataContext as AtomSettingFeatureGrabbingViewModel;
            if (vm != null)
            {
                this.mManager = vm.FeatureGrabbingPackgeViewModel.ManagerViewModel.Manager;
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var msgBoxSvr = ServiceManager.Instance.GetService<IMessageBoxService>();

            // Only a No answer undoes the change; Yes keeps the new checked state.
            if (msgBoxSvr.ShowMessageBox(TranslateHelper.Translate("Info"),
                TranslateHelper.Translate("Atom.FeatureGrabbing.UseCalibration.StatusChanged") ?? "", MessageBoxButtonEnum.YesNo, true)
                == MessageBoxResultExtend.No)
            {
                var cb = sender as CheckBox;
                // By the time Click fires, the checkbox has already toggled, so inverting
                // IsChecked restores the state it had before the click.
                cb.IsChecked = !((sender as CheckBox).IsChecked);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var vm = this.DataContext as AtomSettingFeatureGrabbingViewModel;
                if (vm != null)
                {
                    // Each time the view loads, it returns to the first tab.
                    vm.SelectedTabControlIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // The error is written only when error logging is enabled.
                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.CC, this.GetType().Name, this.mManager.ParentAtom.Owner, "0x004F0008", ex.ToString());
                }
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the text after the last ':' and removes all spaces, so a tip like "Prefix: A
            // B" copies "AB". Text without a colon is copied whole, minus spaces.
            System.Windows.Forms.Clipboard.SetText(TranslateHelper.Translate("Atom.FeatureGrabbing.Tips").Split(':').Last().Replace(" ", ""));
        }
    }

    internal class FeatureGrabbingViewTemplateSelector:DataTemplateSelector 
    {
        public DataTemplate ShowRecordHost { get; set; }

        public DataTemplate ShowInnerAtomInteractionControl { get; set; }

        /// <summary>
        /// Ints 0 and 1 both map to ShowRecordHost and 2 to ShowInnerAtomInteractionControl. Any
        /// other int or non-int item returns null, and so does any exception.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is int)
                {
                    int i = (int)item;
                    if (i == 0)
                    {
                        return ShowRecordHost;
                    }
                    else if (i == 1)
                    {
                        return ShowRecordHost;
                    }
                    else if (i == 2)
                    {
                        return ShowInnerAtomInteractionControl;
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}

/*
 * Connects an HMICommonReportTableViewModel to a Telerik RadGridView and keeps the view model's
 * setting object in step with the grid. When the control loads, it marks the view model loaded,
 * flushes its data source and subscribes to its column-settings and save-filters events. When the
 * grid loads, it is stored and the saved column visibility, filters, sorts and pinned rows are
 * applied to it. When the view model asks to save, the view unsubscribes and writes the grid's
 * current filters, sorts and pinned row names back into the same setting object. The two selectors
 * choose templates from a CommonReportDataType value, and the converter turns judgement text into
 * a brush.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;
using DALMELIO.Presentation.Shell.Common;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Tables.CommonReport
{
    /// <summary>
    /// HMICommonReportView.xaml 的交互逻辑
    /// </summary>
    public partial class HMICommonReportView : UserControl
    {
        /// <summary>
        /// View model captured in UserControl_Loaded; Unloaded resets this instance rather than
        /// whatever DataContext holds at that moment.
        /// </summary>
        HMICommonReportTableViewModel vm;
        /// <summary>
        /// Grid captured in View_OnLoaded; UpdateColunmStatus and BackupGridView do nothing to the
        /// grid while this is still null.
        /// </summary>
        Telerik.Windows.Controls.RadGridView mView;
        public HMICommonReportView()
        {
            // LocalizationManager.Manager is static, so every construction replaces the manager
            // for all Telerik controls, and it is set before InitializeComponent builds the grid
            // from XAML.
            Telerik.Windows.Controls.LocalizationManager.Manager = new TelerikCustomLoalizationManager();
            InitializeComponent();
        }

        /// <summary>
        /// Re-applies visibility, filters, sorts and pins from the setting whenever the popup
        /// closes, so edits made in it reach the grid.
        /// </summary>
        private void Popup_Closed(object sender, EventArgs e)
        {
            UpdateColunmStatus();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //handle events in view model
            HMICommonReportTableViewModel viewModel = this.DataContext as HMICommonReportTableViewModel;
            // With any other DataContext nothing is wired and vm stays null, which also turns
            // Unloaded into a no-op.
            if (viewModel != null)
            {
                viewModel.ControlLoaded = true;
                this.vm = viewModel;
                //update filter
                viewModel.ForceFlushDataSource();
                // Loaded can fire more than once, so removing before adding keeps exactly one
                // subscription per handler.
                viewModel.GridColunmSettingsChanged -= ViewModel_GridColunmSettingsChanged;
                viewModel.GridColunmSettingsChanged += ViewModel_GridColunmSettingsChanged;

                viewModel.SaveFiltersTrigger -= ViewModel_SaveFiltersTriggered;
                viewModel.SaveFiltersTrigger += ViewModel_SaveFiltersTriggered;
            }

        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if(this.vm != null)
            {
                // Unloading clears the loaded flags and drops every row; a later Loaded flushes
                // the data source again.
                vm.ControlLoaded = false;
                vm.continueUpdata = false;
                vm.DataItems.Clear();
            }
        }

        private void ViewModel_SaveFiltersTriggered(object sender, EventArgs e)
        {
            HMICommonReportTableViewModel viewModel = sender as HMICommonReportTableViewModel;
            if (viewModel != null)
            {
                // Both handlers are detached before saving, so after a save the view stops
                // reacting to column-setting changes until Loaded subscribes again.
                viewModel.GridColunmSettingsChanged -= ViewModel_GridColunmSettingsChanged;
                viewModel.SaveFiltersTrigger -= ViewModel_SaveFiltersTriggered;
                //save.
                BackupGridView();
            }

        }

        //colunm selection
        private void ViewModel_GridColunmSettingsChanged(object sender, EventArgs e)
        {
            UpdateColunmStatus();
        }

        //刪除所有
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clearing DataItems also removes pinned rows, and the next BackupGridView saves no
            // pinned names for them.
            HMICommonReportTableViewModel viewModel = this.DataContext as HMICommonReportTableViewModel;
            if (viewModel != null)
            {
                viewModel.DataItems.Clear();
            }
        }

        private void View_OnLoaded(object sender, RoutedEventArgs e)
        {
            // If the sender is not a RadGridView, mView becomes null and UpdateColunmStatus leaves
            // the grid untouched.
            if(this.DataContext is HMICommonReportTableViewModel)
            {
                this.mView = sender as Telerik.Windows.Controls.RadGridView;
                UpdateColunmStatus();
            }
        }

        /// <summary>
        /// Applies the stored state in a fixed order: visibility and filterability first, then
        /// filters, then sorts, then pins, so that pinning sees the rows left after filtering and
        /// sorting.
        /// </summary>
        private void UpdateColunmStatus()
        {
            HMICommonReportTableViewModel viewModel = this.DataContext as HMICommonReportTableViewModel;
            if (viewModel != null)
            {
                HMICommonReportTableSetting setting = viewModel._setting;
                if (this.mView != null)
                {
                    //Colunm visibility setting
                    foreach (Telerik.Windows.Controls.GridViewColumn columnObj in this.mView.Columns)
                    {
                        // Every column needs a non-null Tag. The first setting whose name contains
                        // the Tag wins, so a Tag such as "Max" also matches a setting named
                        // "MaxValue" if that comes first.
                        GridColunmSettingViewModel CurrentColunmSetting = viewModel.GridColunmSettings.FirstOrDefault(s => s.ColunmName.Contains(columnObj.Tag.ToString()));

                        // The "Top" column is always forced visible and unfilterable, whatever the
                        // settings say.
                        if (columnObj.Tag.Equals("Top"))
                        {
                            columnObj.IsVisible = true;//pin row colunm fix
                            columnObj.IsFilterable = false;
                        }
                        else
                            if (CurrentColunmSetting != null)
                        {
                            // Columns with no matching setting keep whatever visibility and
                            // filterability they already have.
                            columnObj.IsVisible = CurrentColunmSetting.IsColunmVisible;
                            columnObj.IsFilterable = CurrentColunmSetting.IsFilterEnabled;
                        }
                            
                    }

                    //Filter setting
                    RadGridViewHelper.LoadColumnFilters(this.mView, setting.FilterSettings);
                    //sort setting
                    RadGridViewHelper.LoadColumnSorts(this.mView, setting.SortDirections);

                    //Pin Setting
                    foreach (var item in mView.Items)
                    {
                        // Only FAIDataVieModel rows are considered, and they are matched to the
                        // setting by Name.
                        if (item is FAIDataVieModel)
                        {
                            // Runs on every refresh; because PinRow toggles, only rows not yet
                            // pinned are passed to it.
                            if (setting.PinnedNames.Contains((item as FAIDataVieModel).Name) && !(item as FAIDataVieModel).IsPinned)
                                RadGridViewHelper.PinRow(this.mView, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the grid's state into the view model's shared setting object; UpdateColunmStatus
        /// later reads it back from there.
        /// </summary>
        private void BackupGridView()
        {
            //only current grideView to backup.

            HMICommonReportTableViewModel viewModel = this.DataContext as HMICommonReportTableViewModel;
            if (viewModel != null)
            {
                HMICommonReportTableSetting setting = viewModel._setting;

                // Without a loaded grid the setting is left unchanged, including its pinned names.
                if (this.mView == null)
                    return;

                // Outside runtime, every descriptor is saved. At runtime, filters on hidden or
                // unfilterable columns and sorts on hidden columns are dropped. The casts require
                // each descriptor to be a column descriptor.
                if (!DALMELIO.Core.ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IHMIService>().IsRuntime)
                {
                    setting.FilterSettings = RadGridViewHelper.SaveColumnFilters(this.mView.FilterDescriptors.ToList());
                    setting.SortDirections = RadGridViewHelper.SaveColumnSorts(this.mView.SortDescriptors.ToList());
                }
                else
                {
                    setting.FilterSettings = RadGridViewHelper.SaveColumnFilters(this.mView.FilterDescriptors.Where(f => ((IColumnFilterDescriptor)f).Column.IsVisible && ((IColumnFilterDescriptor)f).Column.IsFilterable).ToList());
                    setting.SortDirections = RadGridViewHelper.SaveColumnSorts(this.mView.SortDescriptors.Where(s => ((ColumnSortDescriptor)s).Column.IsVisible).ToList());
                }

                // Pinned names are taken from the view model's DataItems, not from the grid rows,
                // so rows hidden by a filter still keep their pin.
                setting.PinnedNames = viewModel.DataItems.Where(d => d.IsPinned).Select(d => d.Name).ToList();
            }
        }


    }

    /// <summary>
    /// Maps CommonReportDataType.FAI to TelerikFAIDataTemplate and Connector to
    /// TelerikConnectorDataTemplate; null, other values and non-enum items fall back to
    /// NullDataTemplate.
    /// </summary>
    public class TableTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FAIDataTemplate { get; set; }
        public DataTemplate NoFilterFAIDataTemplate { get; set; }
        public DataTemplate TelerikFAIDataTemplate { get; set; }
        public DataTemplate ConnectorDataTemplate { get; set; }
        public DataTemplate NullDataTemplate { get; set; }
        public DataTemplate TelerikConnectorDataTemplate { get; set; }

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            DataTemplate selectedTemplate = NullDataTemplate;
            if (item != null)
            {
                if (item is CommonReportDataType)
                {
                    switch ((CommonReportDataType)item)
                    {
                        case CommonReportDataType.FAI:
                            selectedTemplate = TelerikFAIDataTemplate;
                            break;

                        case CommonReportDataType.Connector:
                            selectedTemplate = TelerikConnectorDataTemplate;
                            break;
                    }
                }
            }
            return selectedTemplate;
        }
    }

    /// <summary>
    /// FAI and Connector both get FAIButtonTemplate; anything else, including null, gets
    /// NullTemplate.
    /// </summary>
    public class ButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FAIButtonTemplate { get; set; }
        public DataTemplate ConnectorButtonTemplate { get; set; }
        public DataTemplate NullTemplate { get; set; }

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            DataTemplate selectedTemplate = NullTemplate;
            if (item != null)
            {
                if (item is CommonReportDataType)
                {
                    switch ((CommonReportDataType)item)
                    {
                        case CommonReportDataType.FAI:
                        case CommonReportDataType.Connector:
                            {
                                selectedTemplate = FAIButtonTemplate;
                                break;
                            }
                    }
                }
            }
            return selectedTemplate;
        }
    }

    /// <summary>
    /// Comparison ignores case through ToLower, so "OK" and "ok" both give green and "NG" gives
    /// red; null, non-string values and any other text give gray.
    /// </summary>
    public class JudgementToColorConvert : System.Windows.Data.IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var rst = value as string;
            if (rst != null)
            {
                if (rst.ToLower() == "ok")
                    return OKBrush;
                if (rst.ToLower() == "ng")
                    return NGBrush;
            }

            return DerfaultBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // DoNothing tells the binding to leave the source value unchanged on a
            // target-to-source update.
            return System.Windows.Data.Binding.DoNothing;
        }

        /// <summary>
        /// Brushes are created once per converter instance and shared by every binding that uses
        /// that instance.
        /// </summary>
        private SolidColorBrush OKBrush = new SolidColorBrush(Colors.SpringGreen);
        private SolidColorBrush NGBrush = new SolidColorBrush(Colors.Red);
        private SolidColorBrush DerfaultBrush = new SolidColorBrush(Colors.Gray);
    }
}

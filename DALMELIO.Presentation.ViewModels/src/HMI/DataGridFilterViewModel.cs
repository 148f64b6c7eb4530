/*
 * Drives the column and filter options of a result data grid on top of the one
 * HMISettingDataGridFilter passed to the constructor. The column-visibility properties pass
 * straight through to that settings object. The filter-enable flags are kept in this class instead
 * and are recomputed from the settings by UpdataEnable. Until UpdataEnable is called after the
 * settings are loaded or changed, those flags stay false or keep stale values. OrderCollection
 * builds a new sorted collection according to the first ordering flag set in the settings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    /// <summary>
    /// 统计结果的category实体类
    /// </summary>
    public class DataGridFilterViewModel : ViewModel
    {
        //设置面板的设置值
        public HMISettingDataGridFilter FilterSetting { get; set; }

        #region Hight Setting 高级设置逻辑

        /// <summary>
        /// These visibility properties store nothing themselves. Each getter reads, and each setter
        /// writes, ColunmVisible on the matching sub-filter and raises PropertyChanged on every
        /// assignment. Changes therefore land in the shared settings object and are visible to
        /// anything else that holds it.
        /// </summary>
        public bool NameColunmVisible { get { return FilterSetting.NameFilter.ColunmVisible; } set { FilterSetting.NameFilter.ColunmVisible = value; RaisePropertyChanged(nameof(NameColunmVisible)); } }
        public bool MeasureColunmVisible { get { return FilterSetting.MeasureValueFilter.ColunmVisible; } set { FilterSetting.MeasureValueFilter.ColunmVisible = value; RaisePropertyChanged(nameof(MeasureColunmVisible)); } }
        public bool StanderColunmVisible { get { return FilterSetting.StanderValueFilter.ColunmVisible; } set { FilterSetting.StanderValueFilter.ColunmVisible = value; RaisePropertyChanged(nameof(StanderColunmVisible)); } }
        public bool UpColunmVisible { get { return FilterSetting.UpFilter.ColunmVisible; } set { FilterSetting.UpFilter.ColunmVisible = value; RaisePropertyChanged(nameof(UpColunmVisible)); } }
        public bool DownColunmVisible { get { return FilterSetting.DownFilter.ColunmVisible; } set { FilterSetting.DownFilter.ColunmVisible = value; RaisePropertyChanged(nameof(DownColunmVisible)); } }
        public bool DifferenceColunmVisible { get { return FilterSetting.DifferenceFilter.ColunmVisible; } set { FilterSetting.DifferenceFilter.ColunmVisible = value; RaisePropertyChanged(nameof(DifferenceColunmVisible)); } }
        public bool JudgementColunmVisible { get { return FilterSetting.JudgementFilter.ColunmVisible; } set { FilterSetting.JudgementFilter.ColunmVisible = value; RaisePropertyChanged(nameof(JudgementColunmVisible)); } }
        public bool EnableColunmVisible { get { return FilterSetting.EnabledFilter.ColunmVisible; } set { FilterSetting.EnabledFilter.ColunmVisible = value; RaisePropertyChanged(nameof(EnableColunmVisible)); } }

        #endregion High Setting 高级设置逻辑

        #region FilterEnable 是否开启过滤

        /// <summary>
        /// These flags start false and are never written back to FilterSetting. Setting one changes
        /// only this view model, and the next UpdataEnable call overwrites all of them from the
        /// settings.
        /// </summary>
        private bool _nameFilterEnable = false;
        public bool NameFilterEnable
        {
            get => _nameFilterEnable;
            set
            {
                // There is no equality check here, so every assignment raises PropertyChanged,
                // including re-setting the same value.
                _nameFilterEnable = value;
                RaisePropertyChanged(nameof(NameFilterEnable));
            }
        }

        private bool _measureFilterEnable = false;
        public bool MeasureFilterEnable
        {
            get => _measureFilterEnable;
            set
            {
                _measureFilterEnable = value;
                RaisePropertyChanged(nameof(MeasureFilterEnable));
            }
        }

        private bool _standerFilterEnable = false;
        public bool StanderFilterEnable
        {
            get => _standerFilterEnable;
            set
            {
                _standerFilterEnable = value;
                RaisePropertyChanged(nameof(StanderFilterEnable));
            }
        }

        private bool _upFilterEnable = false;
        public bool UpFilterEnable
        {
            get => _upFilterEnable;
            set
            {
                _upFilterEnable = value;
                RaisePropertyChanged(nameof(UpFilterEnable));
            }
        }

        private bool _downFilterEnable = false;
        public bool DownFilterEnable
        {
            get => _downFilterEnable;
            set
            {
                _downFilterEnable = value;
                RaisePropertyChanged(nameof(DownFilterEnable));
            }
        }

        private bool _differenceFilterEnabl = false;
        public bool DifferenceFilterEnable
        {
            get => _differenceFilterEnabl;
            set
            {
                _differenceFilterEnabl = value;
                RaisePropertyChanged(nameof(DifferenceFilterEnable));
            }
        }

        private bool _judgementFilterEnable = false;
        public bool JudgementFilterEnable
        {
            get => _judgementFilterEnable;
            set
            {
                _judgementFilterEnable = value;
                RaisePropertyChanged(nameof(JudgementFilterEnable));
            }
        }

        private bool _enableFilterEnable = false;
        public bool EnableFilterEnable
        {
            get => _enableFilterEnable;
            set
            {
                _enableFilterEnable = value;
                RaisePropertyChanged(nameof(EnableFilterEnable));
            }
        }

        #endregion FilterEnable 是否开启过滤

        /// <summary>
        /// filterSetting is stored without a null check. Every visibility property and both methods
        /// dereference it, so a null fails on first use.
        /// </summary>
        public DataGridFilterViewModel(HMISettingDataGridFilter filterSetting)
        {
            FilterSetting = filterSetting;
        }

        /// <summary>
        /// 初始化的时候会调用，更新某一栏是否开启
        /// </summary>
        public void UpdataEnable()
        {
            // A column counts as filtered when any of its condition switches is on. For example,
            // Equal off and Contains on makes NameFilterEnable true, while all four off makes it
            // false.
            NameFilterEnable = FilterSetting.NameFilter.StringFilter_Equal_Enabled || FilterSetting.NameFilter.StringFilter_Contains_Enabled || FilterSetting.NameFilter.StringFilter_NotContains_Enabled || FilterSetting.NameFilter.StringFilter_RegularExpression_Enabled;
            MeasureFilterEnable = FilterSetting.MeasureValueFilter.NumberFilter_Equal_Enabled || FilterSetting.MeasureValueFilter.NumberFilter_GreaterThan_Enabled || FilterSetting.MeasureValueFilter.NumberFilter_LessThan_Enabled || FilterSetting.MeasureValueFilter.NumberFilter_RegularExpression_Enabled;
            MeasureFilterEnable = FilterSetting.MeasureValueFilter.NumberFilter_Equal_Enabled || FilterSetting.MeasureValueFilter.NumberFilter_GreaterThan_Enabled || FilterSetting.MeasureValueFilter.NumberFilter_LessThan_Enabled || FilterSetting.MeasureValueFilter.NumberFilter_RegularExpression_Enabled;
            StanderFilterEnable = FilterSetting.StanderValueFilter.NumberFilter_Equal_Enabled || FilterSetting.StanderValueFilter.NumberFilter_GreaterThan_Enabled || FilterSetting.StanderValueFilter.NumberFilter_LessThan_Enabled || FilterSetting.StanderValueFilter.NumberFilter_RegularExpression_Enabled;
            UpFilterEnable = FilterSetting.UpFilter.NumberFilter_Equal_Enabled || FilterSetting.UpFilter.NumberFilter_GreaterThan_Enabled || FilterSetting.UpFilter.NumberFilter_LessThan_Enabled || FilterSetting.UpFilter.NumberFilter_RegularExpression_Enabled;
            DownFilterEnable = FilterSetting.DownFilter.NumberFilter_Equal_Enabled || FilterSetting.DownFilter.NumberFilter_GreaterThan_Enabled || FilterSetting.DownFilter.NumberFilter_LessThan_Enabled || FilterSetting.DownFilter.NumberFilter_RegularExpression_Enabled;
            DifferenceFilterEnable = FilterSetting.DifferenceFilter.NumberFilter_Equal_Enabled || FilterSetting.DifferenceFilter.NumberFilter_GreaterThan_Enabled || FilterSetting.DifferenceFilter.NumberFilter_LessThan_Enabled || FilterSetting.DifferenceFilter.NumberFilter_RegularExpression_Enabled;
            // For the judgement and enabled columns only the Contains switch is consulted, so
            // their flags mirror it directly.
            JudgementFilterEnable = FilterSetting.JudgementFilter.BoolFilter_Contains_Enabled;
            EnableFilterEnable = FilterSetting.EnabledFilter.BoolFilter_Contains_Enabled;
        }

        /// <summary>
        /// Returns a new collection sorted by the first ordering flag found true. The flags are
        /// checked in this order: name ascending, name descending, measured value ascending,
        /// measured value descending, difference ascending, difference descending. The input
        /// collection itself is not reordered, and because LINQ ordering is stable, items with
        /// equal keys keep their input order.
        /// </summary>
        public ObservableCollection<FAIData> OrderCollection(ObservableCollection<FAIData> dataAnalyseConfigItems)
        {
            // If several ordering flags are set, only the first in this chain applies; for
            // example, name ascending wins over difference descending. The input is read only
            // inside a matching branch, where a null collection makes OrderBy throw
            // ArgumentNullException.
            if (FilterSetting.OrderByName_Ascending)
            {
                // ToList materialises the sorted sequence, and the ObservableCollection
                // constructor copies it. Clearing the list afterwards therefore leaves the
                // returned items intact.
                List<FAIData> list = dataAnalyseConfigItems.OrderBy(t => t.Name).ToList();
                ObservableCollection<FAIData> items = new ObservableCollection<FAIData>(list);
                list.Clear();
                return items;
            }
            else if (FilterSetting.OrderByName_Descending)
            {
                var list = dataAnalyseConfigItems.OrderByDescending(t => t.Name).ToList();
                ObservableCollection<FAIData> items = new ObservableCollection<FAIData>(list);
                list.Clear();
                return items;
            }
            else if (FilterSetting.OrderByMeasureValue_Ascending)
            {
                var list = dataAnalyseConfigItems.OrderBy(t => t.MeasuredValue_o).ToList();
                ObservableCollection<FAIData> items = new ObservableCollection<FAIData>(list);
                list.Clear();
                return items;
            }
            else if (FilterSetting.OrderByMeasureValue_Descending)
            {
                var list = dataAnalyseConfigItems.OrderByDescending(t => t.MeasuredValue_o).ToList();
                ObservableCollection<FAIData> items = new ObservableCollection<FAIData>(list);
                list.Clear();
                return items;
            }
            else if (FilterSetting.OrderByDifference_Ascending)
            {
                var list = dataAnalyseConfigItems.OrderBy(t => t.DiffrenceValue).ToList();
                ObservableCollection<FAIData> items = new ObservableCollection<FAIData>(list);
                list.Clear();
                return items;
            }
            else if (FilterSetting.OrderByDifference_Descending)
            {
                var list = dataAnalyseConfigItems.OrderByDescending(t => t.DiffrenceValue).ToList();
                ObservableCollection<FAIData> items = new ObservableCollection<FAIData>(list);
                list.Clear();
                return items;
            }

            // When no ordering flag is set, null is returned rather than the input or an empty
            // collection, so callers must check for null before binding to or iterating the
            // result.
            return null;
        }
    }
}

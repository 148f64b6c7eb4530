/*
 * Wraps one StatisticColumnSetting for editing in a statistics setup list and offers the columns
 * that may feed it. The constructor looks up the last active raw-data table of the same source
 * through IDBManagerService and filters that table's columns by the statistic type. It then
 * preselects the column whose Id equals the setting's AcquisitionColId. IsChecked, Condition and
 * the chosen column id are written straight into the setting object passed in, so whoever holds
 * that object sees the edits. TableColumnViewModel is the small id-plus-description item shown in
 * the column list.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.DBManager;

namespace DALMELIO.Presentation.ViewModels.DBManager
{
    public class StatisticColumnViewModel : ViewModel
    {
        #region Fields

        private StatisticColumnSetting _setting;
        private string _sourceId;
        private ObservableCollection<TableColumnViewModel> _columns = new ObservableCollection<TableColumnViewModel>();
        private TableColumnViewModel _selectedColumn;
        private bool _hasSource;
        private bool _hasCondition;

        #endregion

        #region Constructors

        public StatisticColumnViewModel(StatisticColumnSetting setting, string sourceId)
        {
            _setting = setting;
            StatisticType = setting.StatisticType;
            // Description becomes a key built from the enum name, such as
            // "DBManager.StatisticType.MultiSource".
            Description = $"DBManager.StatisticType.{setting.StatisticType}";

            _sourceId = sourceId;

            // HasSource and HasCondition come from the setting's own flags. The column filtering
            // below uses the statistic type's GetHasSource and GetHasCondition instead.
            _hasSource = setting.HasSource;
            _hasCondition = setting.HasCondition;

            var dbManagerService = ServiceManager.Instance.GetService<IDBManagerService>();
            var table = dbManagerService.GetLastActiveTable(sourceId, TableType.RawData);

            // With no raw-data table for the source, Columns stays empty and SelectedColumn stays
            // null.
            if (table != null)
            {
                var columns = table.ColumnInfos;
                if (setting.StatisticType.GetHasSource())
                {
                    // A conditional statistic may use any column that is not a DateTime. A sourced
                    // statistic without a condition accepts only double columns for
                    // PulseWidth1Source and only int columns for MultiSource. Any other type gets
                    // an empty list.
                    if (_setting.StatisticType.GetHasCondition())
                    {
                        _columns.AddRange(columns.Where(i => i.DataType != typeof(System.DateTime)).Select(i => new TableColumnViewModel() { ColumnId = i.Id, Description = i.DisplayName }));
                    }
                    else
                    {
                        if (setting.StatisticType == StatisticType.PulseWidth1Source)
                        {
                            _columns.AddRange(columns.Where(i => i.DataType == typeof(double)).Select(i => new TableColumnViewModel() { ColumnId = i.Id, Description = i.DisplayName }));
                        }
                        else if(setting.StatisticType == StatisticType.MultiSource)
                        {
                            _columns.AddRange(columns.Where(i => i.DataType == typeof(int)).Select(i => new TableColumnViewModel() { ColumnId = i.Id, Description = i.DisplayName }));
                        }
                    }
                    // This is null when the stored AcquisitionColId is not among the filtered
                    // columns, for example an int column id saved for a PulseWidth1Source
                    // statistic.
                    _selectedColumn = _columns.FirstOrDefault(c => c.ColumnId == setting.AcquisitionColId);
                }
            }
        }

        #endregion

        #region Public Members

        public bool IsChecked
        {
            get { return _setting.IsChecked; }
            set
            {
                if (_setting.IsChecked != value)
                {
                    _setting.IsChecked = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string Condition
        {
            get { return _setting.Condition; }
            set
            {
                if (_setting.Condition != value)
                {
                    _setting.Condition = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        public ObservableCollection<TableColumnViewModel> Columns
        {
            get { return _columns; }
            set
            {
                if (_columns != value)
                {
                    _columns = value;
                    RaisePropertyChanged();
                }
            }
        }

        public TableColumnViewModel SelectedColumn
        {
            get { return _selectedColumn; }
            set
            {
                if (_selectedColumn != value)
                {
                    // Setting null clears the selection but keeps the last AcquisitionColId in the
                    // setting.
                    if(value != null)
                    {
                        _setting.AcquisitionColId = value.ColumnId;
                    }
                    _selectedColumn = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool HasSource
        {
            get { return _hasSource; }
            set
            {
                if (_hasSource != value)
                {
                    _hasSource = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool HasCondition
        {
            get { return _hasCondition; }
            set
            {
                if (_hasCondition != value)
                {
                    _hasCondition = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// This is fixed at construction from the setting.
        /// </summary>
        public StatisticType StatisticType { get; private set; }

        #endregion
    }

    public class TableColumnViewModel : ViewModel
    {
        public int ColumnId { get; set; }
    }
}

/*
 * Editable view of one DBChartSeries inside an HMIDBChartInputSetting. The constructor first lists
 * the selectable sources: one per checked column of each statistic table known to the DB manager
 * service. It then copies the series' name, source and color into its fields. The setters write
 * each change straight back to the series model. DBChartSeriesSource packs a table id, source id,
 * column id and statistic type into one comma-separated key and parses it back out.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.TelerikExt.Models.HMI;

namespace DALMELIO.TelerikExt.ViewModels.HMI
{
    public class DBChartSeriesViewModel : ViewModel
    {
        private HMIDBChartInputSetting _setting;
        private DBChartSeries _series;
        public DBChartSeriesViewModel(HMIDBChartInputSetting setting, DBChartSeries series)
        {
            InitSeriesSources();
            _setting = setting;
            _series = series;
            _name = series.Name;
            // If no listed key equals the stored source, for example because that column is now
            // unchecked, SelectedSource starts as null and series.Source is left as it was.
            _selectedSource = SeriesSources.FirstOrDefault(s => s.Key.Equals(series.Source));
            _color = series.Color;
        }
        public DBChartSeries DBChartSeries { get { return _series; } }
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    // An empty or null name is rejected. The value reverts to the old name and a
                    // message is shown, then the code falls through so that PropertyChanged still
                    // fires and the bound editor shows the old name again.
                    if (string.IsNullOrEmpty(value))
                    {
                        value = _name;
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                                   "Tips",
                                   "HMI.DBChart.ChartSeries.NameEmpty", Core.Enums.MessageBoxButtonEnum.OK, true);
                    }
                    else if (_setting.Series.Count(s => s != _series && s.Name == value) > 0)
                    {
                        value = _name;
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                                   "Tips",
                                   "HMI.DBChart.ChartSeries.NameExisted", Core.Enums.MessageBoxButtonEnum.OK, true);
                    }
                    _name = value;
                    _series.Name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        private DBChartSeriesSource _selectedSource;
        public DBChartSeriesSource SelectedSource
        {
            get { return _selectedSource; }
            set
            {
                if (_selectedSource != value)
                {
                    _selectedSource = value;
                    // Clearing the selection to null does not clear the model's Source, which
                    // keeps its previous key.
                    if (value != null)
                        _series.Source = value.Key;
                    RaisePropertyChanged(nameof(SelectedSource));
                }
            }
        }

        private string _color;
        public string Color
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    _series.Color = value;
                    RaisePropertyChanged(nameof(Color));
                }
            }
        }

        private ObservableCollection<DBChartSeriesSource> _seriesSources = new ObservableCollection<DBChartSeriesSource>();
        public ObservableCollection<DBChartSeriesSource> SeriesSources
        {
            get { return _seriesSources; }
            set
            {
                if (_seriesSources != value)
                {
                    _seriesSources = value;
                    RaisePropertyChanged("SeriesSources");
                }
            }
        }

        private void InitSeriesSources()
        {
            // Only tables that implement IStatisticTable are used, so the cast in the foreach
            // cannot fail.
            var tables = ServiceManager.Instance.GetService<IDBManagerService>().Tables.Where(t => t is IStatisticTable);
            foreach(IStatisticTable table in tables)
            {
                var columns = table.ColumnSettings.Where(s => s.IsChecked);
                foreach (var col in columns)
                {
                    DBChartSeriesSource series = new DBChartSeriesSource();
                    // Key order matches what DBChartSeriesSource.Key parses. For example, table
                    // "T", source "S" and column 7 give "T,S,7," followed by the statistic type
                    // name.
                    series.Key = $"{table.Id},{table.SourceId},{col.AcquisitionColId},{col.StatisticType}";
                    series.Name =  $"{table.DisplayName}_{Infrastructure.Utilities.TranslateHelper.GetTranslation($"DBManager.StatisticType.{col.StatisticType}")}";
                    // Adds to the backing collection directly during construction, before anything
                    // has bound to SeriesSources.
                    _seriesSources.Add(series);
                }
            }
        }
    }

    /// <summary>
    /// One selectable series source: a display name plus a key that also exposes its four parts as
    /// typed properties.
    /// </summary>
    public class DBChartSeriesSource
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
            }
        }
        private string _key;
        public string Key
        {
            get { return _key; }
            set
            {
                _key = value;
                if (!string.IsNullOrEmpty(value))
                {
                    var keys = value.Split(',');
                    // The parts are parsed only when the key splits into exactly four pieces. If a
                    // table or source id contains a comma there are more pieces, and all four
                    // properties keep their defaults.
                    if (keys.Length == 4)
                    {
                        TableId = keys[0];
                        SourceId = keys[1];
                        // int.Parse and Enum.Parse throw on a column id or type name they cannot
                        // read, so a malformed four-part key fails here.
                        ColumnId = int.Parse(keys[2]);
                        StatisticType = (StatisticType)Enum.Parse(typeof(StatisticType), keys[3]);
                    }
                }
            }
        }

        public string SourceId { get; private set; }
        public string TableId { get; private set; }
        public int ColumnId { get; private set; }
        public StatisticType StatisticType { get; private set; }
    }
}

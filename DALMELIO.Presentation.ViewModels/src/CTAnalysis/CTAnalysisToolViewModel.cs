/*
 * Records per-item timings from an analysis service into a table and exports it as CSV. Refresh
 * copies the service's process items into Items. When Checked runs with WatchValid true, every
 * selected item in that tree becomes a column next to an "Index" column, and the service gets
 * those items keyed by display name. Each Changed event then writes the item's TimeUsed into the
 * next free row of its column, adding rows on the main dispatcher. Export writes the table to a
 * CSV file, and OnClean detaches from the service and resets it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.CTAnalysis
{
    public class CTAnalysisToolViewModel : ViewModel
    {
        private ICTAnalysisService _analysisService;
        private DataTable _cTDatas;
        /// <summary>
        /// Makes the row lookup or creation and the counter increment in AnalysisService_Changed a
        /// single step per event.
        /// </summary>
        private object _dataLocker = new object();
        private ObservableCollection<ICTAnalysisInfo> _items;
        /// <summary>
        /// Flat list of the selected items, rebuilt on each Checked run.
        /// </summary>
        private IList<ICTAnalysisInfo> _watchInfos;
        private bool _watchValid;
        /// <summary>
        /// Maps each watched display name to the row index its next value goes into; it stays null
        /// until Checked first runs with WatchValid true.
        /// </summary>
        private IDictionary<string, int> _columnIndexCache = null;

        public CTAnalysisToolViewModel()
        {
            _analysisService = ServiceManager.Instance.GetService<ICTAnalysisService>();
            // Detached again in OnClean.
            _analysisService.Changed += AnalysisService_Changed;
            RefreshCommand = new ButtonCommand("Refresh", OnRefreshCommandExecuted)
            {
                Icon = IconEnum.Load,
                Description = "CTAnalysis.Refresh",
                IsShowText = true
            };
            CheckedCommand = new Command("Checked", OnCheckedCommandExecuted);
            // Starts disabled; the WatchValid setter enables and disables it from then on.
            ExportCommand = new ButtonCommand("Refresh", OnExportCommandExecuted)
            {
                Icon = IconEnum.Folder,
                Description = "Export",
                IsEnabled = false
            };
        }

        public ObservableCollection<ICTAnalysisInfo> Items
        {
            get => _items;
            set
            {
                if (_items != value)
                {
                    _items = value;
                    RaisePropertyChanged(nameof(Items));
                }
            }
        }

        public DataTable CTDatas
        {
            get => _cTDatas;
            set
            {
                if (_cTDatas != value)
                {
                    _cTDatas = value;
                    RaisePropertyChanged(nameof(CTDatas));
                }
            }
        }

        public bool WatchValid
        {
            get => _watchValid;
            set
            {
                if (_watchValid != value)
                {
                    _watchValid = value;
                    // Export is enabled once watching is switched off and disabled while it is on.
                    ExportCommand.IsEnabled = !value;
                    RaisePropertyChanged(nameof(WatchValid));
                }
            }
        }

        public ButtonCommand RefreshCommand { get; }
        public ICommand CheckedCommand { get; }
        public ButtonCommand ExportCommand { get; }

        protected override void OnClean()
        {
            base.OnClean();
            _analysisService.Changed -= AnalysisService_Changed;
            _analysisService.Valid = false;
            _analysisService.Reset();
        }

        private void OnRefreshCommandExecuted(object obj)
        {
            // Takes a new collection built from the service's items, so the Items setter always
            // raises a change.
            Items = new ObservableCollection<ICTAnalysisInfo>(_analysisService.GetProcessItems);
        }

        private void OnExportCommandExecuted(object obj)
        {
            if (CTDatas != null)
            {
                // This is the default path only, because SaveFile receives it by ref and may
                // replace it; nothing is written unless the dialog returns true.
                string fileName = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, "CTAnalysis.csv");

                if (DialogUtilities.SaveFile(ref fileName, "(*.csv)|*.csv", "Set file path to save CSV file"))
                    SaveCSV(CTDatas, fileName);
            }
        }

        private void OnCheckedCommandExecuted(object obj)
        {
            if (WatchValid)
            {
                // The cache and table are rebuilt from scratch, so each new watch starts with
                // every column counter at 0 and an empty table.
                _columnIndexCache = new Dictionary<string, int>();
                DataTable table = new DataTable();
                _watchInfos = new List<ICTAnalysisInfo>();
                if (Items != null)
                    AddToWatched(Items);

                table.Columns.Add("Index", typeof(string));
                foreach (var item in _watchInfos)
                {
                    table.Columns.Add(item.DisplayName, typeof(string));
                    // Display names must be unique among the selected items, because both
                    // Columns.Add and Dictionary.Add throw on a duplicate.
                    _columnIndexCache.Add(item.DisplayName, 0);
                }
                _analysisService.SelectedItems = _watchInfos.ToDictionary(p => p.DisplayName, p => p);
                CTDatas = table;
                _analysisService.Valid = true;
            }
            else
            {
                // Turning watching off resets the service but keeps CTDatas, so the collected
                // table can still be exported.
                _analysisService.Reset();
            }
        }

        /// <summary>
        /// Walks the tree depth-first: a parent is added before its children, and a child is
        /// included only if it is itself selected.
        /// </summary>
        private void AddToWatched(IList<ICTAnalysisInfo> sourceList)
        {
            foreach (var item in sourceList)
            {
                if (item.Selected)
                    _watchInfos.Add(item);
                if (item.Children.Count > 0)
                    AddToWatched(item.Children);
            }
        }

        /// <summary>
        /// Example: column "A" has counter 2 and the table has 2 rows, so 2 &lt;= 2 creates a third
        /// row with Index 3. TimeUsed goes into row index 2 and A's counter becomes 3, while a
        /// column still at 0 writes into row 0. As a result, row n holds the nth value of every
        /// column.
        /// </summary>
        private void AnalysisService_Changed(object sender, ICTAnalysisInfo e)
        {
            if (WatchValid)
            {
                lock (_dataLocker)
                {
                    // Events for items that are not being watched are ignored.
                    if (_columnIndexCache.ContainsKey(e.DisplayName))
                    {
                        var currentIndex = _columnIndexCache[e.DisplayName];
                        var rowCount = CTDatas.Rows.Count;
                        DataRow dr = null;
                        if (rowCount <= currentIndex)
                        {
                            dr = CreateDateRow();
                        }
                        else
                        {
                            dr = CTDatas.Rows[currentIndex];
                        }
                        dr[e.DisplayName] = e.TimeUsed;
                        _columnIndexCache[e.DisplayName] = currentIndex + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Index is 1-based, one more than the current row count. The row is built on the calling
        /// thread but added through the main dispatcher with a blocking Invoke, so it is already in
        /// the table, and counted, when this method returns.
        /// </summary>
        private DataRow CreateDateRow()
        {
            var dr = CTDatas.NewRow();
            dr["Index"] = CTDatas.Rows.Count + 1;
            ServiceManager.MainDispatcher.Invoke(() =>
              {
                  CTDatas.Rows.Add(dr);
              });
            return dr;
        }

        /// <summary>
        /// 保存CSV
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <param name="fileName">保存的路径,如： D:\Test\CSVDemo.CSV</param>
        private void SaveCSV(DataTable dt, string fileName)
        {
            FileInfo fi = new FileInfo(fileName);
            if (!fi.Directory.Exists)
            {
                fi.Directory.Create();
            }
            // FileMode.Create overwrites an existing file. Encoding.UTF8 writes a byte-order mark
            // at the start.
            FileStream fs = new FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8);
            string data = "";

            //写出列名称
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Names and values are written as they are, joined by commas, with no quoting or
                // escaping.
                data += dt.Columns[i].ColumnName.ToString();
                if (i < dt.Columns.Count - 1)
                {
                    data += ",";
                }
            }
            sw.WriteLine(data);

            //写出各行数据
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                data = "";
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // A cell that a column has not reached yet holds DBNull, whose ToString gives
                    // an empty field. For example, ",5" leaves one column blank in that row.
                    data += dt.Rows[i][j].ToString();
                    if (j < dt.Columns.Count - 1)
                    {
                        data += ",";
                    }
                }
                sw.WriteLine(data);
            }

            sw.Flush();
            // The writer is closed before the stream, so buffered text is flushed first.
            sw.Close();
            fs.Close();
        }


    }
}

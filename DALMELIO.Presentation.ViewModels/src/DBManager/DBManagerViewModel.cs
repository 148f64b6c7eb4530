/*
 * Shows a database manager window. It builds a tree of stored tables grouped by source, shows the
 * selected table's rows a page at a time, and exports either the visible page or the whole table
 * to CSV. The DB manager service supplies the table list, and each ITable does the row counting,
 * querying, deleting and timestamp conversion. The paging commands share PageCount, CurrentPage
 * and PageSize: each finds the selected leaf, looks up its table by id, recomputes the page count
 * and reloads Items through QueryItems. ColumnNames is rebuilt only by LoadItemsCommand, so both
 * exports rely on a table having been loaded that way first. The constructor subscribes to
 * TablesChanged and OnClean unsubscribes; the handler removes tree nodes for tables that were
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.DBManager
{
    public class DBManagerViewModel : ViewModel
    {
        /// <summary>
        /// Fetched once in the constructor. It is the source of the table list and of the
        /// TablesChanged event.
        /// </summary>
        private IDBManagerService _dbManagerService;
        /// <summary>
        /// Number of PageSize-sized pages in the current table, computed as a ceiling. An empty
        /// table gives 0, not 1.
        /// </summary>
        private int _pageCount;
        /// <summary>
        /// One-based page index. It stays 0 until a table is loaded, and becomes 0 when the table
        /// is empty; RefreshItems maps 0 to offset 0.
        /// </summary>
        private int _currentPage;

        /// <summary>
        /// Tree with three levels: two category roots, then one group per source, then one leaf per
        /// table. Only leaves carry a TableId.
        /// </summary>
        private ObservableCollection<TableNodeViewModel> _tableNodes = new ObservableCollection<TableNodeViewModel>();
        private ObservableCollection<DynamicRowViewModel> _items = new ObservableCollection<DynamicRowViewModel>();
        /// <summary>
        /// Rows per page in the grid. Export-all ignores this and reads in its own batches of 200.
        /// </summary>
        private int _pageSize = 50;

        /// <summary>
        /// Each row's cells are stored under the name prefix plus the column index (Col0, Col1,
        /// ...). QueryItems writes with this prefix and the CSV writer reads with it, so both must
        /// see the same value.
        /// </summary>
        public string ColNamePrefix = "Col";
        /// <summary>
        /// Display names in DataTable column order, so position i in this list matches property
        /// Col{i} in every row.
        /// </summary>
        public List<string> ColumnNames { get; private set; } = new List<string>();

        /// <summary>
        /// The event handler added here keeps this instance reachable from the service until
        /// OnClean removes it.
        /// </summary>
        public DBManagerViewModel()
        {
            _dbManagerService = ServiceManager.Instance.GetService<IDBManagerService>();
            _dbManagerService.TablesChanged += DbManagerService_OnTablesChanged;

            LoadedCommand = new Command("Load", OnLoaded);
            RefreshItemsCommand = new ButtonCommand("RefreshItems", OnRefreshItems)
            {
                Icon = IconEnum.Refresh,
                Description = "DBManager.Table.Refresh"
            };
            LoadItemsCommand = new Command("LoadItems", OnLoadItems);

            GoFirstPageCommand = new Command("GoFirstPage", OnGoFirstPage);
            GoLastPageCommand = new Command("GoLastPage", OnGoLastPage);
            GoNextPageCommand = new Command("GoNextPage", OnGoNextPage);
            GoPreviousPageCommand = new Command("GoPreviousPage", OnGoPreviousPage);

            ExportItemsCommand = new ButtonCommand("ExportItems", OnExportItems)
            {
                Icon = IconEnum.Export,
                Description = "DBManager.Table.ExportCurrent"
            };
            ExportAllItemsCommand = new ButtonCommand("ExportAllItems", OnExportAllItems)
            {
                Icon = IconEnum.ExportAll,
                Description = "DBManager.Table.ExportAll"
            };

            DropTableCommand = new Command("DropTable", OnDropTable);
            ClearTableCommand = new Command("ClearTable", OnClearTable);
            SetTableCommand = new Command("SetTable", OnSetTable);
        }

        /// <summary>
        /// The setter notifies only when the collection instance is replaced. LoadTableNodes adds
        /// to the existing instance, which raises its own change notifications.
        /// </summary>
        public ObservableCollection<TableNodeViewModel> TableNodes
        {
            get { return _tableNodes; }
            set
            {
                if (_tableNodes != value)
                {
                    _tableNodes = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// RefreshItems replaces this collection with a new one on every page load instead of
        /// refilling it, so bindings see a property change.
        /// </summary>
        public ObservableCollection<DynamicRowViewModel> Items
        {
            get { return _items; }
            set
            {
                if (_items != value)
                {
                    _items = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                if (_pageCount != value)
                {
                    _pageCount = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                if (_pageSize != value)
                {
                    _pageSize = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Not clamped here. SetPage and OnRefreshItems keep it between 0 and PageCount.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                if (_currentPage != value)
                {
                    _currentPage = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ICommand LoadedCommand { get; private set; }
        public ICommand RefreshItemsCommand { get; private set; }
        public ICommand LoadItemsCommand { get; private set; }
        public ICommand GoFirstPageCommand { get; private set; }
        public ICommand GoLastPageCommand { get; private set; }
        public ICommand GoPreviousPageCommand { get; private set; }
        public ICommand GoNextPageCommand { get; private set; }
        public ICommand ExportItemsCommand { get; private set; }
        public ICommand ExportAllItemsCommand { get; private set; }
        public ICommand DropTableCommand { get; private set; }
        public ICommand ClearTableCommand { get; private set; }
        public ICommand SetTableCommand { get; private set; }

        /// <summary>
        /// Detaches the TablesChanged handler so the service stops calling into a cleaned-up view
        /// model.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _dbManagerService.TablesChanged -= DbManagerService_OnTablesChanged;
        }

        #region Command Method

        /// <summary>
        /// Builds the tree and then expands the first group of the first root and selects its first
        /// leaf. A group is attached only when it has at least one leaf, so FirstOrDefault finds
        /// one here. TableNodes always holds both roots after the load, so the Children check is
        /// what matters.
        /// </summary>
        private void OnLoaded(object obj)
        {
            LoadTableNodes();

            if (TableNodes.Any() && TableNodes[0].Children.Any())
            {
                TableNodes[0].IsExpanded = true;
                TableNodes[0].Children[0].IsExpanded = true;

                var first = TableNodes[0].Children[0].Children.FirstOrDefault();
                first.IsSelected = true;
            }
        }

        /// <summary>
        /// Adds the two category roots, then groups tables by SourceId. For each source it makes
        /// one group node per root, both named after that source's display name. Each table becomes
        /// a leaf named by its creation time. A leaf goes under the data group if it is
        /// DataAcquisition and under the statistic group if it is Statistic. Example: a source with
        /// two data tables and one statistic table gives a data group with 2 leaves and a statistic
        /// group with 1. A group with no leaves is not attached.
        /// </summary>
        private void LoadTableNodes()
        {
            TableNodeViewModel dataNodeViewModel = new TableNodeViewModel()
            {
                Name = TranslateHelper.GetTranslation("DBManager.DataAcquisition.Name"),
                Icon = IconEnum.DBManager
            };
            TableNodeViewModel statisticNodeViewModel = new TableNodeViewModel()
            {
                Name = TranslateHelper.GetTranslation("DBManager.Statistic.Name"),
                Icon = IconEnum.DBStatists
            };
            _tableNodes.Add(dataNodeViewModel);
            _tableNodes.Add(statisticNodeViewModel);

            var groups = _dbManagerService.Tables.GroupBy(t => t.SourceId);
            foreach (var group in groups)
            {
                // The group key came from this same Tables sequence, so at least one table matches
                // and First does not throw.
                string displayName = _dbManagerService.Tables.First(tab => tab.SourceId.Equals(group.Key)).DisplayName;
                TableNodeViewModel dataTableNodeViewModel = new TableNodeViewModel()
                {
                    Name = displayName
                };
                TableNodeViewModel statisticTableNodeViewModel = new TableNodeViewModel()
                {
                    Name = displayName
                };

                foreach (var table in group)
                {
                    var tableNodeVm = new TableNodeViewModel()
                    {
                        TableId = table.Id,
                        IsDisabled = table.IsDisabled,
                        TableType = table.TableType,
                        Name = table.CreatedTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    };
                    // The leaf itself is the command parameter, so OnDropTable, OnClearTable and
                    // OnSetTable receive the node and read its TableId.
                    tableNodeVm.MenuItems.Add(new DiagramDesigner.AtomMenu.MenuItemViewModel()
                        { Description = "DBManager.Table.Drop", Command = DropTableCommand, CommandParameter = tableNodeVm, Icon = IconEnum.Degelet });
                    tableNodeVm.MenuItems.Add(new DiagramDesigner.AtomMenu.MenuItemViewModel()
                        { Description = "DBManager.Table.Clear", Command = ClearTableCommand, CommandParameter = tableNodeVm, Icon = IconEnum.Clear });

                    if (table.TableType == TableType.DataAcquisition)
                    {
                        dataTableNodeViewModel.Children.Add(tableNodeVm);
                    }

                    // Only statistic tables get the extra Setting entry. OnSetTable also rejects
                    // any other table type.
                    if (table.TableType == TableType.Statistic)
                    {
                        tableNodeVm.MenuItems.Add(new DiagramDesigner.AtomMenu.MenuItemViewModel()
                            { Description = "DBManager.Table.Setting", Command = SetTableCommand, CommandParameter = tableNodeVm, Icon = IconEnum.SqlEdit });
                        statisticTableNodeViewModel.Children.Add(tableNodeVm);
                    }
                }

                if (dataTableNodeViewModel.Children.Any())
                {
                    dataNodeViewModel.Children.Add(dataTableNodeViewModel);
                }
                if (statisticTableNodeViewModel.Children.Any())
                {
                    statisticNodeViewModel.Children.Add(statisticTableNodeViewModel);
                }
            }
        }

        /// <summary>
        /// Searches exactly the third level of the tree and returns the first selected leaf found.
        /// A selected root or group is not matched, so the paging and refresh commands do nothing
        /// while one of those is selected.
        /// </summary>
        private TableNodeViewModel GetSelectedTableNode()
        {
            foreach (var child in TableNodes)
            {
                foreach (var child1 in child.Children)
                {
                    foreach (var child2 in child1.Children)
                    {
                        if (child2.IsSelected)
                        {
                            return child2;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Recounts rows on every call, so the page count follows inserts and deletes. PageCount =
        /// ceil(rows / PageSize): 120 rows at 50 per page gives ceil(2.4) = 3, and 0 rows gives 0.
        /// Previous and Next stay within 1..PageCount. The final clamp handles a table that has
        /// shrunk. For an empty table, Loaded first sets 1 and the clamp then lowers it to 0.
        /// </summary>
        private void SetPage(ITable table, PageType type)
        {
            int newPageCount = (int)(Math.Ceiling(table.GetRowCount() / (double)PageSize));
            PageCount = newPageCount;
            switch (type)
            {
                case PageType.Loaded:
                case PageType.First:
                    CurrentPage = 1;
                    break;
                case PageType.Last:
                    CurrentPage = newPageCount;
                    break;
                case PageType.Previous:
                    if (CurrentPage > 1)
                        CurrentPage--;
                    break;
                case PageType.Next:
                    if (CurrentPage < newPageCount)
                        CurrentPage++;
                    break;
            }

            // Check page count.
            if (CurrentPage > newPageCount)
            {
                // Example: on page 3 after rows drop from 120 to 60, the page count becomes 2 and
                // the current page moves to 2.
                CurrentPage = newPageCount;
            }
        }

        /// <summary>
        /// The offset is (CurrentPage - 1) * PageSize: page 3 at 50 per page reads rows from index
        /// 100. Math.Max keeps page 0 of an empty table at offset 0. The DataTable is returned so
        /// OnLoadItems can rebuild ColumnNames from it.
        /// </summary>
        private DataTable RefreshItems(ITable table)
        {
            DataTable dataTable = null;
            Items = QueryItems(table.Id, Math.Max(0, CurrentPage - 1) * PageSize, PageSize, out dataTable);
            return dataTable;
        }

        /// <summary>
        /// Reloads the selected table's current page. Unlike SetPage, it does not move the page
        /// unless the page is now past the end. It leaves ColumnNames as it is.
        /// </summary>
        private void OnRefreshItems(object obj)
        {
            TableNodeViewModel selecteTableNode = GetSelectedTableNode();
            if (selecteTableNode != null && !string.IsNullOrEmpty(selecteTableNode.TableId))
            {
                var managerTable = _dbManagerService.Tables.FirstOrDefault(t => t.Id.Equals(selecteTableNode.TableId));
                if (managerTable != null)
                {
                    int newPageCount = (int)(Math.Ceiling(managerTable.GetRowCount() / (double)PageSize));
                    PageCount = newPageCount;
                    if (CurrentPage > newPageCount)
                    {
                        CurrentPage = newPageCount;
                    }

                    RefreshItems(managerTable);
                }
            }
        }

        /// <summary>
        /// Uses the node passed as the parameter rather than the tree selection. It jumps to page 1
        /// and is the only path that updates ColumnNames. If the lookup fails, Items and
        /// ColumnNames keep the previous table's data.
        /// </summary>
        private void OnLoadItems(object obj)
        {
            if (obj is TableNodeViewModel node)
            {
                var managerTable = _dbManagerService.Tables.FirstOrDefault(t => t.Id.Equals(node.TableId));
                if (managerTable != null)
                {
                    SetPage(managerTable, PageType.Loaded);
                    var dataTable = RefreshItems(managerTable);
                    UpdateColumnNames(dataTable, managerTable);
                }
            }
        }

        private void OnGoFirstPage(object obj)
        {
            // Returns early when already on page 1, which avoids a row count and query.
            if (CurrentPage == 1)
                return;
            TableNodeViewModel selecteTableNode = GetSelectedTableNode();
            if (selecteTableNode != null && !string.IsNullOrEmpty(selecteTableNode.TableId))
            {
                var managerTable = _dbManagerService.Tables.FirstOrDefault(t => t.Id.Equals(selecteTableNode.TableId));
                if (managerTable != null)
                {
                    SetPage(managerTable, PageType.First);
                    RefreshItems(managerTable);
                }
            }
        }

        private void OnGoLastPage(object obj)
        {
            // PageCount here is the value from the last recount, so on an empty table (both 0) the
            // command returns at once. SetPage recounts before it moves.
            if (CurrentPage == PageCount)
                return;
            TableNodeViewModel selecteTableNode = GetSelectedTableNode();
            if (selecteTableNode != null && !string.IsNullOrEmpty(selecteTableNode.TableId))
            {
                var managerTable = _dbManagerService.Tables.FirstOrDefault(t => t.Id.Equals(selecteTableNode.TableId));
                if (managerTable != null)
                {
                    SetPage(managerTable, PageType.Last);
                    RefreshItems(managerTable);
                }
            }
        }

        private void OnGoPreviousPage(object obj)
        {
            // Returns early on page 1, and also on page 0 of an empty table.
            if (CurrentPage <= 1)
                return;
            TableNodeViewModel selecteTableNode = GetSelectedTableNode();
            if (selecteTableNode != null && !string.IsNullOrEmpty(selecteTableNode.TableId))
            {
                var managerTable = _dbManagerService.Tables.FirstOrDefault(t => t.Id.Equals(selecteTableNode.TableId));
                if (managerTable != null)
                {
                    SetPage(managerTable, PageType.Previous);
                    RefreshItems(managerTable);
                }
            }
        }

        private void OnGoNextPage(object obj)
        {
            // Checked against the last computed PageCount. SetPage recounts and applies its own
            // upper bound.
            if (CurrentPage >= PageCount)
                return;
            TableNodeViewModel selecteTableNode = GetSelectedTableNode();
            if (selecteTableNode != null && !string.IsNullOrEmpty(selecteTableNode.TableId))
            {
                var managerTable = _dbManagerService.Tables.FirstOrDefault(t => t.Id.Equals(selecteTableNode.TableId));
                if (managerTable != null)
                {
                    SetPage(managerTable, PageType.Next);
                    RefreshItems(managerTable);
                }
            }
        }
        
        /// <summary>
        /// Reads up to size rows starting at startIndex and turns each row into a
        /// DynamicRowViewModel, storing column i as Col{i}. Sequence is the 1-based position inside
        /// this batch, so page 2 numbers its rows from 1 again. If the table is not found or Query
        /// returns null, the result is an empty collection and dataTable is null.
        /// </summary>
        private ObservableCollection<DynamicRowViewModel> QueryItems(
            string tableId,
            int startIndex,
            int size,
            out DataTable dataTable)
        {
            var newDataTable = new ObservableCollection<DynamicRowViewModel>();
            dataTable = null;

            var managerTable = _dbManagerService.Tables.FirstOrDefault(t => t.Id.Equals(tableId));
            if (managerTable != null)
            {
                var getDatatable = managerTable.Query(startIndex, size);
                if (getDatatable != null)
                {
                    dataTable = getDatatable;

                    int iColCount = getDatatable.Columns.Count;
                    for (var row = 0; row < getDatatable.Rows.Count; row++)
                    {
                        var newRow = getDatatable.Rows[row];
                        var dataRow = new DynamicRowViewModel()
                        {
                            Sequence = row + 1
                        };
                        for (var col = 0; col < iColCount; col++)
                        {
                            var colName = getDatatable.Columns[col].ToString();
                            var cellValue = newRow[col];
                            // A null cell is stored as it is. A DBNull cell becomes the text NULL,
                            // and other values are converted only when they are timestamps.
                            if (cellValue != null)
                            {
                                if (!Convert.IsDBNull(cellValue))
                                {
                                    var info = managerTable.ColumnInfos.FirstOrDefault(m => m.Name == colName);
                                    // A column counts as a timestamp when its ColumnInfo says
                                    // DateTime or when it is named CreateTime. The unboxing cast
                                    // needs the stored value to be a boxed long; any other numeric
                                    // type throws InvalidCastException.
                                    if ((info != null && info.DataType == typeof(DateTime))
                                        || colName.Equals("CreateTime"))
                                    {
                                        // Formatted with milliseconds, unlike the seconds-only
                                        // leaf names in the tree.
                                        cellValue = managerTable.TimeStampToDateTime((long)cellValue)
                                            .ToString("yyyy-MM-dd HH:mm:ss fff");
                                    }
                                }
                                else
                                {
                                    cellValue = "NULL";
                                }
                            }
                            dataRow.SetPropertyValue($"{ColNamePrefix}{col}", cellValue);
                        }
                        newDataTable.Add(dataRow);
                    }
                }
            }

            return newDataTable;
        }

        /// <summary>
        /// Exports only the rows now in Items, meaning the visible page. It needs ColumnNames
        /// filled by an earlier load. The suggested path is a DBManager folder under the service's
        /// folder, and the save dialog may change it through ref. The whole text is built in memory
        /// before writing, and FileMode.Create overwrites an existing file.
        /// </summary>
        private void OnExportItems(object obj)
        {
            if (ColumnNames.Any())
            {
                var path = System.IO.Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, "DBManager", 
                    "Sheet.csv");
                if (DialogUtilities.SaveFile(ref path, "(*.csv)|*.csv", "Set file path to save CSV file"))
                {
                    // Using the header's column count makes every row write the same number of
                    // fields as the header.
                    var columnCount = ColumnNames.Count();

                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(CreateCsvHeader());
                    foreach (var comp in Items)
                    {
                        sb.AppendLine(DynamicRowViewModelToCsvString(comp, columnCount));
                    }

                    using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fs))
                        {
                            sw.Write(sb.ToString());
                            sw.Flush();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Streams the whole selected table regardless of the grid's page. The header comes from
        /// ColumnNames, which describes the table last loaded through LoadItemsCommand.
        /// </summary>
        private void OnExportAllItems(object obj)
        {
            var selectedTableNode = GetSelectedTableNode();
            if (selectedTableNode != null && ColumnNames.Any() && !string.IsNullOrEmpty(selectedTableNode.TableId))
            {
                var table = _dbManagerService.Tables.FirstOrDefault(t => t.Id == selectedTableNode.TableId);
                if (table != null)
                {
                    var path = System.IO.Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, "DBManager", 
                        "Table.csv");
                    if (DialogUtilities.SaveFile(ref path, "(*.csv)|*.csv", "Set file path to save CSV file"))
                    {
                        using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fs))
                            {
                                sw.WriteLine(CreateCsvHeader());
                                sw.Flush();

                                var columnCount = ColumnNames.Count();

                                // Batches are read and written one at a time, so only about 200
                                // rows are held in memory at once.
                                var pageSize = 200;
                                DataTable dataTable = null;
                                var startIndex = 0;
                                var isEmpty = false;
                                while (!isEmpty)
                                {
                                    var queryItems = QueryItems(selectedTableNode.TableId, startIndex, pageSize, out dataTable);
                                    startIndex += queryItems.Count;
                                    // A short batch ends the loop. Example: 450 rows reads 200,
                                    // 200, then 50 and stops. 400 rows reads 200, 200, then an
                                    // empty batch before stopping. A missing table yields an empty
                                    // first batch.
                                    isEmpty = queryItems.Count < pageSize;
                                    foreach (var comp in queryItems)
                                    {
                                        sw.WriteLine(DynamicRowViewModelToCsvString(comp, columnCount));
                                    }
                                    // Flushing after each batch pushes the rows to the file before
                                    // the next query.
                                    sw.Flush();
                                }
                                
                            }
                        }
                    }
                }
            }
        }
        #endregion


        #region Method
        /// <summary>
        /// Reads Col0 to Col{propertyCount-1} from the row and joins them with commas. string.Join
        /// writes null elements as empty strings. Values are written in their string form with no
        /// quoting or escaping.
        /// </summary>
        private string DynamicRowViewModelToCsvString(DynamicRowViewModel item, int propertyCount)
        {
            List<object> properties = new List<object>();
            for (var index = 0; index < propertyCount; index++)
            {
                properties.Add(item.GetPropertyValue($"{ColNamePrefix}{index}"));
            }
            
            return string.Join(",", properties);
        }

        /// <summary>
        /// Uses the same comma join as the rows, so header field i lines up with Col{i}.
        /// </summary>
        private string CreateCsvHeader()
        {
            return string.Join(",", ColumnNames);
        }

        /// <summary>
        /// Asks for confirmation, then asks the service to drop the table. Only on success does it
        /// clear the grid, reset paging to 1 of 1 and save the DBManager feature state. The grid is
        /// cleared even when the dropped table is not the one on display.
        /// </summary>
        private void OnDropTable(object obj)
        {
            if (obj is TableNodeViewModel tableNode)
            {
                if (!string.IsNullOrEmpty(tableNode.TableId)
                    && ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>()
                        .ShowMessageBox("Tips", "DBManager.DropTable.Tip", "DBManagerWindow", MessageBoxButtonEnum.YesNo) == MessageBoxResultExtend.Yes)
                {
                    if (_dbManagerService.DropTable(tableNode.TableId))
                    {
                        Items.Clear();
                        PageCount = 1;
                        CurrentPage = 1;

                        ServiceManager.Instance.GetService<IZalnovioService>().Save(FeatureType.DBManager);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then calls Delete with an empty string on the table. Any result
        /// of zero or more counts as success and clears the grid, resetting paging to 1 of 1.
        /// Unlike drop, it does not save the feature state.
        /// </summary>
        private void OnClearTable(object obj)
        {
            if (obj is TableNodeViewModel tableNode)
            {
                if (!string.IsNullOrEmpty(tableNode.TableId))
                {
                    ServiceManager.Instance.GetService<Infrastructure.Interfaces.IUiService>();
                    if (ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>()
                            .ShowMessageBox("Tips", "DBManager.DeleteRow.Tip", "DBManagerWindow", MessageBoxButtonEnum.YesNo) == MessageBoxResultExtend.Yes)
                    {
                        var managerTable = _dbManagerService.Tables.FirstOrDefault(t => t.Id.Equals(tableNode.TableId));
                        if (managerTable != null)
                        {
                            if (managerTable.Delete(string.Empty) >= 0)
                            {
                                Items.Clear();
                                PageCount = 1;
                                CurrentPage = 1;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only for statistic leaves. It builds a settings view model for the table's SourceId and
        /// stores it on the interop service before opening the settings dialog. The DBManager
        /// feature state is saved after the dialog call returns.
        /// </summary>
        private void OnSetTable(object obj)
        {
            if (obj is TableNodeViewModel tableNode)
            {
                if (tableNode.TableType == TableType.Statistic
                    && !string.IsNullOrEmpty(tableNode.TableId))
                {
                    var managerTable = _dbManagerService.Tables.FirstOrDefault(t => t.Id.Equals(tableNode.TableId));
                    if (managerTable != null)
                    {
                        var windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();

                        var realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                        realTimeInteropService.StatisticTableSettingViewModel = new StatisticTableSettingViewModel("StatisticTableSetting", managerTable.SourceId);
                        windowPopupService.ShowDialogWindow(WindowType.StatisticTableSetting);

                        ServiceManager.Instance.GetService<IZalnovioService>().Save(FeatureType.DBManager);
                    }
                }
            }
        }

        /// <summary>
        /// Handles only removals; tables added later do not appear in the tree until it is rebuilt.
        /// Each removed table's leaf is looked up by TableId in every group under both roots. The
        /// break ends only the group loop, so the other root is still searched.
        /// </summary>
        private void DbManagerService_OnTablesChanged(object sender, Core.Collections.CollectionChangedArgs<ITable> e)
        {
            var tableNodes = new List<TableNodeViewModel>();
            if (e.RemovedItems != null && e.RemovedItems.Any())
            {
                foreach (var item in e.RemovedItems)
                {
                    foreach (var node1 in TableNodes)
                    {
                        if (node1.Children.Any())
                        {
                            foreach (var node2 in node1.Children)
                            {
                                if (node2.Children.Any())
                                {
                                    var tableLeaf = node2.Children.FirstOrDefault(n => n.TableId.Equals(item.Id));
                                    if (tableLeaf != null)
                                    {
                                        node2.Children.Remove(tableLeaf);
                                        // Groups that lost a leaf are collected here so the second
                                        // pass can remove those left empty. The two roots are
                                        // never removed.
                                        tableNodes.Add(node2);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            foreach (var node in tableNodes.Where(n => !n.Children.Any()))
            {
                foreach (var node1 in TableNodes)
                {
                    if (node1.Children.Contains(node))
                    {
                        node1.Children.Remove(node);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each DataTable column to its ColumnInfo display name, or keeps the raw column name
        /// when there is no info. A null DataTable yields an empty list, and both export commands
        /// then do nothing.
        /// </summary>
        private void UpdateColumnNames(DataTable dataTable, ITable managerTable)
        {
            var names = new List<string>();
            if (dataTable != null)
            {
                foreach (var item in dataTable.Columns)
                {
                    var colName = item.ToString();
                    var info = managerTable.ColumnInfos.FirstOrDefault(m => m.Name == colName);
                    if (info != null)
                    {
                        names.Add(info.DisplayName);
                    }
                    else
                    {
                        names.Add(colName);
                    }
                }
            }

            ColumnNames = names;
        }
        #endregion
    }
}

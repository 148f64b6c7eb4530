/*
 * Builds the checklist of statistics for one source from the last active statistic table and keeps
 * the checks consistent. Each column setting becomes a StatisticColumnViewModel, except settings
 * of type 工序耗时. CheckItemCommand expects the item's IsChecked to already hold its new state, and
 * it applies the dependency rules between parent statistics and their detail items. IsAllChecked
 * is the three-state header box. Setting it to true or false pushes that value down to every item.
 * It is recomputed from the items after construction and after each CheckItemCommand.
 */
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.DBManager;

namespace DALMELIO.Presentation.ViewModels.DBManager
{
    public class StatisticTableSettingViewModel : CollectionViewModel<StatisticColumnViewModel>
    {
        #region Fields

        private bool? _isAllChecked;

        /// <summary>
        /// The field initialiser runs before the constructor body, so the constructor can already
        /// use the service.
        /// </summary>
        private IDBManagerService _dbManagerService = ServiceManager.Instance.GetService<IDBManagerService>();
        #endregion

        #region Constructors

        public StatisticTableSettingViewModel(string name, string sourceId)
            : base(name)
        {
            // If there is no such table, or it is not an IStatisticTable, the list stays empty.
            // SetIsAllChecked then reports true, because All is true for an empty list.
            var table = _dbManagerService.GetLastActiveTable(sourceId, TableType.Statistic) as IStatisticTable;

            if (table != null)
            {
                foreach (var setting in table.ColumnSettings)
                {
                    if (setting.StatisticType != StatisticType.工序耗时)
                    {
                        Add(new StatisticColumnViewModel(setting, sourceId));
                    }
                }
            }

            CheckItemCommand = new Command("CheckItem", OnCheckItem);
            SetIsAllChecked();
        }

        #endregion

        #region Public Members

        public bool? IsAllChecked
        {
            get { return _isAllChecked; }
            set
            {
                if (_isAllChecked != value)
                {
                    // A null value, as a three-state check box produces, is stored without
                    // touching the items. True or false is copied to every item without the
                    // OnCheckItem dependency rules; those rules cannot be broken while all items
                    // share one value.
                    if (value != null)
                    {
                        Items.Foreach(it => it.IsChecked = value.Value);
                    }
                    _isAllChecked = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ICommand CheckItemCommand { get; set; }
        #endregion

        #region Private Members
        private void OnCheckItem(object obj)
        {
            var item = obj as StatisticColumnViewModel;
            if (item != null)
            {
                // Unchecking removes dependents. Unchecking MultiSource clears all four
                // MultiSource_*_Details items, while the MultiSource_CTQ, _CPK, _Trend and _Pie
                // items keep their state. Each of those four clears its own _Details item when
                // unchecked. Unchecking IDLE or RawData clears IDLE_Pie. Other types change
                // nothing else.
                if(!item.IsChecked)
                {
                    if(item.StatisticType == StatisticType.MultiSource)
                    {
                        foreach(var subItem in Items.Where(i=>i.StatisticType == StatisticType.MultiSource_CTQ_Details 
                            || i.StatisticType == StatisticType.MultiSource_CPK_Details 
                            || i.StatisticType == StatisticType.MultiSource_Trend_Details 
                            || i.StatisticType == StatisticType.MultiSource_Pie_Details))
                        {
                            subItem.IsChecked = false;
                        }
                    }
                    else
                    {
                        var itemType = StatisticType.Empty;
                        if (item.StatisticType == StatisticType.MultiSource_CTQ)
                        {
                            itemType = StatisticType.MultiSource_CTQ_Details;
                        }
                        else if (item.StatisticType == StatisticType.MultiSource_CPK)
                        {
                            itemType = StatisticType.MultiSource_CPK_Details;
                        }
                        else if (item.StatisticType == StatisticType.MultiSource_Trend)
                        {
                            itemType = StatisticType.MultiSource_Trend_Details;
                        }
                        else if (item.StatisticType == StatisticType.MultiSource_Pie)
                        {
                            itemType = StatisticType.MultiSource_Pie_Details;
                        }
                        else if (item.StatisticType == StatisticType.IDLE || item.StatisticType == StatisticType.RawData)
                        {
                            itemType = StatisticType.IDLE_Pie;
                        }

                        // Empty marks a type with no dependent. Only the first item of the found
                        // type is changed.
                        if (itemType != StatisticType.Empty)
                        {
                            var itemVm = Items.FirstOrDefault(i => i.StatisticType == itemType);
                            if (itemVm != null)
                            {
                                itemVm.IsChecked = false;
                            }
                        }
                    }

                }
                else
                {
                    // Checking adds prerequisites. A MultiSource_*_Details item checks its
                    // matching parent and MultiSource; for example, MultiSource_CPK_Details checks
                    // MultiSource_CPK and MultiSource. Checking IDLE_Pie checks IDLE and RawData.
                    var checkedItemType = StatisticType.Empty;
                    var beCheckedItemType = StatisticType.Empty;

                    if (item.StatisticType == StatisticType.MultiSource_CTQ_Details)
                    {
                        checkedItemType = StatisticType.MultiSource_CTQ;
                        beCheckedItemType = StatisticType.MultiSource;
                    }
                    else if (item.StatisticType == StatisticType.MultiSource_CPK_Details)
                    {
                        checkedItemType = StatisticType.MultiSource_CPK;
                        beCheckedItemType = StatisticType.MultiSource;
                    }
                    else if (item.StatisticType == StatisticType.MultiSource_Trend_Details)
                    {
                        checkedItemType = StatisticType.MultiSource_Trend;
                        beCheckedItemType = StatisticType.MultiSource;
                    }
                    else if( item.StatisticType== StatisticType.MultiSource_Pie_Details)
                    {
                        checkedItemType = StatisticType.MultiSource_Pie;
                        beCheckedItemType = StatisticType.MultiSource;
                    }
                    else if( item.StatisticType== StatisticType.IDLE_Pie)
                    {
                        checkedItemType = StatisticType.IDLE;
                        beCheckedItemType = StatisticType.RawData;
                    }

                    if(checkedItemType != StatisticType.Empty && beCheckedItemType != StatisticType.Empty)
                    {
                        var childItem = Items.FirstOrDefault(i=>i.StatisticType == checkedItemType);
                        if(childItem!= null)
                        {
                            // Setting IsChecked here does not invoke CheckItemCommand, so the
                            // rules reach only one step from the toggled item.
                            childItem.IsChecked = true;
                        }

                        childItem = Items.FirstOrDefault(i => i.StatisticType == beCheckedItemType);
                        if (childItem != null)
                        {
                            childItem.IsChecked = true;
                        }
                    }
                }

                // Recomputes the header after the cascade, so it reflects every change made above.
                SetIsAllChecked();
            }
        }

        /// <summary>
        /// Writes the backing field rather than IsAllChecked, because the setter would push the
        /// value back onto every item; it then raises the notification itself. All items checked
        /// gives true, none checked gives false, and a mix gives null.
        /// </summary>
        private void SetIsAllChecked()
        {
            if (Items.All(it => it.IsChecked))
            {
                _isAllChecked = true;
            }
            else if (Items.All(it => !it.IsChecked))
            {
                _isAllChecked = false;
            }
            else
            {
                _isAllChecked = null;
            }
            RaisePropertyChanged("IsAllChecked");
        }
        #endregion
    }
}

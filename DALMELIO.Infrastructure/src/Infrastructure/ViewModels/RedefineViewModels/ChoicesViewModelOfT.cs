/*
 * Generic selection view model over a list of T, whose selection is the private _selectedIndex,
 * with -1 meaning nothing selected. Every write to SelectedIndex, whether from SelectedItem, the
 * constructor or ExecuteApiInfo, passes through OnIndexChanging. That gate drops repeated,
 * out-of-range and in-update values and re-raises notifications so the UI snaps back. An accepted
 * index is stored, and OnIndexChanged then raises SelectItemChanged and refreshes the bound
 * properties. UpdateItems replaces the list, clears the selection silently and blocks writes while
 * it notifies. The GetApiInfo methods map translated texts to list indexes that ExecuteApiInfo
 * accepts back.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Infrastructure.ViewModels.RedefineViewModels
{
    /// <summary>
    /// 泛型的選項
    /// </summary>
    /// <typeparam name="T">選項的型別</typeparam>
    public class ChoicesViewModel<T> : NamedViewModel, ISelector, IItemsSource
    {
        /// <summary>
        /// Raised only when an accepted SelectedIndex write changes the selection, not when
        /// UpdateItems resets it.
        /// </summary>
        public event EventHandler SelectItemChanged;

        /// <summary>
        /// Raised at the end of each UpdateItems call, while index writes are still blocked.
        /// </summary>
        public event EventHandler ItemsUpdated;

        /// <summary>
        /// 選項集合
        /// </summary>
        public IReadableList<T> Items { get; private set; }

        /// <summary>
        /// True only while UpdateItems raises its notifications; OnIndexChanging rejects every
        /// index during that time.
        /// </summary>
        private bool _isUpdatingItems;

        /// <summary>
        /// Rows and Columns are only stored and announced through property change notifications.
        /// </summary>
        private int _rows;

        /// <summary>
        /// 暫時性質的行數屬性
        /// </summary>
        public int Rows
        {
            get
            {
                return _rows;
            }

            set
            {
                if (_rows != value)
                {
                    _rows = value;
                    RaisePropertyChanged(() => Rows);
                }
            }
        }

        private int _columns;

        /// <summary>
        /// 暫時性質的列數屬性
        /// </summary>
        public int Columns
        {
            get
            {
                return _columns;
            }

            set
            {
                if (_columns != value)
                {
                    _columns = value;
                    RaisePropertyChanged(() => Columns);
                }
            }
        }

        #region ISelector

        /// <summary>
        /// 取得所有項目的來源
        /// </summary>
        public object ItemSource
        {
            get
            {
                return Items;
            }
        }

        /// <summary>
        /// 取得或設定目前選中的項目
        /// </summary>
        public object SelectedItem
        {
            get
            {
                // Returns null when nothing is selected (-1) or when the index is past the end of
                // Items.
                if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
                {
                    return Items[SelectedIndex];
                }

                return null;
            }

            set
            {
                // IndexOf gives -1 for an item not in the list, which OnIndexChanging rejects, so
                // an unknown item leaves the selection unchanged. A value that is not a T makes
                // the cast throw.
                var index = Items.IndexOf((T)value);
                SelectedIndex = index;
            }
        }

        /// <summary>
        /// 設定或是取得目前選項的值
        /// </summary>
        public T SelectedValue
        {
            get
            {
                // Returns default(T) rather than throwing when nothing is selected.
                if (SelectedIndex >= 0 && SelectedIndex < Items.Count)
                {
                    return Items[SelectedIndex];
                }

                return default(T);
            }
        }

        /// <summary>
        /// Starts at -1, so a new instance has no selection until an accepted index is set.
        /// </summary>
        private int _selectedIndex = -1;

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }

            set
            {
                // Keeps _selectedIndex at -1 or a valid position in the current Items. UpdateItems
                // resets it to -1, and this setter stores only values the gate approves.
                if (OnIndexChanging(value))
                {
                    _selectedIndex = value;
                    OnIndexChanged();
                }
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ChoicesViewModel{T}" /> class.
        /// </summary>
        /// <param name="name">名稱</param>
        /// <param name="defaultSelectedItem">預設選項，-1為未選擇</param>
        /// <param name="items">選項集合</param>
        public ChoicesViewModel(string name, int defaultSelectedItem, IEnumerable<T> items)
            : this(name)
        {
            // Items are loaded first so the default index is checked against them. A default of -1
            // or one out of range is rejected and leaves no selection.
            UpdateItems(items);

            SelectedIndex = defaultSelectedItem;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChoicesViewModel{T}" /> class.
        /// </summary>
        /// <param name="name">名稱</param>
        public ChoicesViewModel(string name) : base(name)
        {
            // Description starts out as the name, and it is what GetApiInfoDescription translates.
            Description = name;
        }

        #endregion

        /// <summary>
        /// 當所有選項更新時觸發事件。
        /// </summary>
        /// <param name="e">EventArgs</param>
        public void OnItemsUpdated(EventArgs e)
        {
            var handler = ItemsUpdated;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// 更新所有選項.
        /// </summary>
        /// <param name="displayValues">傳入參數</param>
        public void UpdateItems(IEnumerable<T> displayValues)
        {
            Items = new NotificationList<T>(displayValues);
            // The selection is cleared directly, so SelectItemChanged is not raised for the reset.
            _selectedIndex = -1;
            // Set after the swap and before the notifications, so bindings that write
            // SelectedIndex back while refreshing are ignored.
            _isUpdatingItems = true;
            RaisePropertyChanged(() => Items);
            RaisePropertyChanged(() => ItemSource);
            RaisePropertyChanged(() => SelectedIndex);
            RaisePropertyChanged(() => SelectedItem);
            RaisePropertyChanged(() => SelectedValue);
            RaisePropertyChanged(() => Display);
            OnItemsUpdated(EventArgs.Empty);
            _isUpdatingItems = false;
        }

        /// <summary>
        /// 更新所有選項.
        /// </summary>
        /// <param name="displayValues">傳入參數</param>
        public void UpdateItems(params T[] displayValues)
        {
            // Same steps as the IEnumerable overload, for values passed as an array or an argument
            // list.
            Items = new NotificationList<T>(displayValues);
            _selectedIndex = -1;
            _isUpdatingItems = true;
            RaisePropertyChanged(() => Items);
            RaisePropertyChanged(() => ItemSource);
            RaisePropertyChanged(() => SelectedIndex);
            RaisePropertyChanged(() => SelectedItem);
            RaisePropertyChanged(() => SelectedValue);
            RaisePropertyChanged(() => Display);
            OnItemsUpdated(EventArgs.Empty);
            _isUpdatingItems = false;
        }

        /// <summary>
        /// 更改索引.
        /// </summary>
        /// <param name="index">要更改的索引位置</param>
        /// <returns>是否更改成功</returns>
        private bool OnIndexChanging(int index)
        {
            // The flag is checked first, so even a valid index is dropped during UpdateItems.
            if (_isUpdatingItems)
            {
                return false; // do nothing when Items is updating or cleared.
            }

            // 如果選擇的index值跟目前Index是相同的再次選擇一次，那僅將UI控制項上顯示的值改回正確值。
            // 如果選擇的index值小於0大於Count時，也無動作，將UI控制項上顯示的值改回正確值。
            if (_selectedIndex == index || index < 0 || index >= Items.Count)
            {
                // Example: with three items, writing 3 or -1 is rejected here. The four
                // notifications let the control read back the unchanged selection.
                RaisePropertyChanged(() => SelectedIndex);
                RaisePropertyChanged(() => SelectedItem);
                RaisePropertyChanged(() => SelectedValue);
                RaisePropertyChanged(() => Display);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 動作有改變時並且更改UI顯示
        /// </summary>
        private void OnIndexChanged()
        {
            // Handlers of SelectItemChanged run before the bound properties are refreshed.
            OnSelectItemChanged();

            RaisePropertyChanged(() => SelectedIndex);
            RaisePropertyChanged(() => SelectedItem);
            RaisePropertyChanged(() => SelectedValue);
            RaisePropertyChanged(() => Display);
        }

        /// <summary>
        /// Virtual so a derived class can change how a selection change is announced.
        /// </summary>
        protected virtual void OnSelectItemChanged()
        {
            var handler = SelectItemChanged;
            handler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// API填入參數可用判斷
        /// </summary>
        /// <returns>是否可用</returns>
        public bool GetApiInfoCanExecute()
        {
            // Availability for the API path depends on IsEnabled alone.
            return IsEnabled;
        }

        /// <summary>
        /// API輸入值的描述
        /// </summary>
        /// <returns>描述</returns>
        public string GetApiInfoDescription()
        {
            return TranslateHelper.Translate(Description);
        }

        /// <summary>
        /// 取得API輸入值的Dispaly值，給API輸入的字串描述，當項目未有任何值的時候回傳null
        /// </summary>
        /// <returns>Display文字值</returns>
        public string GetApiInfoDisplayValue()
        {
            // Returns null when SelectedValue is null, which for a reference T means no selection.
            // Otherwise it returns the translated text of the selected value.
            return SelectedValue != null ? TranslateHelper.Translate(SelectedValue.ToString()) : null;
        }

        /// <summary>
        /// API寄入參數的的顯示和值的對應
        /// </summary>
        /// <returns>所有可用的Display和值</returns>
        public Dictionary<string, object> GetApiInfoValuesMap()
        {
            var map = new Dictionary<string, object>();

            // Before UpdateItems has run, Items is null and an empty map is returned.
            if (Items == null)
            {
                return map;
            }

            for (var i = 0; i < Items.Count; i++)
            {
                // Items that are ViewModels with IsVisible false are left out of the map.
                if (Items[i] is ViewModel viewModel && !viewModel.IsVisible)
                {
                    continue;
                }

                if (Items[i] == null)
                {
                    continue;
                }

                // Keys are translated texts and values are list positions; for example, items "A"
                // and "B" map their translations to 0 and 1. When two items translate to the same
                // text, the later index wins.
                map[TranslateHelper.Translate(Items[i].ToString())] = i;
            }

            return map;
        }

        /// <summary>
        /// 執行API寄入的參數值給STD
        /// </summary>
        /// <param name="value">value結果</param>
        public void ExecuteApiInfo(object value)
        {
            // Only int values are applied, and they go through the SelectedIndex gate. An index
            // taken from GetApiInfoValuesMap selects that item; values of any other type are
            // ignored.
            if (value is int)
            {
                SelectedIndex = (int)value;
            }
        }

        protected override string GetDisplay()
        {
            // Display shows the selected value's ToString, or an empty string when SelectedValue
            // is null.
            return SelectedValue != null ? SelectedValue.ToString() : string.Empty;
        }
    }
}

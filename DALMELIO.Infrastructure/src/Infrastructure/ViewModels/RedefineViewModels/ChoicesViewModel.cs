/*
 * Selection view model over a list of display strings, where the selection is the integer Index
 * inherited from NamedViewModelBase. UpdateValues swaps in new strings, optionally rebuilds
 * ChoiceItemViewModel items, and forces the SelectedIndex binding to refresh. Meanwhile
 * _isUpdatingItems blocks any index writes that bindings send back. Otherwise, index writes arrive
 * at OnIndexChanging, or at OnIndexChangingToAdapter when an adapter is attached. A stored change
 * ends in OnIndexChanged, which raises SelectItemChanged and the selection notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Infrastructure.ViewModels.RedefineViewModels
{
    /// <summary>
    /// SelectedItem and SelectedIndex both expose the same integer Index, not the selected string.
    /// </summary>
    public class ChoicesViewModel : NamedViewModelBase, ISelector, IItemsSource
    {
        public event EventHandler SelectItemChanged;

        /// <summary>
        /// True only inside UpdateValues, where both index-changing overrides return at once.
        /// </summary>
        private bool _isUpdatingItems;

        /// <summary>
        /// Rows and Columns are only stored and announced through property change notifications.
        /// </summary>
        private int _rows;

        private int _columns;

        public IReadableList<string> Values { get; private set; }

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

        public object ItemSource
        {
            get
            {
                return Values;
            }
        }

        public object SelectedItem
        {
            get
            {
                return Index;
            }

            set
            {
                // The value must be a boxed int; anything else throws InvalidCastException on the
                // cast.
                Index = (int)value;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return Index;
            }

            set
            {
                Index = value;
            }
        }

        #endregion

        /// <summary>
        /// 設定顯示的值是否設為可用短版方式
        /// </summary>
        public bool IsDisplayShort { get; private set; }

        /// <summary>
        /// 顯示資料的型別，若設定為TestParamDataType.Flag型態時，資料值為true顯示TRUE，否則顯示FALSE
        /// </summary>
        public ChoicesParamDataType DataType { get; private set; }

        public bool IsSelectionItem { get; }

        public ObservableCollection<ChoiceItemViewModel> Items { get; }

        public ChoicesViewModel(string name, bool isShort = false, ChoicesParamDataType dataType = ChoicesParamDataType.Normal, bool isSelectionItem = false)
            : base(name)
        {
            IsDisplayShort = isShort;
            DataType = dataType;
            IsSelectionItem = isSelectionItem;
            Items = new ObservableCollection<ChoiceItemViewModel>();
        }

        /// <summary>
        /// 更新目前所有選項的狀態，可以透過Param.UI.pui裡的ChoicesParamaters做設定
        /// </summary>
        /// <param name="displayValues">ParameterSetting'sChoices的對應Value的資料表</param>
        public override void UpdateValues(params string[] displayValues)
        {
            // Releases the old items' localization subscriptions before Items may be cleared and
            // refilled.
            CleanItemsSubscribeLocalization();
            base.UpdateValues(displayValues);
            Values = new NotificationList<string>(displayValues);
            _isUpdatingItems = true;

            try
            {
                RaisePropertyChanged(() => Values);
                RaisePropertyChanged(() => ItemSource);
                if (IsSelectionItem)
                {
                    Items.Clear();
                    foreach (var value in Values)
                    {
                        Items.Add(new ChoiceItemViewModel(value));
                    }
                }
                // 強制更新一次，因為可能會遇到IsVisible為false時的問題
                // Values的內容為空陣列時，吻合的Index值可能是0所以才會遇到上面不設定則IsVisbile不會更新的問題
                var oldIndex = SelectedIndex;
                // Setting _index to -1 and back raises SelectedIndex with two different values, so
                // bindings re-read it even when the index did not change. _index is written
                // directly so neither OnIndexChanged nor the adapter runs.
                _index = -1;
                RaisePropertyChanged(() => SelectedIndex);
                _index = oldIndex;
                RaisePropertyChanged(() => SelectedIndex);
            }
            finally
            {
                // The finally block clears the flag even if a notification handler throws, so
                // later index writes are not blocked.
                _isUpdatingItems = false;
            }
        }

        protected override void OnIndexChanging(int index)
        {
            // Drops index writes that bindings echo back during UpdateValues.
            if (_isUpdatingItems)
            {
                return;
            }

            // A negative index is not stored; raising Index makes the UI read back the current
            // value.
            if (index < 0)
            {
                RaisePropertyChanged(() => Index);
            }
            else
            {
                base.OnIndexChanging(index);
            }

            // Raised on every path, including after a rejected write, so SelectedIndex and
            // SelectedItem bindings re-sync.
            RaisePropertyChanged(() => SelectedIndex);
            RaisePropertyChanged(() => SelectedItem);
        }

        protected override void OnIndexChangingToAdapter(int index)
        {
            if (_isUpdatingItems)
            {
                return;
            }

            // A negative index is not passed to the adapter; the UI is told to re-read the
            // unchanged selection.
            if (index < 0)
            {
                RaisePropertyChanged(() => Index);
                RaisePropertyChanged(() => SelectedIndex);
                RaisePropertyChanged(() => SelectedItem);
            }
            else
            {
                base.OnIndexChangingToAdapter(index);
            }
        }

        protected override void OnIndexChanged()
        {
            // The base first copies Index into ParamDisplayTheme. Listeners then get
            // SelectItemChanged before the property notifications.
            base.OnIndexChanged();
            OnSelectItemChanged();
            RaisePropertyChanged(() => SelectedIndex);
            RaisePropertyChanged(() => SelectedItem);
        }

        private void OnSelectItemChanged()
        {
            var handler = SelectItemChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Delegates to the ObservableCollection extension of the same name for the current Items.
        /// UpdateValues calls it before replacing the values.
        /// </summary>
        public void CleanItemsSubscribeLocalization()
        {
            Items.CleanItemsSubscribeLocalization();
        }
    }
}

/*
 * Wraps an observable list of items behind a read-only view and adds a selected item. Each
 * mutation takes LockObj and then raises both a Count property notification and CountChanged.
 * Derived view models share the same lock and can hook selection changes through
 * OnSelectedItemChanged. Cleaning the view model clears the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Infrastructure.ViewModels
{
    public class CollectionViewModel<T> : ViewModel 
    {
        public string Name { get; private set; }
        private T _selectedItem;

        /// <summary>
        /// Only this class mutates the list; outside code sees it through Items.
        /// </summary>
        private ObservableCollection<T> _items;
        /// <summary>
        /// 项目列表
        /// </summary>
        public ReadOnlyObservableCollection<T> Items { get; }

        /// <summary>
        /// 数目
        /// </summary>
        public int Count{get { return _items.Count; }}

        /// <summary>
        /// The setter has no equality check, so it raises SelectedItemChanged and PropertyChanged
        /// on every assignment, even when the value is the same.
        /// </summary>
        public T SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnSelectedItemChanged();
                RaisePropertyChanged("SelectedItem");               
            }
        }

        public EventHandler CountChanged;

        public event EventHandler SelectedItemChanged;

        public CollectionViewModel(string name)
        {
            Name = name;
            // Description starts out equal to the name passed in.
            Description = Name;          
            _items = new ObservableCollection<T>();
            // The read-only wrapper reflects later changes to _items, so Items never needs to be
            // reassigned.
            Items = _items.AsReadOnly();
        }

        /// <summary>
        /// Guards every mutation and IndexOf, and is protected so that derived classes can lock on
        /// the same object.
        /// </summary>
        protected object LockObj = new object(); 
        /// <summary>
        /// 清除所有项
        /// </summary>
        public void Clear()
        {
            lock (LockObj)
            {
                _items.Clear();
                OnCountChanged();
            }
        }

        /// <summary>
        /// 添加某项
        /// </summary>
        /// <param name="item">项</param>
        public void Add(T item)
        {
            lock (LockObj)
            {
                _items.Add(item);
                OnCountChanged();
            }
        }

        public void Insert(int index, T item)
        {
            lock (LockObj)
            {
                _items.Insert(index, item);
                OnCountChanged();
            }
        }

        /// <summary>
        /// 删除某项
        /// </summary>
        /// <param name="item">项</param>
        public void Remove(T item)
        {
            lock (LockObj)
            {
                _items.Remove(item);
                OnCountChanged();
            }
        }

        /// <summary>
        /// move the item at oldIndex to newIndex
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            lock (LockObj)
            {
                // Moving an item does not change the number of items, so no Count notification is
                // raised.
                _items.Move(oldIndex, newIndex);
            }
        }

        /// <summary>
        /// 批量添加项
        /// </summary>
        /// <param name="item">要添加的项的列表</param>
        public void AddRange(IList<T> item)
        {
            lock (LockObj)
            {
                // Raises one Count notification after the whole batch rather than one per item.
                _items.AddRange(item);
                OnCountChanged();
            }
        }

        protected virtual void OnSelectedItemChanged()
        {
            var handler = this.SelectedItemChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public int IndexOf(T item)
        {
            lock (LockObj)
            {
                return _items.IndexOf(item);
            }
        }

        /// <summary>
        /// Runs when the view model is cleaned up, and clears the items under the same lock as the
        /// other mutations.
        /// </summary>
        protected override void OnClean()
        {
            Clear();
        }

        /// <summary>
        /// Always called while LockObj is held, so Count and CountChanged handlers run inside the
        /// lock.
        /// </summary>
        private void OnCountChanged()
        {            
            RaisePropertyChanged("Count");
            if (CountChanged != null)
            {
                CountChanged(this, EventArgs.Empty);
            }
        }
    }
}

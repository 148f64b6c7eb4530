/*
 * Mirrors an observable list into a ComboBox's items and ties its selected item to one property of
 * another object in both directions. BindingDataSource copies the list into Items, then rebuilds
 * Items on list changes and on Name changes of ModelBase entries. BindingSelectedValue finds the
 * property by reflection and pushes its value into the selection, replacing a null or missing
 * value with the first item. It then writes later selection changes back.
 * mIsHandleCollectionChanged suppresses write-back while Items are rebuilt, so clearing the list
 * does not overwrite the bound property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace LanlaZa.UI
{
    public class BindingSourceComboBox : ComboBox
    {
        INotifyCollectionChanged mSource;
        object mSelectedValueBindingSource;
        PropertyInfo mSelectedValueBindingMember;
        /// <summary>
        /// True while Items are being rebuilt; both change handlers return early while it is set.
        /// </summary>
        bool mIsHandleCollectionChanged;

        public void BindingDataSource(INotifyCollectionChanged source)
        {
            mSource = source;
            SetItems();

            source.CollectionChanged += source_CollectionChanged;

            // Only the entries present now are hooked here; later additions are hooked in
            // source_CollectionChanged.
            var list = mSource as IList;

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is Framework.ModelBase)
                {
                    var module = list[i] as Framework.ModelBase;
                    module.PropertyChanged += MonitorNamePropertyChanged;
                }
            }
        }

        public void BindingSelectedValue(object dataSource, string dataMember)
        {
            mSelectedValueBindingSource = dataSource;
            // The property is found by name through reflection, and its value is pulled into the
            // selection before any handlers are attached.
            mSelectedValueBindingMember = dataSource.GetType().GetProperty(dataMember);

            SetBindingSourceToSelectedValue();

            if (dataSource is INotifyPropertyChanged)
            {
                (dataSource as INotifyPropertyChanged).PropertyChanged += SelectedValueBindingSource_PropertyChanged;
            }

            this.SelectedIndexChanged += BindingSourceComboBox_SelectedIndexChanged;
        }

        private void SetSelectedValueToBindingSource()
        {
            // Writes the current SelectedItem, which can be null, into the bound property.
            mSelectedValueBindingMember.SetValue(mSelectedValueBindingSource, SelectedItem, null);
        }

        private void SetBindingSourceToSelectedValue()
        {
            if (mSelectedValueBindingSource != null && mSelectedValueBindingMember != null)
            {
                var list = Items;
                if (list != null && list.Count > 0)
                {
                    var value = mSelectedValueBindingMember.GetValue(mSelectedValueBindingSource, null);
                    // A null value or one not in Items is replaced by the first item, which is
                    // also written back to the source; nothing happens while Items is empty.
                    if (value == null || !list.Contains(value))
                    {
                        mSelectedValueBindingMember.SetValue(mSelectedValueBindingSource, list[0], null);
                        value = list[0];
                    }

                    if (this.SelectedItem != value)
                    {
                        // The selection is set through Invoke when called off the control's
                        // thread, so the change runs on that thread.
                        if (this.InvokeRequired)
                        {
                            Action act = () =>
                            {
                                this.SelectedItem = value;
                            };
                            this.Invoke(act);
                        }
                        else
                        {
                            SelectedItem = value;
                        }
                    }
                }
            }
        }

        private void BindingSourceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mIsHandleCollectionChanged)
            {
                return;
            }
            SetSelectedValueToBindingSource();
        }

        private void SelectedValueBindingSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (mIsHandleCollectionChanged)
            {
                return;
            }
            if (e.PropertyName == mSelectedValueBindingMember.Name)
            {
                SetBindingSourceToSelectedValue();
            }
        }

        /// <summary>
        /// A renamed entry rebuilds Items so the shown text updates, then restores the selection
        /// with write-back suppressed.
        /// </summary>
        private void MonitorNamePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                mIsHandleCollectionChanged = true;
                SetItems();
                SetBindingSourceToSelectedValue();
                mIsHandleCollectionChanged = false;
            }
        }

        void source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            mIsHandleCollectionChanged = true;
            var list = mSource as IList;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only the item at NewStartingIndex is hooked.
                if (list[e.NewStartingIndex] is Framework.ModelBase)
                {
                    var module = list[e.NewStartingIndex] as Framework.ModelBase;
                    module.PropertyChanged += MonitorNamePropertyChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is Framework.ModelBase)
                    {
                        var module = item as Framework.ModelBase;
                        module.PropertyChanged -= MonitorNamePropertyChanged;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset only logs here, before the common rebuild below.
                Framework.Tools.InfoPrint("BindingSourceComboBox e.Reset");
            }
            SetItems();
            SetBindingSourceToSelectedValue();
            mIsHandleCollectionChanged = false;
        }

        /// <summary>
        /// Rebuilds Items from the whole list on the control's thread; does nothing before a source
        /// is bound.
        /// </summary>
        private void SetItems()
        {
            var list = mSource as IList;
            if (list == null)
                return;
            if (this.InvokeRequired)
            {
                Action act = () =>
                {
                    Items.Clear();
                    foreach (var item in list)
                    {
                        Items.Add(item);
                    }
                };
                this.Invoke(act);
            }
            else
            {
                Items.Clear();
                foreach (var item in list)
                {
                    Items.Add(item);
                }
            }
        }
    }
}

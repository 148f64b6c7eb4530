/*
 * Lets the user pick a .NET Type from a combo box that starts with five built-in types and a
 * trailing "..." entry whose Type is null. SelectedType and the private SelectedItem are kept in
 * step. Setting SelectedType from outside selects the matching entry or inserts a new one before
 * "...". A user selection sets SelectedType and reports the old and new types through the
 * SelectedTypeChanged event and then SelectedTypeChangedCommand. Choosing "..." opens a modal
 * SelectTypeWindow instead, and the one-shot _needResponse flag makes the selection handler skip
 * the single event that follows an insertion into the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Models.Base;

namespace DALMELIO.Presentation.Shell.Common.SelectType
{
    /// <summary>
    /// SelectTypeControl.xaml 的交互逻辑
    /// </summary>
    public partial class SelectTypeControl : UserControl
    {
        // using a DependencyProperty as the backing store for SelectedType.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedTypeProperty =
            DependencyProperty.Register("SelectedType", typeof(Type), typeof(SelectTypeControl), new PropertyMetadata(null, SelectedTypeDataChanged));

        /// <summary>
        /// Holds the TypeInfo entry matching SelectedType, or null; it is private, so only this
        /// class sets it.
        /// </summary>
        private static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(TypeInfo), typeof(SelectTypeControl), new PropertyMetadata(null));

        // using a DependencyProperty as the backing store for ItemsSource.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<TypeInfo>), typeof(SelectTypeControl), new PropertyMetadata(null));

        /// <summary>
        /// Executed right after SelectedTypeChanged with the same args object; CanExecute is never
        /// consulted.
        /// </summary>
        public static readonly DependencyProperty SelectedTypeChangedCommandProperty =
            DependencyProperty.Register("SelectedTypeChangedCommand", typeof(ICommand), typeof(SelectTypeControl), new PropertyMetadata(null));

        /// <summary>
        /// The change callback does not run for the default Normal, so this code applies no style
        /// until the mode actually changes.
        /// </summary>
        public static readonly DependencyProperty StyleModeProperty =
            DependencyProperty.Register("StyleMode", typeof(ComboBoxStyleMode), typeof(SelectTypeControl), new PropertyMetadata(ComboBoxStyleMode.Normal, OnStyleModeChanged));

        public event EventHandler<ValueChangedEventArgs<Type>> SelectedTypeChanged;
        /// <summary>
        /// Label of the list's last entry, whose null Type marks it as the trigger for the type
        /// dialog rather than a real type.
        /// </summary>
        public const string MoreType = "...";

        public Type SelectedType { get => (Type)GetValue(SelectedTypeProperty); set => SetValue(SelectedTypeProperty, value); }
        private TypeInfo SelectedItem { get => (TypeInfo)GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ObservableCollection<TypeInfo> ItemsSource { get => (ObservableCollection<TypeInfo>)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public ICommand SelectedTypeChangedCommand { get => (ICommand)GetValue(SelectedTypeChangedCommandProperty); set => SetValue(SelectedTypeChangedCommandProperty, value); }

        public ComboBoxStyleMode StyleMode { get => (ComboBoxStyleMode)GetValue(StyleModeProperty); set => SetValue(StyleModeProperty, value); }

        /// <summary>
        /// 数据列展示样式或正常展示样式切换
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnStyleModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SelectTypeControl selectTypeControl)
            {
                if (selectTypeControl.StyleMode == ComboBoxStyleMode.Normal)
                {
                    // FindResource throws if the key is missing, so both style keys must exist in
                    // the application resources.
                    selectTypeControl.cb.Style = Application.Current.FindResource("DefaultComboBoxStyle") as Style;
                }
                else
                {
                    selectTypeControl.cb.Style = Application.Current.FindResource("DataGridComboBoxStyle") as Style;
                }
            }
        }

        public bool IsDropDowmOpend { get => cb.IsDropDownOpen; set => cb.IsDropDownOpen = value; }

        /// <summary>
        /// One-shot skip flag: InsertRecentType clears it after adding an entry, and the next
        /// SelectionChanged sets it back to true and returns without acting.
        /// </summary>
        private bool _needResponse = true;

        public SelectTypeControl()
        {
            InitializeComponent();
            // The "..." entry must stay last, because InsertRecentType always inserts at Count -
            // 1; an empty replacement collection would make that index -1 and Insert would throw.
            ItemsSource = new ObservableCollection<TypeInfo>()
            {
                new TypeInfo(typeof(bool).Name,typeof(bool)),
                new TypeInfo(typeof(double).Name,typeof(double)),
                new TypeInfo(typeof(int).Name,typeof(int)),
                new TypeInfo(typeof(string).Name,typeof(string)),
                new TypeInfo(typeof(object).Name,typeof(object)),
                new TypeInfo(MoreType,null)
            };
        }

        private static void SelectedTypeDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SelectTypeControl selectTypeControl)
            {
                if (e.NewValue is not null)
                {
                    Type type = e.NewValue as Type;
                    var selectedItem = selectTypeControl.ItemsSource.FirstOrDefault(x => type.Equals(x.Type));
                    // An unlisted type such as typeof(List<int>) gets a new entry "List<Int32>" at
                    // index 5, pushing "..." to index 6, and is selected.
                    if (selectedItem is null) selectTypeControl.InsertRecentType(type);
                    else selectTypeControl.SelectedItem = selectedItem;
                }
                else
                {
                    selectTypeControl.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// 当为数据列展示样式时，数据展示未选中状态
        /// </summary>
        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-applies SelectedType on load so its entry exists and is selected; for an already
            // listed type this only reselects it.
            if (this.SelectedType != null)
            {
                this.InsertRecentType(this.SelectedType);
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this._needResponse)
            {
                this._needResponse = true;
                return;
            }
            // Ignores clearing, which adds nothing, and a selection whose type already is
            // SelectedType, as when set in code, so neither raises a type change.
            if (e.AddedItems.Count == 0 || (e.AddedItems[0] is TypeInfo addedInfo && addedInfo.Type != null && addedInfo.Type.Equals(SelectedType)))
            {
                return;
            }

            if ((sender as ComboBox).SelectedItem is TypeInfo typeInfo)
            {
                // Captured first so the args carry both values; assigning SelectedType also runs
                // SelectedTypeDataChanged, which selects or inserts the entry.
                var oldType = SelectedType;
                if (typeInfo.Type != null)
                {
                    SelectedType = typeInfo.Type;
                    ValueChangedEventArgs<Type> args = new(oldType, SelectedType);
                    SelectedTypeChanged?.Invoke(this, args);
                    SelectedTypeChangedCommand?.Execute(args);
                }
                else
                {
                    // The "..." entry opens a modal dialog seeded with the current type; if the
                    // dialog returns null, no change is raised.
                    SelectTypeWindow selectTypeWindow = new SelectTypeWindow(oldType);
                    // The nearest Window up the visual tree, or null when the control is not
                    // hosted in one.
                    selectTypeWindow.Owner = FindVisualParent<Window>(this);
                    selectTypeWindow.ShowDialog();
                    if (selectTypeWindow.SelectedType != null)
                    {
                        SelectedType = selectTypeWindow.SelectedType;
                        ValueChangedEventArgs<Type> args = new(oldType, SelectedType);
                        SelectedTypeChanged?.Invoke(this, args);
                        SelectedTypeChangedCommand?.Execute(args);
                    }
                }
                // Ends with SelectedItem on a real type's entry, so a cancelled dialog falls back
                // to the previous type instead of "...".
                if (SelectedType != null)
                {
                    InsertRecentType(SelectedType);
                }
                else SelectedItem = null;
            }
        }
        /// <summary>
        /// 滚轮滚动时禁用
        /// </summary>
        private void cb_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if ((sender as ComboBox) is ComboBox comboBox)
            {
                // Swallows wheel input only while the closed combo box has keyboard focus, so
                // scrolling over it cannot change the type; an open drop-down still scrolls.
                if (comboBox.IsKeyboardFocusWithin && !comboBox.IsDropDownOpen)
                {
                    e.Handled = true;
                }
            }
        }

        private void InsertRecentType(Type type)
        {
            var source = ItemsSource;
            // Reuses any entry with the same Type, so repeated calls never add duplicates.
            TypeInfo selectedItem = source.FirstOrDefault(x => type.Equals(x.Type));
            if (selectedItem is null)
            {
                selectedItem = new(TypeToStringConvertor.TypeToString(type), type);
                source.Insert(ItemsSource.Count - 1, selectedItem);
                ItemsSource = source;
                _needResponse = false;
            }
            SelectedItem = selectedItem;
        }

        private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Walks up one parent per call, skips the starting element itself, and returns null at
            // the root.
            var parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null)
                return null;

            T parent = parentObject as T;
            if (parent != null)
                return parent;
            else
                return FindVisualParent<T>(parentObject);
        }

        public void OpenDropDown()
        {
            cb.IsDropDownOpen = true;
        }
    }
}

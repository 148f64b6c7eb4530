/*
 * Builds a choice list of EnumElementVM items from an enum type, a list of values or value-to-text
 * pairs, and can preselect one value. Each selection writes the raw enum value to CustomValue.
 * Preselection, also reached through SetSelectedItem, changes nothing when the value is already
 * selected or is not in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class EnumChoiceRefItemManualContentViewModel : ChoiceRefItemManualContentViewModel<EnumElementVM>
    {
        public EnumChoiceRefItemManualContentViewModel(Type enumType)
        {
            var datas = Enum.GetValues(enumType);
            var enumItems = new EnumElementVM[datas.Length];

            // Enum.GetValues returns an untyped Array, so each element is cast to Enum before it
            // is wrapped.
            for (var i = 0; i < datas.Length; i++)
                enumItems[i] = new EnumElementVM((Enum) datas.GetValue(i));

            UpdateItems(enumItems);
        }

        public EnumChoiceRefItemManualContentViewModel(Type enumType, Enum defaultSelectedItem) : this(enumType)
        {
            UpdateDefaultSelectedItem(defaultSelectedItem);
        }

        /// <summary>
        /// An IList&lt;Enum&gt; resolves to the IEnumerable&lt;Enum&gt; overload below, which wraps
        /// each value in an EnumElementVM.
        /// </summary>
        public EnumChoiceRefItemManualContentViewModel(IList<Enum> enumItems, Enum defaultSelectedItem)
        {
            UpdateItems(enumItems);
            UpdateDefaultSelectedItem(defaultSelectedItem);
        }

        public EnumChoiceRefItemManualContentViewModel(IEnumerable<KeyValuePair<Enum, string>> enumItems,
            Enum defaultSelectedItem)
        {
            UpdateItems(enumItems);
            UpdateDefaultSelectedItem(defaultSelectedItem);
        }

        public void SetSelectedItem(Enum selectedValue)
        {
            UpdateDefaultSelectedItem(selectedValue);
        }

        protected virtual void UpdateDefaultSelectedItem(Enum defaultSelectedItem)
        {
            // Equals on the boxed values needs both the enum type and the value to match; for
            // example, re-selecting the current value returns early and raises no change.
            if (Choice.SelectedItem != null && Choice.SelectedItem.Value.Equals(defaultSelectedItem))
                return;

            var selectedElement = Choice.Items
                .FirstOrDefault(x => x.Value.Equals(defaultSelectedItem));

            // A value absent from the list leaves the previous selection in place instead of
            // clearing it.
            if (selectedElement != null)
                Choice.SelectedItem = selectedElement;
        }

        public void UpdateItems(IEnumerable<Enum> enumItems)
        {
            var datas = enumItems
                .Select(x => new EnumElementVM(x))
                .ToArray();

            UpdateItems(datas);
        }

        public void UpdateItems(IEnumerable<KeyValuePair<Enum, string>> enumItems)
        {
            var datas = enumItems
                .Select(p => new EnumElementVM(p.Key, p.Value))
                .ToArray();

            UpdateItems(datas);
        }

        protected override void OnChoiceSelectedItemChanged()
        {
            base.OnChoiceSelectedItemChanged();

            // SelectedItem is null while the selection is cleared; CustomValue then keeps its value.
            if (Choice.SelectedItem != null)
                CustomValue = Choice.SelectedItem.Value;
        }
    }
}

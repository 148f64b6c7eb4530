/*
 * Refreshes a record item's atom choices each time its combo box opens: it fetches the available
 * atoms from the page view model's Atom, replaces the item's Atoms list with them and reselects
 * the atom that has the previously selected Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Record.CreateRecord;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.UserControls.Record.CreateRecord
{
    /// <summary>
    /// CreateRecordSetting.xaml 的交互逻辑
    /// </summary>
    public partial class CreateRecordSetting : UserControl
    {
        public CreateRecordSetting()
        {
            InitializeComponent();
        }

        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            var data = DataContext as AtomCreateRecordSettingPageViewModel;
            var combobox = sender as ComboBox;
            var dataConfigSelect = combobox.DataContext as RecordItemViewModel;
            // The Id is kept before Atoms is replaced, so the selection can be matched again in
            // the new list.
            var selectAtomId = dataConfigSelect.SelectedAtom?.Id;
            IList<IAtom> listAtoms = data.Atom.GetAvailableAtoms();
            dataConfigSelect.Atoms = new System.Collections.ObjectModel.ObservableCollection<IAtom>(listAtoms);
            // If no available atom has the saved Id, FirstOrDefault leaves SelectedAtom null.
            dataConfigSelect.SelectedAtom = dataConfigSelect.Atoms.FirstOrDefault(a => a.Id == selectAtomId);
        }
    }
}

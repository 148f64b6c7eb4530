/*
 * Settings page listing the variable items of an advanced write-variable atom. Items holds one row
 * view model per setting item. Rows are built from Setting.Items in the constructor and then kept
 * in step by hand. Add creates an item in the setting and appends a row. Remove asks for
 * confirmation, then removes the item from the setting, cleans its row and drops it. OnClean
 * cleans every row before the base cleanup, and the page requests a medium-large window.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using DALMELIO.Core.Enums;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Core;
    using DALMELIO.Infrastructure.MessageService;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

    public class AtomSettingWriteVariableAdvancedViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Not tied to any setting event; only OnAdd and OnRemove keep it matching Setting.Items.
        /// </summary>
        public ObservableCollection<VarItemAdvancedViewModel> Items { get; set; } = new ObservableCollection<VarItemAdvancedViewModel>();

        public ICommand AddCommand { get; set; }

        public ICommand RemoveCommand { get; set; }

        public AtomWriteVariableAdvancedSetting Setting { get; }

        public AtomSettingWriteVariableAdvancedViewModel(IAtom atom) : base(atom)
        {
            // Setting comes from the atom with an as cast, and the loop below reads it at once.
            // Each row receives the atom cast to AtomWriteVariableAdvanced.
            this.Setting = this.Atom.Setting as AtomWriteVariableAdvancedSetting;
            this.AddCommand = new Command("Add", this.OnAdd, null, null);
            this.RemoveCommand = new Command("Remove", this.OnRemove, null, null);

            foreach (var item in this.Setting.Items)
            {
                Items.Add(new VarItemAdvancedViewModel(this.Atom as DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility.AtomWriteVariableAdvanced, item));
            }
        }

        private void OnAdd(object obj)
        {
            // The setting creates and returns the new item; its row is appended at the end of
            // Items.
            var m = this.Setting.Add();
            VarItemAdvancedViewModel newItem = new VarItemAdvancedViewModel(this.Atom as DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility.AtomWriteVariableAdvanced, m);
            Items.Add(newItem);

        }

        /// <summary>
        /// Expects the command parameter to be a row view model; anything else is ignored. If the
        /// user answers anything but Yes, neither the setting nor the list changes.
        /// </summary>
        private void OnRemove(object obj)
        {
            VarItemAdvancedViewModel varItem = obj as VarItemAdvancedViewModel;
            if (varItem != null)
            {
                IMessageBoxService msgbox = ServiceManager.Instance.GetService<IMessageBoxService>();
                if (MessageBoxResultExtend.Yes == msgbox.ShowMessageBox(
                    TranslateHelper.Translate("Confirm"),
                    TranslateHelper.Translate("Atom.WriteVariableAdvanced.AreYouSureToRemoveItem?"),
                    MessageBoxButtonEnum.YesNo))
                {
                    // The item leaves the setting first, then its row is cleaned and removed.
                    this.Setting.Remove(varItem.VarItemAdvanced);

                    varItem.Clean();
                    this.Items.Remove(varItem);
                }
            }
        }

        protected override void OnClean()
        {
            // Rows are cleaned but left in Items before the base cleanup runs.
            foreach (VarItemAdvancedViewModel item in this.Items)
            {
                item.Clean();
            }
            base.OnClean();
        }

        /// <inheritdoc/>
        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.MediumLarge;
    }
}

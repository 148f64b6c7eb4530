/*
 * Backs a window that copies the current pin's parameters to other pins. It builds one selectable
 * row per edit pin whose name differs from the current pin's and exposes a SelectAll flag over
 * those rows. On Update it copies the parameters into every selected row that is not locked and
 * marks only those rows as updated.
 */
using System.Linq;
using System.Collections.Generic;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class UpdateParameterToOtherPinsWindowViewModel : ViewModel
    {
        #region Properties

        public IList<PinUpdateParameterViewModel> VMs { get; } = new List<PinUpdateParameterViewModel>();

        #endregion

        #region Contructors

        public UpdateParameterToOtherPinsWindowViewModel(PinRowCollectionViewModel pinRowCollectionVM, PinRectViewModel currentPinVM)
        {
            CurrentPinVM = currentPinVM;
            foreach (var temp in pinRowCollectionVM.EditPinVMs)
            {
                // Rows are matched by Name, so any edit pin sharing the current pin's name is left
                // out as well.
                if (temp.Name == currentPinVM.Name) { continue; }
                VMs.Add(new PinUpdateParameterViewModel(temp));
            }

            SingleSelectionCommand = new ButtonCommand("SingleSelection", OnSingleSelectionCommandExecuted);

            UpdateCommand = new ButtonCommand("Update", OnUpdateCommandExecuted);
        }

        #endregion

        #region Commands

        public ButtonCommand SingleSelectionCommand { get; }

        public ButtonCommand UpdateCommand { get; }

        #endregion

        #region Attributes

        public PinRectViewModel CurrentPinVM { get; }

        public bool SelectAll
        {
            // True only when every row is selected, and All returns true for an empty list. Locked
            // rows count here even though the setter skips them: with one locked, unselected row,
            // setting true still reads back false.
            get => VMs.All(x => x.Selected);

            set
            {
                foreach (var temp in VMs)
                {
                    if (temp.Locked) { continue; }
                    temp.Selected = value;
                }

                // Raised so the view re-reads the getter, which may differ from the value just
                // set.
                RaisePropertyChanged(nameof(SelectAll));
            }
        }

        #endregion

        #region Comands Method

        void OnSingleSelectionCommandExecuted(object obj)
        {
            // Toggling a single row can change SelectAll, so the view is told to re-read it.
            RaisePropertyChanged(nameof(SelectAll));
        }

        void OnUpdateCommandExecuted(object obj)
        {
            // Evaluated lazily in the second loop; resetting Updated does not touch Selected, so
            // the selected rows stay the same.
            var selectedVMs = VMs.Where(x => x.Selected);
            foreach (var vm in VMs)
            {
                // Clears the marks from any earlier update, so only this run's targets show as
                // updated.
                vm.Updated = false;
            }
            foreach (var temp in selectedVMs)
            {
                if (temp.Locked) { continue; }
                // Copy() is called once for each target row.
                temp.PinVM.Params = CurrentPinVM.Params.Copy();
                temp.Updated = true;
            }
        }
        #endregion

        #region OnClean

        protected override void OnClean()
        {
            base.OnClean();
            // The rows are cleared after base cleanup, and then both commands are cleaned.
            VMs.Clear();
            SingleSelectionCommand.Clean();
            UpdateCommand.Clean();
        }

        #endregion
    }

}

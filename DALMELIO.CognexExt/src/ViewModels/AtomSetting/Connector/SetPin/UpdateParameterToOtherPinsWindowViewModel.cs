/*
 * Backs a window that copies one pin's parameters to other pins. Each other pin in the row
 * collection's edit list gets a row view model with Selected and Updated flags. The Update command
 * copies the current pin's Params to every selected, unlocked pin and marks only those as updated.
 * Select-all toggles every unlocked row, and the single-selection command re-raises the select-all
 * state so it follows row clicks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin
{
    /// <summary>
    /// One row in the window, wrapping a pin with its selection and last-update result. Name and
    /// Locked are read live from the pin.
    /// </summary>
    class PinUpdateParameterViewModel : ViewModel
    {
        private bool _selected;
        private bool _updated;

        public PinUpdateParameterViewModel(PinRectViewModel pinVM)
        {
            this.PinVM = pinVM;
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                if (_selected == value) return;
                _selected = value;
                this.RaisePropertyChanged("Selected");
            }
        }

        public bool Updated
        {
            get
            {
                return _updated;
            }
            set
            {
                if (_updated == value) return;
                _updated = value;
                this.RaisePropertyChanged("Updated");
            }
        }

        public string Name
        {
            get
            {
                return PinVM.Name;
            }
        }

        public PinRectViewModel PinVM { get; }

        public bool Locked
        {
            get
            {
                return PinVM.Locked;
            }
        }
    }

    class UpdateParameterToOtherPinsWindowViewModel : ViewModel
    {
        public IList<PinUpdateParameterViewModel> VMs { get; } = new List<PinUpdateParameterViewModel>();
        public UpdateParameterToOtherPinsWindowViewModel(PinRowCollectionViewModel pinRowCollectionVM,PinRectViewModel currentPinVM)
        {
            this.CurrentPinVM = currentPinVM;
            foreach (var item in pinRowCollectionVM.EditPinVMs)
            {
                // Rows are excluded by name, so any pin sharing the current pin's name is left out
                // as well.
                if (item.Name == currentPinVM.Name) continue;
                VMs.Add(new PinUpdateParameterViewModel(item));
            }

            SingleSelectionCommand = new ButtonCommand("SingleSelection", OnSingleSelectionCommandExecuted);
            UpdateCommand = new ButtonCommand("Update", OnUpdateCommandExecuted);
        }

        public ButtonCommand SingleSelectionCommand { get; }
        public ButtonCommand UpdateCommand { get; }

        public PinRectViewModel CurrentPinVM { get; }

        public bool SelectAll
        {
            get
            {
                // Counts locked rows too. For example, with three rows of which one is locked and
                // unselected, setting SelectAll to true selects the other two and this still
                // returns false. With no rows it returns true.
                return VMs.All(x => x.Selected);
            }
            set
            {
                foreach (var item in VMs)
                {
                    // Locked rows keep their current selection.
                    if(!item.Locked)
                    {
                        item.Selected = value;
                    }
                }
                this.RaisePropertyChanged("SelectAll");
            }
        }
        private void OnSingleSelectionCommandExecuted(object obj)
        {
            this.RaisePropertyChanged("SelectAll");
        }

        private void OnUpdateCommandExecuted(object obj)
        {
            // The filter is lazy and runs in the second loop, after every Updated flag has been
            // reset. Afterwards only rows changed by this run show as updated.
            var selectedVMs = VMs.Where(x => x.Selected);
            foreach (var item in VMs)
            {
                item.Updated = false;
            }
            foreach (var item in selectedVMs)
            {
                if(!item.Locked)
                {
                    // Each target gets the result of its own Copy() call. Locked rows are skipped
                    // even if they were selected.
                    item.PinVM.Params = CurrentPinVM.Params.Copy();
                    item.Updated = true;
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Only the row list is emptied. The wrapped pin view models are not cleaned here.
            this.VMs.Clear();
            SingleSelectionCommand.Clean();
            UpdateCommand.Clean();
        }
    }
}

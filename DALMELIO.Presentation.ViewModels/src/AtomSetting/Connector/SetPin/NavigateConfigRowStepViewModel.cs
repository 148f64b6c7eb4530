/*
 * Runs the row-configuration step. It builds a PinRowCollectionViewModel over the setting's rows
 * and forwards rename, pin-count and first-pin-index edits to it, asking the user to confirm
 * before a pin-count change.
 */
using System;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class NavigateConfigRowStepViewModel : NavigateItemViewModel
    {
        private AtomDLSetPin _atom;
        private AtomDLSetPinSetting _setting;

        public NavigateConfigRowStepViewModel(AtomDLSetPin atom) : base(atom)
        {
            _atom = atom;
            // The setting must be an AtomDLSetPinSetting, or the row collection below cannot be
            // built.
            _setting = Atom.Setting as AtomDLSetPinSetting;

            Tag = NavigateStepType.ConfigRow;
            // Index 4 places this step between the fixture step (3) and the pin step (5).
            Index = 4;
            Header = Tip = Translate("Atom.DLSetPin.Navigate.ConfigRow");

            PinRowCollectionVM = new PinRowCollectionViewModel(atom, _setting.Rows);
        }

        public PinRowCollectionViewModel PinRowCollectionVM { get; set; }

        public void NotifyStatusChanged()
        {
            PinRowCollectionVM.NotifyStatusChanged();
        }

        public bool RenameRow(PinRowViewModel rowVM, string newName)
        {
            return PinRowCollectionVM.RenameRow(rowVM, newName);
        }

        /// <summary>
        /// Asks the user first. Only a Yes answer applies the new count; any other answer leaves
        /// the row unchanged, and the caller is not told either way.
        /// </summary>
        public void UpdatePinCount(PinRowViewModel rowVM, int count)
        {
            var msgSvr = DALMELIO.Core.ServiceManager.Instance.GetService<IMessageBoxService>();
            var result = msgSvr.ShowMessageBox(Translate("Confirm"),  Translate("Atom.DLSetPin.ConfigRowStep.AreYouSureToUpdatePinCount"), DALMELIO.Core.Enums.MessageBoxButtonEnum.YesNo, true);
            if ((DALMELIO.Core.Enums.MessageBoxResultExtend.Yes == result))
            {
                PinRowCollectionVM.UpdatePinCount(rowVM, count);
            }
        }

        public bool UpdateFirstPinIndex(PinRowViewModel rowVM, int index)
        {
            return PinRowCollectionVM.UpdateFirstPinIndex(rowVM, index);
        }

        /// <summary>
        /// The base runs first here and clears Atom, while the row collection is cleaned
        /// afterwards.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            PinRowCollectionVM.Clean();
            PinRowCollectionVM = null;
            _atom = null;
            _setting = null;
        }
    }
}

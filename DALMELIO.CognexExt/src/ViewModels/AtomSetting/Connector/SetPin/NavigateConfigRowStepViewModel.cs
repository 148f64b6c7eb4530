/*
 * Wizard step that configures the rows of a set-pin atom. It wraps Setting.Rows in its own
 * PinRowCollectionViewModel and forwards renaming, pin-count and first-pin-index edits to it. Only
 * the pin-count change asks the user to confirm first. OnClean cleans the base, then the
 * collection, and then releases it.
 */
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using NavigateStepType = DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin.NavigateStepType;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin
{
    /// <summary>
    /// 配置Row
    /// </summary>
    internal class NavigateConfigRowStepViewModel : NavigateItemViewModel
    {
        #region [Ctor]
        public NavigateConfigRowStepViewModel(AtomSetPin atom) : base(atom)
        {
            Tag = NavigateStepType.ConfigRow;
            // One below the ConfigPin step's index of 5.
            Index = 4;
            Header = Tip = Translate("ConfigRow");
            PinRowCollectionVM = new PinRowCollectionViewModel(Atom, Setting.Rows);
        }
        #endregion

        #region Property
        public PinRowCollectionViewModel PinRowCollectionVM
        {
            get;
            set;
        }
        #endregion

        #region Public Method
        public void NotifyStatusChanged() => PinRowCollectionVM.NotifyStatusChanged();
        public bool RenameRow(PinRowViewModel rowVM, string newName) => PinRowCollectionVM.RenameRow(rowVM, newName);
        public void UpdatePinCount(PinRowViewModel rowVM, int count)
        {
            // The collection is left untouched unless the user answers Yes; with any other answer
            // the requested count is dropped.
            IMessageBoxService messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            if (MessageBoxResultExtend.Yes == messageBoxService.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToUpdatePinCount?"), MessageBoxButtonEnum.YesNo))
            {
                PinRowCollectionVM.UpdatePinCount(rowVM, count);
            }
        }
        /// <summary>
        /// Unlike UpdatePinCount, this asks for no confirmation; the collection's bool result is
        /// returned as is.
        /// </summary>
        public bool UpdateFirstPinIndex(PinRowViewModel rowVM, int index) => PinRowCollectionVM.UpdateFirstPinIndex(rowVM, index);
        #endregion

        #region Protected Method
        protected override void OnClean()
        {
            base.OnClean();
            PinRowCollectionVM.Clean();
            PinRowCollectionVM = null;
        }
        #endregion
    }
}

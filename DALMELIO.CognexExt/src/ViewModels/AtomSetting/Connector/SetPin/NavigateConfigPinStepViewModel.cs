/*
 * Wizard step that configures the pins of a set-pin atom. The constructor tags the step as
 * ConfigPin, gives it index 5 and a translated header, and wraps Setting.Rows in a
 * PinRowCollectionViewModel. Status refreshes and cleanup are passed on to that collection.
 */
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using NavigateStepType = DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin.NavigateStepType;


namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin
{
    /// <summary>
    /// 配置Pin
    /// </summary>
    internal class NavigateConfigPinStepViewModel : NavigateItemViewModel
    {
        #region [Ctor]
        public NavigateConfigPinStepViewModel(AtomSetPin atom) : base(atom)
        {
            Tag = NavigateStepType.ConfigPin;
            Index = 5;
            Header = Tip = Translate("ConfigPin");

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
        #endregion

        #region Protected Method
        protected override void OnClean()
        {
            base.OnClean();
            PinRowCollectionVM.Clean();
            // Set to null after cleaning, so calling NotifyStatusChanged after OnClean throws a
            // NullReferenceException.
            PinRowCollectionVM = null;
        }
        #endregion
    }
}

/*
 * Base class for manual-content editors that read and write CustomValue through a target
 * RefItemControlViewModel. Setting the target runs the OnTargetRefItemControlViewModelChanged hook
 * first, then notifies both properties so bound views read CustomValue again.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public abstract class RefItemManualContentViewModelBase : ViewModel, IRefItemManualContentViewModel
    {
        public object CustomValue
        {
            get
            {
                return _refItemVm?.CustomValue ?? null;
            }
            set
            {
                // With no target the value is dropped, yet the notification still fires and the
                // getter returns null.
                if (_refItemVm != null)
                {
                    _refItemVm.CustomValue = value;
                }
                RaisePropertyChanged(nameof(CustomValue));
            }
        }




        #region Properties


        private RefItemControlViewModel _refItemVm;
        public RefItemControlViewModel TargetRefItemViewModel
        {
            get => _refItemVm;
            set
            {
                _refItemVm = value;
                OnTargetRefItemControlViewModelChanged();
                RaisePropertyChanged(nameof(TargetRefItemViewModel));
                RaisePropertyChanged(nameof(CustomValue));
            }
        }


        #endregion


        /// <summary>
        /// Empty by default; called before the property notifications, so overrides see the new
        /// target.
        /// </summary>
        protected virtual void OnTargetRefItemControlViewModelChanged()
        { }
    }
}

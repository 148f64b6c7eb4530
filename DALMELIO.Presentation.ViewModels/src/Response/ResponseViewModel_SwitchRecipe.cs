/*
 * Switch-recipe response editor built on the shared device editors, adding a flag that reads and
 * writes AutoOnOfflineStatus on the clone setting.
 */
namespace DALMELIO.Presentation.ViewModels.Response
{
    public class ResponseViewModel_SwitchRecipe : ResponseViewModel_DeviceBaseSettings
    {
        private Services.Zalnovio.Response.SwitchRecipeSetting switchRecipeSetting;

        /// <summary>
        /// Has no equality check, so every set raises a change notification.
        /// </summary>
        public bool AutoOnOfflineStatus
        {
            get => switchRecipeSetting.AutoOnOfflineStatus;
            set
            {
                switchRecipeSetting.AutoOnOfflineStatus = value;
                this.RaisePropertyChanged(nameof(AutoOnOfflineStatus));
            }
        }

        public ResponseViewModel_SwitchRecipe(
            DALMELIO.Models.Base.Specific.Response.IResponseSetting sourceSetting,
            Services.Zalnovio.Response.SwitchRecipeSetting cloneSetting)
            : base("Response.SwitchRecipe", sourceSetting, cloneSetting)
        {
            this.switchRecipeSetting = cloneSetting;
        }

        /// <summary>
        /// Both overrides only defer to the base class, so address rebuild and cleanup behave as in
        /// the device base.
        /// </summary>
        protected override void UpdatePLCAddressViewModel()
        {
            base.UpdatePLCAddressViewModel();
        }

        protected override void OnClean()
        {
            base.OnClean();
        }
    }
}

namespace DALMELIO.Infrastructure.ViewModels
{
    /// <summary>
    /// Localization 해준 문자 갱신 요청 시 
    /// </summary>
    public interface ILocalization
    {
        /// <summary>
        /// Subscribe and Unsubscribe should be paired so a view model stops getting updates.
        /// </summary>
        void RefreshLocalization();
        void SubscribeLocalization();
        void UnsubscribeLocalization();
    }
}

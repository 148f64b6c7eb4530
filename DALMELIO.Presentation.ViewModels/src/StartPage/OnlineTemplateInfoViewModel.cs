/*
 * Start-page tab for online templates; its content comes from the inherited
 * TemplateInfoViewModel.Initialize.
 */
namespace DALMELIO.Presentation.ViewModels.StartPage
{
    /// <summary>
    /// 在线模版
    /// </summary>
    public class OnlineTemplateInfoViewModel : TemplateInfoViewModel
    {
        public OnlineTemplateInfoViewModel(StartPageViewModel startPage) : base(startPage)
        {
        }
    }
}

/*
 * Start-page tab for custom templates; its content comes from the inherited
 * TemplateInfoViewModel.Initialize.
 */
namespace DALMELIO.Presentation.ViewModels.StartPage
{
    /// <summary>
    /// 自定义模版
    /// </summary>
    public class CustomTemplateInfoViewModel : TemplateInfoViewModel
    {
        public CustomTemplateInfoViewModel(StartPageViewModel startPage) : base(startPage)
        {
        }
    }
}

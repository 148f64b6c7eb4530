/*
 * Start-page tab for product templates; its content comes from the inherited
 * TemplateInfoViewModel.Initialize.
 */
namespace DALMELIO.Presentation.ViewModels.StartPage
{
    /// <summary>
    /// 产品模版
    /// </summary>
    public class ProductTemplateInfoViewModel : TemplateInfoViewModel
    {
        public ProductTemplateInfoViewModel(StartPageViewModel startPage) : base(startPage)
        {
        }
    }
}

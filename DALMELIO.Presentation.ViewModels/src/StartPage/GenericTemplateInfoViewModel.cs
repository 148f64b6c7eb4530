/*
 * Builds the fixed start-page entries for starting work: an optional glue-project entry, then a
 * blank project, then opening a project file.
 */
using DALMELIO.Core;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public class GenericTemplateInfoViewModel : TemplateInfoViewModelBase
    {
        public GenericTemplateInfoViewModel(StartPageViewModel startPage) : base(startPage)
        {
            // The glue entry is added only when the value read for FactoryDebug/GlueProjectValid
            // equals 1.
            if (ResourceManager.GetValue("FactoryDebug", "GlueProjectValid", 1) == 1)
            {
                Projects.Add(new GlueProjectInfoViewModel());
            }
            Projects.Add(new BlankProjectInfoViewModel());
            Projects.Add(new OpenProjectInfoViewModel());
        }
    }
}

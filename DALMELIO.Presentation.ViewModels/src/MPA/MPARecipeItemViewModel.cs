/*
 * Holds a template, instance and item identifier together with the image-adjustment data they
 * refer to.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.MPA;

namespace DALMELIO.Presentation.ViewModels.MPA
{
    public class MPARecipeItemViewModel : ViewModel
    {
        public string TemplateID { get; set; }
        public string InstancesID { get; set; }
        public string ItemID { get; set; }
        public MPAAdjustImageData Item { get; set; }
    }
}

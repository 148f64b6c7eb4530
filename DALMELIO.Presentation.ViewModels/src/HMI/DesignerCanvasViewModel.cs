/*
 * Gives a designer canvas access to the HMI window view model it was created with, through the
 * read-only HMIWindowVM property.
 */
namespace DALMELIO.Presentation.ViewModels.HMI
{
    public class DesignerCanvasViewModel
    {

        private HMIWindowViewModel _windowViewModel;


        public DesignerCanvasViewModel(HMIWindowViewModel windowVM)
        {
            _windowViewModel = windowVM;
        }

        public HMIWindowViewModel HMIWindowVM
        {
            get
            {
                return _windowViewModel;
            }
        }
    }
}

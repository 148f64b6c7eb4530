/*
 * Root of the start-page entry hierarchy: a ViewModel with an ImagePath whose setter stores the
 * value and raises a change notification only when it differs.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    public abstract class ProjectInfoViewModelBase : ViewModel
    {
        private string _imagePath { get; set; }
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                if (_imagePath != value)
                {
                    _imagePath = value;
                    RaisePropertyChanged(nameof(ImagePath));
                }
            }
        }
    }
}

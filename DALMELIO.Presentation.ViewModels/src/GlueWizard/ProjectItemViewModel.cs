/*
 * A bindable item with an image path, a selected flag and an editable flag; each setter raises
 * PropertyChanged only when the value actually changes. It has the same shape as
 * ProjectItemViewModelBase, minus DisplayName.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class ProjectItemViewModel:ViewModel
    {
        #region Constructors

        public ProjectItemViewModel()
        {
        }
        #endregion
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                // Setting the same path again raises no notification, so bound views are not
                // refreshed for nothing.
                if (_imagePath != value)
                {
                    _imagePath = value;
                    this.RaisePropertyChanged(nameof(ImagePath));
                }
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    this.RaisePropertyChanged(nameof(Selected));
                }
            }
        }

        public bool CanEdit
        {
            get { return _canEdit; }
            set
            {
                if (_canEdit != value)
                {
                    _canEdit = value;
                    this.RaisePropertyChanged(nameof(CanEdit));
                }
            }
        }

        #region Private Properties
        private string _imagePath;
        private bool _selected;
        /// <summary>
        /// The item is editable unless a caller turns this off.
        /// </summary>
        private bool _canEdit = true;
        #endregion
    }
}

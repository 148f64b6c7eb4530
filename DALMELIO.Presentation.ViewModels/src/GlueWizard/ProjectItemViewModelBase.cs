/*
 * Common base for the select-project entries: a display name, an icon path, a selected flag and an
 * editable flag, each raising PropertyChanged only on a real change. Subclasses set these values
 * in their constructors.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class ProjectItemViewModelBase : ViewModel
    {
        #region Constructors

        public ProjectItemViewModelBase()
        {
        }
        #endregion

        /// <summary>
        /// Subclasses put dotted keys here, such as GlueWizard.GlueGuide.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    this.RaisePropertyChanged(nameof(DisplayName));
                }
            }
        }

        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                if (_imagePath != value)
                {
                    _imagePath = value;
                    this.RaisePropertyChanged(nameof(ImagePath));
                }
            }
        }

        /// <summary>
        /// SelectProjectViewModel.Update reads this flag on the third entry to set
        /// GlueConfig.DetectionValid.
        /// </summary>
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
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        private string _displayName = string.Empty;
        private string _imagePath;
        private bool _selected;
        /// <summary>
        /// Defaults to editable; GlueGuideViewModel is the entry that sets it to false.
        /// </summary>
        private bool _canEdit = true;
        #endregion
    }
}

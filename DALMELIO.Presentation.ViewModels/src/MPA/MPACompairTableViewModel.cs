/*
 * A data holder for one row of an image comparison table. It carries a display name, the template
 * and current image data as strings, and a difference flag. Each setter raises a change
 * notification under the property's own name, and only when the new value differs from the stored
 * one.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.MPA
{
    public class MPACompairTableViewModel : ViewModel
    {

        #region 变量

        private string _displayName;
        private string _templateImageData;
        private string _currentImageData;
        private bool _diff;

        #endregion
        #region 属性

        public string DisplayName { get => _displayName; set
            {
                // String != compares contents, so assigning an equal string raises no
                // notification.
                if (value != _displayName)
                {
                    _displayName = value;
                    RaisePropertyChanged("DisplayName");
                }
            }
        }
        public string CurrentImageData
        {
            get => _currentImageData; set
            {
                if (value != _currentImageData)
                {
                    _currentImageData = value;
                    RaisePropertyChanged("CurrentImageData");
                }
            }
        }
        /// <summary>
        /// Diff takes no part in how the image strings are compared; whoever fills the row sets it.
        /// </summary>
        public bool Diff { get => _diff; set
            {
                if (value != _diff)
                {
                    _diff = value;
                    RaisePropertyChanged("Diff");
                }
            }
        }
        public string TemplateImageData
        {
            get => _templateImageData; set
            {
                if (value != _templateImageData)
                {
                    _templateImageData = value;
                    RaisePropertyChanged("TemplateImageData");
                }
            }
        }

        #endregion


    }
}

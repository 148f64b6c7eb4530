/*
 * Base view model holding a help URL that raises a change notification when a different value is
 * assigned.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class HelpTopicViewModelBase : ViewModel
    {
        private string _helpUrl;


        public HelpTopicViewModelBase()
            : base()
        {

        }

        /// <summary>
        /// Assigning the same value again raises nothing.
        /// </summary>
        public string HelpUrl
        {
            get { return _helpUrl; }
            set
            {
                if (_helpUrl != value)
                {
                    _helpUrl = value;
                    RaisePropertyChanged("HelpUrl");
                }
            }
        }
    }


}

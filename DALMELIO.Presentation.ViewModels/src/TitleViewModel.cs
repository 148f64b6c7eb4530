/*
 * Exposes a window title translated once from a resource key at construction. Later assignments to
 * Title use the given text as it is and notify only when the text changes.
 */
namespace DALMELIO.Presentation.ViewModels
{
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.ViewModels;

    public class TitleViewModel : ViewModel
    {
        public TitleViewModel(string titleKey)
        {
            this.Title = TranslateHelper.Translate(titleKey);
        }

        public string Title
        {
            get
            {
                return this._title;
            }

            set
            {
                if (this._title != value)
                {
                    this._title = value;
                    this.RaisePropertyChanged(nameof(this.Title));
                }
            }
        }

        private string _title;
    }
}

/*
 * Keeps one shared LocalizationVM, created in the static constructor with en-US as its language;
 * Initialize converts a language name to a culture and assigns that culture's XmlLanguage, which
 * raises a change notification for anything bound to it.
 */
using System.Windows;
using System.Windows.Markup;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Windows.Infrastructure.Utilities
{
    /// <summary>
    /// Singletion Instance
    /// </summary>
    public static class VPLanguage
    {
        public static LocalizationVM LocalizationVm { get; private set; }

        /// <summary>
        /// Initializes the <see cref="VPLanguage"/> class.
        /// </summary>
        static VPLanguage()
        {
            LocalizationVm = new LocalizationVM();
        }
        public static void Initialize(string languageName)
        {
            var culture = TranslateHelper.ConvertLanguageToCulture(languageName);
            LocalizationVm.XmlLanguage = XmlLanguage.GetLanguage(culture.Name);
        }
    }

    public class LocalizationVM : ViewModel
    {
        private XmlLanguage _xmlLanguage;

        public XmlLanguage XmlLanguage
        {
            get => _xmlLanguage;
            internal set
            {
                // Assigning the language that is already set raises no notification.
                if (_xmlLanguage != value)
                {
                    _xmlLanguage = value;
                    RaisePropertyChanged(() => XmlLanguage);
                }
            }
        }

        internal LocalizationVM()
        {
            _xmlLanguage = XmlLanguage.GetLanguage("en-US");
        }
    }
}

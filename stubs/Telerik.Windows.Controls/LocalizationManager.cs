// Stand-in for the Telerik UI controls for WPF: the manager that supplies the controls' UI
// strings. It holds no built-in texts of its own; a derived manager set as Manager supplies them.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    public class LocalizationManager
    {
        /// <summary>The manager the controls ask for their strings.</summary>
        public static LocalizationManager Manager { get; set; } = new LocalizationManager();

        /// <summary>The text for a key, or null where there is none.</summary>
        public virtual string GetStringOverride(string key)
        {
            return null;
        }
    }
}

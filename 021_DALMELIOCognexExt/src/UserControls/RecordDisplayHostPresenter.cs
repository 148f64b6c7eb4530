using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls
{
    /// <summary>
    /// Shows one of the screens' shared record displays (RecordDisplayHost.InstanceUsedBy…) while it
    /// is loaded and lets it go when it unloads, so the next view that shows that display can hold
    /// it: a display has one parent at a time.
    /// </summary>
    public class RecordDisplayHostPresenter : ContentControl
    {
        public RecordDisplayHostPresenter()
        {
            Loaded += (sender, e) => Content = Display;
            Unloaded += (sender, e) => Content = null;
        }

        public RecordDisplayHost Display { get; set; }
    }
}

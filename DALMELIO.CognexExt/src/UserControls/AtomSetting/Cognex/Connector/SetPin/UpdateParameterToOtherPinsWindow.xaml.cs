using System.Windows;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// Lists the other pins of the row with a check box each; Update copies the current pin's
    /// search parameters to the checked ones (UpdateParameterToOtherPinsWindowViewModel).
    /// </summary>
    public partial class UpdateParameterToOtherPinsWindow : Window
    {
        public UpdateParameterToOtherPinsWindow()
        {
            InitializeComponent();
        }
    }
}

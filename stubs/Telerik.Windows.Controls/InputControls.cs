// Stand-in for the Telerik UI controls for WPF: the input controls, each the plain WPF control of
// its kind (the runtime screens tell them apart by type).
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    public class RadButton : Button
    {
    }

    public class RadToggleButton : ToggleButton
    {
    }

    public class RadRadioButton : RadioButton
    {
    }

    public class RadComboBox : ComboBox
    {
    }

    /// <summary>A text box for a number.</summary>
    public class RadNumericUpDown : TextBox
    {
    }

    /// <summary>A text box that shows a hint while it is empty.</summary>
    public class RadWatermarkTextBox : TextBox
    {
    }
}

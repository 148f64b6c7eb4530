/*
 * Code-behind for the designer toolbox; the constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer {
    public partial class HMIToolBox : UserControl {
        public HMIToolBox() {
            this.InitializeComponent();
        }
    }
}

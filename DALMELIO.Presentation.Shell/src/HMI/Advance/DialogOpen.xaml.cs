/*
 * Code-behind for a user control that only loads its XAML layout and adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Advance
{
    /// <summary>
    /// DialogOpen.xaml 的互動邏輯
    /// </summary>
    public partial class DialogOpen : UserControl
    {
        public DialogOpen()
        {
            InitializeComponent();
        }
    }
}

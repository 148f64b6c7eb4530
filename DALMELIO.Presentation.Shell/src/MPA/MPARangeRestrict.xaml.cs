/*
 * Code-behind for a user control whose content is defined entirely in its XAML.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.MPA
{
    /// <summary>
    /// MPARangeRestrict.xaml 的互動邏輯
    /// </summary>
    public partial class MPARangeRestrict : UserControl
    {
        public MPARangeRestrict()
        {
            InitializeComponent();
        }
    }
}

/*
 * List view whose item appearance comes from its XAML; the code only loads that markup.
 */
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.MPA
{
    /// <summary>
    /// StepProgressBar.xaml 的互動邏輯
    /// </summary>
    public partial class StepProgressBar : ListView
    {
        public StepProgressBar()
        {
            InitializeComponent();
        }
    }
}

/*
 * When the result step's expander loads, counts the InfoBar controls under tipsStackPanel that are
 * Visible. The count is shown in tbCount, and the countBd border is shown only when the count is
 * above zero. Any exception during counting is swallowed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls;
using DALMELIO.Presentation.Controls.CustomControls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    /// <summary>
    /// NavigateResultStep.xaml 的交互逻辑
    /// </summary>
    public partial class NavigateResultStep : UserControl
    {
        public NavigateResultStep()
        {
            this.InitializeComponent();
        }

        private void Expander_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returns before counting if the named panel does not exist yet.
                if(tipsStackPanel is null)
                {
                    return;
                }

                this.UpdateVisibilityCount();
            }
            catch
            {

            }
        }

        private void UpdateVisibilityCount()
        {
            var infoBars = tipsStackPanel.ChildrenOfType<InfoBar>();
            // A null result from ChildrenOfType counts as 0. Example: three InfoBars with one
            // Collapsed give 2, so the badge shows "2".
            var count = infoBars?.Count(x => x.Visibility == Visibility.Visible) ?? 0;
            if (countBd != null)
            {
                countBd.Visibility = count > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
            if (tbCount != null)
            {
                tbCount.Text = count.ToString();
            }
        }
    }
}

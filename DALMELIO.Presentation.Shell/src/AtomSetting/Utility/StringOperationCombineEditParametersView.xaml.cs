/*
 * Code-behind for the combine-operation parameter editor. Its one handler selects a list entry
 * when it is pressed with the left mouse button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    /// <summary>
    /// StringOperationCombineEditParametersView.xaml 的交互逻辑
    /// </summary>
    public partial class StringOperationCombineEditParametersView : UserControl
    {
        public StringOperationCombineEditParametersView()
        {
            InitializeComponent();
        }

        private void ListBoxItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListBoxItem;
            if (item != null)
            {
                // Selection is set directly from the mouse-down event. The event is not marked
                // handled, so it keeps routing after this.
                item.IsSelected = true;
            }
        }
    }
}

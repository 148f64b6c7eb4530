namespace DALMELIO.Presentation.Shell.Common.Reference
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using DALMELIO.Presentation.ViewModels.Common.Reference;
    using DALMELIO.Models.Base.Specific.Algorithm;

    /// <summary>
    /// Interaction logic for RefInputItemControl.xaml.
    /// </summary>
    public partial class RefInputItemControl : UserControl
    {
        public RefInputItemControl()
        {
            this.InitializeComponent();
        }
      
        /// <summary>
        /// Handles the LostFocus event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
           // Losing focus commits the rename too, so Return followed by a focus change can call
           // Rename twice. The name check below turns the second call into a no-op.
           Rename(sender as TextBox);
        }

        /// <summary>
        /// Handles the KeyDown event of the TextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
              Rename(sender as TextBox);
            }
        }

       /// <summary>
       /// Rename input item
       /// </summary>
        private void Rename(TextBox textBox)
        {
           // The DataContext can be one of three view-model types. The first one that matches
           // handles the rename, and an unchanged name is skipped.
           var inputItem = DataContext as RefInputItemControlViewModel;
            if (inputItem != null)
            {
               if(inputItem.Name == textBox.Text ) return;
                inputItem.Rename(textBox.Text);
                return;
            }

            var groupOutputItem = DataContext as RefGroupOutputlItemViewModel;
            if (groupOutputItem != null)
            {
                 if(groupOutputItem.Name == textBox.Text ) return;
                 groupOutputItem.Rename(textBox.Text);
                return;
            }          

            var refAlgoCntrOutput = DataContext as IRefAlgoCntrOutputlItemViewModel;
            if (refAlgoCntrOutput != null)
            {
                if (refAlgoCntrOutput.Name == textBox.Text) return;
                refAlgoCntrOutput.Rename(textBox.Text);
            }
        }
    }
}

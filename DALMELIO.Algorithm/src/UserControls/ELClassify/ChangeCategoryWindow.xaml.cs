/*
 * Dialog for picking a category: SelectedCategory holds the choice, and the button closes the
 * window with a true dialog result so the caller can tell a confirmed pick from a dismissed
 * window.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.ELClassify;

namespace DALMELIO.Algorithm.UserControls.ELClassify
{
    /// <summary>
    /// ChangeCategoryWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ChangeCategoryWindow : Window
    {
        public ChangeCategoryWindow()
        {
            InitializeComponent();
        }

        public ModelCategoryItemViewModel SelectedCategory
        {
            get { return (ModelCategoryItemViewModel)GetValue(SelectedCategoryProperty); }
            set { SetValue(SelectedCategoryProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so the default value is null and no change callback runs.
        /// </summary>
        public static readonly DependencyProperty SelectedCategoryProperty =
            DependencyProperty.Register(nameof(SelectedCategory), typeof(ModelCategoryItemViewModel), typeof(ChangeCategoryWindow));

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult must be set before Close so that ShowDialog returns true; closing any
            // other way leaves it not true.
            this.DialogResult = true;
            this.Close();
        }
    }
}

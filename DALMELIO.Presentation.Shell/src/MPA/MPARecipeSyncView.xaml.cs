/*
 * User control with a bindable flag, IsRecipeEditable, that defaults to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.MPA
{
    /// <summary>
    /// MPARecipeSyncView.xaml 的互動邏輯
    /// </summary>
    public partial class MPARecipeSyncView : UserControl
    {
        public static readonly DependencyProperty IsRecipeEditableProperty =
            DependencyProperty.Register(
                "IsRecipeEditable",
                typeof(bool),
                typeof(UserControl),
                new PropertyMetadata(true));

        public MPARecipeSyncView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wrapper reads and writes through the dependency property so bindings and styles can
        /// set it.
        /// </summary>
        public bool IsRecipeEditable
        {
            get => (bool)GetValue(IsRecipeEditableProperty);
            set => SetValue(IsRecipeEditableProperty, value);
        }
    }
}

/*
 * A user control that shows a loading message; LoadingText is a dependency property, so XAML can
 * bind it and the shown text updates with the bound value.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvrinexDifferTool
{
    /// <summary>
    /// Loading.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Loading : UserControl
    {
        public Loading()
        {
            InitializeComponent();
        }

        public string LoadingText
        {
            get { return (string)GetValue(LoadingTextProperty); }
            set { SetValue(LoadingTextProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string, so the control shows no text until LoadingText is set or
        /// bound.
        /// </summary>
        public static readonly DependencyProperty LoadingTextProperty =
            DependencyProperty.Register("LoadingText",
                                        typeof(string),
                                        typeof(Loading),
                                        new PropertyMetadata(string.Empty));
    }
}

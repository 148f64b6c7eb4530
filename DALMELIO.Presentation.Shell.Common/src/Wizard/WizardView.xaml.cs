/*
 * Code-behind for a user control that exposes one bindable property, ItemTemplateSelector, so a
 * host can supply a DataTemplateSelector for the control's markup to bind to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DALMELIO.Presentation.Shell.Common.Wizard
{
    /// <summary>
    /// WizardView.xaml 的交互逻辑
    /// </summary>
    public partial class WizardView : UserControl
    {
        public WizardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to null, meaning no selector is supplied.
        /// </summary>
        public static readonly DependencyProperty ItemTemplateSelectorProperty = DependencyProperty.Register("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(WizardView), new FrameworkPropertyMetadata(null));

        public DataTemplateSelector ItemTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty); }
            set { SetValue(ItemTemplateSelectorProperty, value); }
        }
    }
}

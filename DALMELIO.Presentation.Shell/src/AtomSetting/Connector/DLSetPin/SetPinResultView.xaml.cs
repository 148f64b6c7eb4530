/*
 * Holds the result view's code-behind and a template selector for its pin result area. The
 * selector reads the service mode from the atom behind the item. DALMELIO mode picks the VP pin
 * result template, and any other mode picks the Cog one.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    /// <summary>
    /// SetPinResultView.xaml 的交互逻辑
    /// </summary>
    public partial class SetPinResultView : UserControl
    {
        public SetPinResultView()
        {
            InitializeComponent();
        }
    }
    internal class PinResultInteractionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EmptyTemplate { get; set; }
        /// <summary>
        /// The mode starts as DALMELIO, so items of no listed kind, or step items whose atom is not
        /// an AtomDLSetPin, get the VP template. Templates are looked up by resource key from the
        /// container. TryFindResource gives null when a key is absent, which leaves the item with
        /// no template. A container that is not a FrameworkElement gets EmptyTemplate.
        /// </summary>
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            if (container is FrameworkElement element)
            {
                DLSetPinServiceMode serviceMode = DLSetPinServiceMode.DALMELIO;
                if (item is DLSetPinNavigateManagerViewModel vm)
                {
                    serviceMode = (vm.Atom.Setting as AtomDLSetPinSetting).ServiceMode;
                }
                else if (item is NavigateConfigRowStepViewModel config && config.Atom is AtomDLSetPin atom)
                {
                    serviceMode = (atom.Setting as AtomDLSetPinSetting).ServiceMode;
                }
                else if (item is NavigateConfigPinStepViewModel pin)
                {
                    if (pin.Atom is AtomDLSetPin pinAtom)
                    {
                        serviceMode = (pinAtom.Setting as AtomDLSetPinSetting).ServiceMode;
                    }

                }

                if (serviceMode == DLSetPinServiceMode.DALMELIO)
                {
                    return element.TryFindResource("AtomDLSetPin.VPConfigPinStep.PinResult.Interaction.DataTemplate") as DataTemplate;
                }
                return element.TryFindResource("AtomDLSetPin.CogConfigPinStep.PinResult.Interaction.DataTemplate") as DataTemplate;
            }
            return EmptyTemplate;
        }
    }
}

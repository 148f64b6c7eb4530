/*
 * Code-behind for a window that loads its XAML layout and then hands itself to the popup service.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms
{
    /// <summary>
    /// AlgoAtomFindWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlgoAtomFindWindow : UiServiceAwareWindow
    {
        public AlgoAtomFindWindow()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the popup service receives a fully built window
            // registered under the atom-setting window type.
            ServiceManager.Instance.GetService<IWindowPopupService>().SetOwner(WindowType.AtomSettingWindow, this);
        }
    }

}

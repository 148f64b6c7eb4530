/*
 * Code-behind for a settings view that calls UpdateAtoms on its HMIToolBlockEditorViewModel when
 * the control loads and again each time a combo box drop-down opens, so the choices reflect the
 * current atoms; with any other DataContext nothing happens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.ViewModels.HMI;

namespace DALMELIO.CognexExt.UserControls.HMI
{
    /// <summary>
    /// HMIToolBlockSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class HMIToolBlockSettingsView : UserControl
    {
        public HMIToolBlockSettingsView()
        {
            InitializeComponent();
        }

        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            if (DataContext is HMIToolBlockEditorViewModel model)
            {
                model.UpdateAtoms();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is HMIToolBlockEditorViewModel model)
            {
                model.UpdateAtoms();
            }
        }
    }
}

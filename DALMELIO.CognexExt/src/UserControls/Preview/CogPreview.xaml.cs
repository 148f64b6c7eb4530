/*
 * Code-behind for a preview control whose constructor only loads its XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.CognexExt.UserControls.Preview
{
    public partial class CogPreview : UserControl
    {
        public CogPreview()
        { 
            InitializeComponent();
        }
    }
}

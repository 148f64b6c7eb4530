/*
 * A window with no logic beyond loading its XAML; the record cell uses it as a modal frame for a
 * display host.
 */
using System.Windows;
using System.Windows.Controls;

using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.HalconTools.UserControls.HMI.Record
{
    public partial class HalconRecordWindow : UiServiceAwareWindow
    {
        public HalconRecordWindow()
        {
            InitializeComponent();
        }
    }
}

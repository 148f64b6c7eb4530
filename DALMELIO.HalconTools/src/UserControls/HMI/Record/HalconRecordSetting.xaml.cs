/*
 * A settings user control whose code only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;


namespace DALMELIO.HalconTools.UserControls.HMI.Record
{
    public partial class HalconRecordSetting : UserControl
    {
        public HalconRecordSetting()
        {
            InitializeComponent();
        }
    }
}

/*
 * A window whose select-type control, once loaded, offers a fixed list of types in place of its
 * default items. The list holds object, int, bool, double, string, the two record model
 * interfaces, and one last entry with no type.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Presentation.Shell.Common.SelectType;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.HalconTools.UserControls
{
    public partial class HalconEngineInpusOutputsSettingWindow : UiServiceAwareWindow
    {
        public HalconEngineInpusOutputsSettingWindow()
        {
            InitializeComponent();
        }

        private void SelectTypeControl_Loaded(object sender, RoutedEventArgs e)
        {
            var selectTypeControl = sender as SelectTypeControl;
            if (selectTypeControl != null)
            {
                selectTypeControl.ItemsSource.Clear();
                // Names come from Type.Name, so the entries read Object, Int32, Boolean, Double,
                // String, then the two interface names, then "..." with a null type.
                selectTypeControl.ItemsSource = new ObservableCollection<TypeInfo>
                {
                    new TypeInfo(typeof(object).Name, typeof(object)),
                    new TypeInfo(typeof(int).Name, typeof(int)),
                    new TypeInfo(typeof(bool).Name, typeof(bool)),
                    new TypeInfo(typeof(double).Name, typeof(double)),
                    new TypeInfo(typeof(string).Name, typeof(string)),
                    new TypeInfo(typeof(IVPImage).Name, typeof(IVPImage)),
                    new TypeInfo(typeof(IVPRecord).Name, typeof(IVPRecord)),
                    new TypeInfo("...", null)
                };
            }
        }
    }
}

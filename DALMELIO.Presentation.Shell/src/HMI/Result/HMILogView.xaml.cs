using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Result
{
    public partial class HMILogView : UserControl
    {
        public HMILogView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Returns whether the layout should be vertical; true when the text size is smaller than the
    /// width chosen by which inputs are visible.
    /// </summary>
    public class LayoutConveter : IMultiValueConverter
    {
        #region IMultiValueConverter implementation
        /// <summary>
        //Quick & Dirty Hack! For a general solution (all services) use the UIElements AvailableSize,
        //but as we dont know a nice way to access the UIElement from this converter, we are using ActualWidth here. Plus a padding.
        /// </summary>
        /// <param name="values">
        //Values[0] = TextSize
        //Values[1] = Input.Visibility
        //Values[2] = LPA.Visibility
        //Values[3] = HPA.Visiblity
        //Values[4] = ConfigurationGroup.Width
        //Values[5] = ResultGroup.Width
        //Values[6] = Formula.Width
        //Values[7] = OutputGroup.Width
        /// </param>
        /// <returns>true = Vertical orientation</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Index 0 and indexes 4 to 7 must already be doubles; an unset value in those slots
            // throws an InvalidCastException.
            double textsize = (double)values[0];
            //Visibility of other elements decides layout orientation!
            bool visInput = true;
            // An unset visibility binding counts as visible, so a missing value never makes the
            // layout turn vertical.
            if (values[1] != DependencyProperty.UnsetValue)
                visInput = (bool)values[1];
            bool visLPA = true;
            if (values[2] != DependencyProperty.UnsetValue)
                visLPA = (bool)values[2];
            bool visHPA = true;
            if (values[3] != DependencyProperty.UnsetValue)
                visHPA = (bool)values[3];

            //Width of each element
            double configGroupWidth = (double)values[4];
            double resultGroupWidth = (double)values[5];
            double formulaWidth = (double)values[6];
            double outputGroupWidth = (double)values[7];

            //Input, LPA and HPA all visible
            if (visInput && visLPA && visHPA)
                return textsize < configGroupWidth;
            //Input or LPA visible together with HPA
            if ((visInput || visLPA) && visHPA)
                return textsize < resultGroupWidth;
            //Input and LPA visible but HPA not
            if (visInput && visLPA && !visHPA)
                return textsize < formulaWidth;
            //Input or LPA visible but HPA not
            if ((visInput || visLPA) && !visHPA)
                return textsize < outputGroupWidth;

            //no Input visible
            if (!visInput && !visLPA)
                return true;

            // Reached only when neither Input nor LPA is visible and HPA is visible.
            return false;
        }
        
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}

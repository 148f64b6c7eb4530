/*
 * A Freezable that holds a single untyped Value dependency property. CreateInstanceCore returns a
 * new DataGridColumnFreezable, which Freezable uses when making clones. The OnChanged and
 * OnPropertyChanged overrides only call the base class.
 */
using System.Windows;

namespace DALMELIO.Presentation.Shell.Common
{
    public class DataGridColumnFreezable : Freezable
    {
        #region Public Properties
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(object),
            typeof(DataGridColumnFreezable));
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        #endregion
        protected override void OnChanged()
        {
            base.OnChanged();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
        }
        protected override Freezable CreateInstanceCore()
        {
            return new DataGridColumnFreezable();
        }
    }
}

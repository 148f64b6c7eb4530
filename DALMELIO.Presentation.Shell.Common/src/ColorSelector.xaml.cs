/*
 * A compact color selector control that exposes corner radius, recent colors, swatches and the
 * selected color as dependency properties for its XAML. It also registers a bubbling
 * SelectedColorChanged routed event. The constructor points the bdBorderBrush element's
 * DataContext at the control itself, so bindings inside that border read these properties. When no
 * explicit Width or Height is given, it reports a fixed small size.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DALMELIO.Presentation.Shell.Common
{
    /// <summary>
    /// Interaction logic for ColorSelector.xaml
    /// </summary>
    public partial class ColorSelector : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty CornerRadiusProperty =
                 DependencyProperty.Register("CornerRadius", typeof(CornerRadius),
                     typeof(ColorSelector), new PropertyMetadata(new CornerRadius(4)));

        /// <summary>
        /// Nine preset colors form the default recents. This collection is one instance shared by
        /// all selectors that keep the default.
        /// </summary>
        public static readonly DependencyProperty RecentColorsProperty =
                DependencyProperty.Register("RecentColors", typeof(ObservableCollection<Color>),
                    typeof(ColorSelector),
                    new PropertyMetadata(new ObservableCollection<Color>()
                                            {
                                                (Color)ColorConverter.ConvertFromString("#1c1f22"),
                                                (Color)ColorConverter.ConvertFromString("#2e3436"),
                                                (Color)ColorConverter.ConvertFromString("#bdc3c7"),
                                                (Color)ColorConverter.ConvertFromString("#9b59b6"),
                                                (Color)ColorConverter.ConvertFromString("#1abc9c"),
                                                (Color)ColorConverter.ConvertFromString("#f1c40f"),
                                                (Color)ColorConverter.ConvertFromString("#3498db"),
                                                (Color)ColorConverter.ConvertFromString("#2ecc71"),
                                                (Color)ColorConverter.ConvertFromString("#e74c3c")
                                            }));

        /// <summary>
        /// No default swatches: ColorSwatches stays null until a caller sets it.
        /// </summary>
        public static readonly DependencyProperty ColorSwatchesProperty =
                DependencyProperty.Register("ColorSwatches", typeof(ObservableCollection<Color>),
                    typeof(ColorSelector), new PropertyMetadata(null));
        
        public static readonly DependencyProperty SelectedColorProperty =
                DependencyProperty.Register("SelectedColor", typeof(Color),
                    typeof(ColorSelector), new PropertyMetadata(Colors.White));

        public static readonly RoutedEvent SelectedColorChangedEvent =
                EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
                    typeof(RoutedEventHandler), typeof(ColorSelector));
        
        public ColorSelector()
        {
            InitializeComponent();

            // With the control as its DataContext, bindings inside bdBorderBrush resolve against
            // SelectedColor and the other properties here, whatever DataContext the control
            // inherits from outside.
            bdBorderBrush.DataContext = this;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // A fixed 48 by 24 desired size is returned, without measuring the content, only when
            // both Width and Height are unset. If either one is set, normal measuring applies.
            if (double.IsNaN(this.Width) && double.IsNaN(this.Height))
            {
                return new Size(48, 24);
            }

            return base.MeasureOverride(constraint);
        }

        #region properties

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public ObservableCollection<Color> RecentColors
        {
            get { return (ObservableCollection<Color>)GetValue(RecentColorsProperty); }
            set { SetValue(RecentColorsProperty, value); }
        }
        
        public ObservableCollection<Color> ColorSwatches
        {
            get { return (ObservableCollection<Color>)GetValue(ColorSwatchesProperty); }
            set { SetValue(ColorSwatchesProperty, value); }
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// Handlers are stored on the routed event, so it bubbles, and ancestors can also listen
        /// through AddHandler with SelectedColorChangedEvent.
        /// </summary>
        public event RoutedEventHandler SelectedColorChanged
        {
            add
            {
                AddHandler(SelectedColorChangedEvent, value);
            }
            remove
            {
                RemoveHandler(SelectedColorChangedEvent, value);
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

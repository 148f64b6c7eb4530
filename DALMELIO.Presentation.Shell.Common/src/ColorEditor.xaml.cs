/*
 * A color picking control built around a Telerik color editor, with a preset swatch palette, a
 * recent colors list, visibility switches and translated label texts exposed as properties for its
 * XAML. Color choices arrive from three places: a swatch click, the opacity-zero button and the
 * Telerik editor, whose change notification is re-raised as this control's bubbling
 * SelectedColorChanged event. The mIsNoColor flag links the opacity-zero button to the saturation
 * pad, so the next press on the pad makes the color opaque again. ColorRingVisibility is hidden
 * while the color dropper picks and notifies through PropertyChanged. On unload the current color
 * is moved to the end of RecentColors, capped at nine entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls.ColorEditor;

namespace DALMELIO.Presentation.Shell.Common
{
    public partial class ColorEditor : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The default collection is a single instance created at registration, so every editor
        /// that keeps the default shares it and sees colors added by the others when they unload.
        /// </summary>
        public static readonly DependencyProperty RecentColorsProperty =
                DependencyProperty.Register("RecentColors", typeof(ObservableCollection<Color>),
                    typeof(ColorEditor), new PropertyMetadata(new ObservableCollection<Color>()));

        /// <summary>
        /// Nine preset swatches; like RecentColors, this default list is one instance shared by
        /// every editor that does not set its own.
        /// </summary>
        public static readonly DependencyProperty ColorSwatchesProperty =
                DependencyProperty.Register("ColorSwatches", typeof(ObservableCollection<Color>),
                    typeof(ColorEditor),
                    new PropertyMetadata(
                        new ObservableCollection<Color>()
                            {
                                (Color)ColorConverter.ConvertFromString("#1c1f22"),
                                (Color)ColorConverter.ConvertFromString("#343434"),
                                (Color)ColorConverter.ConvertFromString("#bdc3c7"),
                                (Color)ColorConverter.ConvertFromString("#9b59b6"),
                                (Color)ColorConverter.ConvertFromString("#1abc9c"),
                                (Color)ColorConverter.ConvertFromString("#f1c40f"),
                                (Color)ColorConverter.ConvertFromString("#0070c0"),
                                (Color)ColorConverter.ConvertFromString("#2ecc71"),
                                (Color)ColorConverter.ConvertFromString("#e74c3c")
                            }));

        public static readonly DependencyProperty RecentColorsVisibilityProperty =
            DependencyProperty.Register("RecentColorsVisibility", typeof(Visibility),
                typeof(ColorEditor), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty ColorSwatchesVisibilityProperty =
            DependencyProperty.Register("ColorSwatchesVisibility", typeof(Visibility),
                typeof(ColorEditor), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty SelectedColorProperty =
             DependencyProperty.Register("SelectedColor", typeof(Color),
                typeof(ColorEditor), new PropertyMetadata(Colors.White));

        public static readonly RoutedEvent SelectedColorChangedEvent =
                EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
                    typeof(RoutedEventHandler), typeof(ColorEditor));

        /// <summary>
        /// Backs ColorRingVisibility, a plain CLR property that notifies through PropertyChanged
        /// instead of being a dependency property.
        /// </summary>
        Visibility mColorRingVisibility;
        /// <summary>
        /// Set by the opacity-zero button and cleared by the next press on the saturation pad,
        /// which restores full opacity.
        /// </summary>
        bool mIsNoColor = false;

        #region properties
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

        public Visibility RecentColorsVisibility
        {
            get { return (Visibility)GetValue(RecentColorsVisibilityProperty); }
            set { SetValue(RecentColorsVisibilityProperty, value); }
        }

        public Visibility ColorSwatchesVisibility
        {
            get { return (Visibility)GetValue(ColorSwatchesVisibilityProperty); }
            set { SetValue(ColorSwatchesVisibilityProperty, value); }
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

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

        public Visibility ColorRingVisibility
        {
            get
            {
                return mColorRingVisibility;
            }

            set
            {
                mColorRingVisibility = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ColorRingVisibility"));
                }
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Text

        /// <summary>
        /// These label texts are translated on each get and raise no change notification, so a
        /// binding reads them once.
        /// </summary>
        public string OpacityText
        {
            get
            {
                return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Opacity");
            }
        }

        public string RecommendText
        {
            get
            {
                return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Recommend");
            }
        }

        public string RecentsText
        {
            get
            {
                return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Recents");
            }
        }
        public string ColorDropperToolTip
        {
            get
            {
                return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("ColorDropperTool");
            }
        }
        public string NoColorToolTip
        {
            get
            {
                return DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("NoColor");
            }
        }
        #endregion
        public ColorEditor()
        {
            InitializeComponent();
        }

        private void Cdb_ColorPickFinished(object sender, RoutedEventArgs e)
        {
            ColorRingVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides the color ring while the dropper picks a color; Cdb_ColorPickFinished shows it
        /// again.
        /// </summary>
        private void Cdb_ColorPickBegin(object sender, RoutedEventArgs e)
        {
            ColorRingVisibility = Visibility.Collapsed;
        }

        private void BtnOpacityZero_Click(object sender, RoutedEventArgs e)
        {
            // Color is a value type, so the alpha is changed on a local copy that is then written
            // back. The RGB parts are kept, so the hue returns when the alpha is restored.
            var color = SelectedColor;
            color.A = 0;

            SelectedColor = color;
            mIsNoColor = true;
        }
        
        private void ColorSwatch_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = sender as ListViewItem;
            // The clicked item's DataContext is cast to Color and becomes SelectedColor directly.
            SelectedColor = (Color)item.DataContext;
        }

        private void radColorEditor_SelectedColorChanged(object sender, ColorChangeEventArgs e)
        {
            // The Telerik event args are passed as the routed event's Source, so handlers of
            // SelectedColorChanged find them there. The SelectedColor property has no change
            // callback and does not raise this event itself.
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(SelectedColorChangedEvent, e);
            this.RaiseEvent(routedEventArgs);
        }

        private void SaturationValuePad_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Restores alpha to 255, not to any earlier value: #800070C0 zeroed to #000070C0
            // becomes #FF0070C0 here.
            if(mIsNoColor)
            {
                var color = SelectedColor;
                color.A = 255;

                SelectedColor = color;
                mIsNoColor = false;
            }
        }

        /// <summary>
        /// Handle Unloaded Event
        /// Insert color before unload
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Any exception while updating the list is swallowed by the empty catch, so the unload
            // goes on.
            try
            {
	            Color currentColor = SelectedColor;

	            if (null != RecentColors)
	            {
	                // Remove then Add moves an existing entry to the end instead of adding a
	                // duplicate; if the color is absent, Remove does nothing and the color is
	                // simply appended.
	                RecentColors.Remove(currentColor);
	                RecentColors.Add(currentColor);
	                // Trims the oldest entries from the front to keep at most nine. For example, a
	                // new color added to a full list of nine makes ten, and index 0 is dropped.
	                while(RecentColors.Count > 9)
	                {
	                    RecentColors.RemoveAt(0);
	                }
	            }
            }
            catch { }
        }
    }
}

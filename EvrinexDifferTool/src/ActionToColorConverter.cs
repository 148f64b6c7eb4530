/*
 * Converts a ReflectionRecordDiffAction into a Brush for WPF bindings, choosing a dark or a light
 * palette on every call. The binding parameter picks the role: "Foreground" gives the text brush,
 * and any other parameter gives the background brush. In dark mode, rows with changes get a strong
 * fill with black or white text. In light mode the fill stays transparent and the text itself is
 * coloured.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using DALMELIO.CognexExt.Models.EvrinexCompare;

namespace EvrinexDifferTool
{
    // 更新差异背景色
    public class ActionToColorConverter: IValueConverter
    {
        /// <summary>
        /// Each converter instance builds its own set of brushes from these hex strings when it is
        /// created.
        /// </summary>
        public Brush Gold = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F9D056"));
        public Brush DarkGold = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CA9804"));
        public Brush Green = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1D642B"));
        public Brush Red = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#952929"));
        public Brush Gray = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#565655"));
        public Brush Brown = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#C7B67F"));
        public Brush DarkBrown= new SolidColorBrush((Color)ColorConverter.ConvertFromString("#837854"));
        public  Brush Transparent = Brushes.Transparent;
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This is read again on every conversion, so a changed setting takes effect at the
            // next rebind; only the exact string "true" selects dark mode, so "True" or any other
            // value means light mode.
            bool darkMod = App.GetOrAddSetting("DarkMode", "true") == "true";

            if (value is ReflectionRecordDiffAction)
            {
                var action = (ReflectionRecordDiffAction)value;
                var para = parameter as string;
                // The match ignores case. A null or non-string parameter yields false, so the
                // background brush is chosen.
                var foreGround = para?.Equals("Foreground", StringComparison.OrdinalIgnoreCase)?? false;
                var backGround = para?.Equals("Background", StringComparison.OrdinalIgnoreCase)?? false;

                
                // Text brush taken from the application resources, used for None text and for enum
                // values not listed below.
                Brush standBrush = (Brush)(Application.Current.Resources["TextBrush"]);

                // 黑夜模式
                if (darkMod)
                {
                    // Example: Change with parameter "Foreground" gives Black, and with
                    // "Background" gives Gold.
                    switch (action)
                    {
                        case ReflectionRecordDiffAction.None:
                            return foreGround ? standBrush : Transparent;
                        case ReflectionRecordDiffAction.Change:
                            return foreGround ? Brushes.Black : Gold;
                        case ReflectionRecordDiffAction.Remove:
                            return foreGround ? Brushes.White : Green;
                        case ReflectionRecordDiffAction.Add:
                            return foreGround ? Brushes.White : Red;
                        case ReflectionRecordDiffAction.NowHide:
                            return foreGround ? Brushes.White : Gray;
                        case ReflectionRecordDiffAction.NowShow:
                            return foreGround ? Brushes.White : Gray;
                        case ReflectionRecordDiffAction.ChildChanged:
                            return foreGround ? Brushes.Black : Brown;
                        default:
                            // An unlisted action returns the text brush whatever the parameter, so
                            // a background binding gets it too.
                            return standBrush;
                    }
                }
                // 白天模式
                else
                {
                    // Example: the same Change gives Gold text over a Transparent background here.
                    switch (action)
                    {
                        case ReflectionRecordDiffAction.None:
                            return foreGround ? standBrush : Transparent;
                        case ReflectionRecordDiffAction.Change:
                            return foreGround ? Gold : Transparent;
                        case ReflectionRecordDiffAction.Remove:
                            return foreGround ? Green : Transparent;
                        case ReflectionRecordDiffAction.Add:
                            return foreGround ? Red : Transparent;
                        case ReflectionRecordDiffAction.NowHide:
                            return foreGround ? Brushes.Gray : Transparent;
                        case ReflectionRecordDiffAction.NowShow:
                            return foreGround ? Brushes.DimGray : Transparent;
                        case ReflectionRecordDiffAction.ChildChanged:
                            return foreGround ? DarkBrown : Transparent;
                        default:
                            return standBrush;
                    }
                }
            }
            // Any value that is not a ReflectionRecordDiffAction, null included, gives a
            // transparent brush.
            return Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

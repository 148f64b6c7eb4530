/*
 * Maps a calibration score to one of four shared, frozen brushes: below 25, below 50, below 75,
 * and 75 or above. The brushes are parsed once in the static constructor and handed out through
 * the singleton Instance. ConvertBack never writes a value back.
 */
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

public class CalibResultScoreToBrushConvertor : IValueConverter
{
    public static CalibResultScoreToBrushConvertor Instance { get; }
    private static Brush LowBrush;
    private static Brush MediumBrush;
    private static Brush HighBrush;
    private static Brush PassBrush;

    /// <summary>
    /// Freezing makes each brush unmodifiable, so the same instance can be shared by every binding
    /// and used from any thread.
    /// </summary>
    static CalibResultScoreToBrushConvertor()
    {
        Instance = new CalibResultScoreToBrushConvertor();
        BrushConverter brushConverter = new BrushConverter();
        LowBrush = brushConverter.ConvertFromString("#F93D3D") as Brush;
        LowBrush.Freeze();
        MediumBrush = brushConverter.ConvertFromString("#fa7c23") as Brush;
        MediumBrush.Freeze();
        HighBrush = brushConverter.ConvertFromString("#f7c325") as Brush;
        HighBrush.Freeze();
        PassBrush = brushConverter.ConvertFromString("#0eb84a") as Brush;
        PassBrush.Freeze();
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value))
        {
            return Binding.DoNothing;
        }

        // The unboxing cast needs a boxed double: a boxed int throws InvalidCastException and null
        // throws NullReferenceException.
        double score = (double) value;
        // Each upper bound is exclusive: 24.9 gives LowBrush, 49.9 gives MediumBrush, exactly 50
        // gives HighBrush, and exactly 75 gives PassBrush.
        if (score < 25)
        {
            return LowBrush;
        }
        if (score < 50)
        {
            return MediumBrush;
        }
        if (score < 75)
        {
            return HighBrush;
        }

        return PassBrush;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Binding.DoNothing;
    }
}

// Stand-in for the Telerik UI controls for WPF: the colour editor, a templated control that holds
// the selected colour and tells when it changes. Its look comes from the template it is given.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.ColorEditor;

namespace Telerik.Windows.Controls
{
    public class RadColorEditor : Control
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color), typeof(RadColorEditor),
            new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event EventHandler<ColorChangeEventArgs> SelectedColorChanged;

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (RadColorEditor)d;
            editor.SelectedColorChanged?.Invoke(editor, new ColorChangeEventArgs());
        }
    }
}

namespace Telerik.Windows.Controls.ColorEditor
{
    /// <summary>Raised after the editor's selected colour has changed.</summary>
    public class ColorChangeEventArgs : EventArgs
    {
    }
}

namespace Telerik.Windows.Controls.ColorEditor.Pad
{
    /// <summary>A colour pad inside the editor's template: a plain control the template places.</summary>
    public class Pad : Control
    {
    }
}

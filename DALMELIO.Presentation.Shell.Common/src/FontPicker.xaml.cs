/*
 * A font picking control that exposes the chosen FontFamily as the Font dependency property,
 * defaulting to Arial. It can also stop scroll notifications from its cbFont list from bubbling
 * further when IsHandleFontScrollChanged is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DALMELIO.Presentation.Shell.Common
{
    public partial class FontPicker : UserControl
    {
        #region Property
        public static readonly DependencyProperty FontProperty =
                    DependencyProperty.Register("Font", typeof(FontFamily),
                        typeof(FontPicker), new PropertyMetadata(new FontFamily("Arial")));
        public static readonly DependencyProperty IsHandleFontScrollChangedProperty =
                    DependencyProperty.Register("IsHandleFontScrollChanged", typeof(System.Boolean),
                        typeof(FontPicker), new PropertyMetadata(false));

        public FontFamily Font
        {
            get
            {
                return (FontFamily)GetValue(FontProperty);
            }
            set
            {
                SetValue(FontProperty, value);
            }
        }

        public bool IsHandleFontScrollChanged
        {
            get
            {
                return (bool)GetValue(IsHandleFontScrollChangedProperty);
            }
            set
            {
                SetValue(IsHandleFontScrollChangedProperty, value);
            }
        }
        #endregion

        #region .ctor
        public FontPicker()
        {
            InitializeComponent();
        }
        #endregion

        #region ctrl's event
        /// <summary>
        /// ScrollChanged is a bubbling routed event. Marking it handled keeps scrolls inside cbFont
        /// from reaching ancestor handlers that do not ask for handled events.
        /// </summary>
        private void cbFont_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (IsHandleFontScrollChanged)
            {
                e.Handled = true;
            }
        }
        #endregion
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DALMELIO.Presentation.Controls
{
    /// <summary>How a zoom control sizes its content.</summary>
    public enum ZoomControlModes
    {
        /// <summary>Zoom and translation are what the user or the code set.</summary>
        Normal,
        /// <summary>The whole content is shown, centred, as large as the view allows.</summary>
        Fit,
        /// <summary>The content covers the whole view, centred.</summary>
        Fill
    }

    /// <summary>
    /// Shows its content scaled by Zoom and moved by TranslateX/TranslateY: the mouse wheel zooms
    /// about the cursor, dragging with the middle button pans (the left button is left to the
    /// content, the right one to context menus). Any zoom or pan by the user turns Mode back to
    /// Normal.
    /// </summary>
    public class ZoomControl : ContentControl
    {
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(
            nameof(Zoom), typeof(double), typeof(ZoomControl), new FrameworkPropertyMetadata(1.0, OnTransformChanged));

        public static readonly DependencyProperty TranslateXProperty = DependencyProperty.Register(
            nameof(TranslateX), typeof(double), typeof(ZoomControl), new FrameworkPropertyMetadata(0.0, OnTransformChanged));

        public static readonly DependencyProperty TranslateYProperty = DependencyProperty.Register(
            nameof(TranslateY), typeof(double), typeof(ZoomControl), new FrameworkPropertyMetadata(0.0, OnTransformChanged));

        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register(
            nameof(Mode), typeof(ZoomControlModes), typeof(ZoomControl),
            new FrameworkPropertyMetadata(ZoomControlModes.Fit, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnModeChanged));

        private readonly ScaleTransform mScale = new ScaleTransform();
        private readonly TranslateTransform mTranslate = new TranslateTransform();
        private Point? mPanStart;

        public ZoomControl()
        {
            ClipToBounds = true;
            Background = Brushes.Transparent;
            HorizontalContentAlignment = HorizontalAlignment.Left;
            VerticalContentAlignment = VerticalAlignment.Top;
            SizeChanged += (s, e) => ApplyMode();
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public double TranslateX
        {
            get { return (double)GetValue(TranslateXProperty); }
            set { SetValue(TranslateXProperty, value); }
        }

        public double TranslateY
        {
            get { return (double)GetValue(TranslateYProperty); }
            set { SetValue(TranslateYProperty, value); }
        }

        public ZoomControlModes Mode
        {
            get { return (ZoomControlModes)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>Scales the content to cover the view and centres it.</summary>
        public void ZoomToFill()
        {
            ZoomTo(Math.Max);
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (newContent is UIElement element)
            {
                var group = new TransformGroup();
                group.Children.Add(mScale);
                group.Children.Add(mTranslate);
                element.RenderTransform = group;
                element.RenderTransformOrigin = new Point(0, 0);
                if (element is FrameworkElement frameworkElement)
                {
                    frameworkElement.SizeChanged += (s, e) => ApplyMode();
                }
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            var factor = e.Delta > 0 ? 1.2 : 1 / 1.2;
            var p = e.GetPosition(this);
            // The content point under the cursor stays under it.
            Mode = ZoomControlModes.Normal;
            TranslateX = p.X - (p.X - TranslateX) * factor;
            TranslateY = p.Y - (p.Y - TranslateY) * factor;
            Zoom *= factor;
            e.Handled = true;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (e.ChangedButton == MouseButton.Middle)
            {
                mPanStart = e.GetPosition(this);
            }
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (mPanStart is Point start && e.MiddleButton == MouseButtonState.Pressed)
            {
                var p = e.GetPosition(this);
                Mode = ZoomControlModes.Normal;
                TranslateX += p.X - start.X;
                TranslateY += p.Y - start.Y;
                mPanStart = p;
            }
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            mPanStart = null;
        }

        private static void OnTransformChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ZoomControl)d;
            control.mScale.ScaleX = control.mScale.ScaleY = control.Zoom;
            control.mTranslate.X = control.TranslateX;
            control.mTranslate.Y = control.TranslateY;
        }

        private static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZoomControl)d).ApplyMode();
        }

        private void ApplyMode()
        {
            if (Mode == ZoomControlModes.Fit)
            {
                ZoomTo(Math.Min);
            }
            else if (Mode == ZoomControlModes.Fill)
            {
                ZoomTo(Math.Max);
            }
        }

        /// <summary>
        /// Picks the horizontal or vertical scale with <paramref name="pick"/> and centres the
        /// content; nothing changes while either size is unknown.
        /// </summary>
        private void ZoomTo(Func<double, double, double> pick)
        {
            if (!(Content is FrameworkElement content) || content.ActualWidth <= 0 || content.ActualHeight <= 0
                || ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }
            var zoom = pick(ActualWidth / content.ActualWidth, ActualHeight / content.ActualHeight);
            Zoom = zoom;
            TranslateX = (ActualWidth - content.ActualWidth * zoom) / 2;
            TranslateY = (ActualHeight - content.ActualHeight * zoom) / 2;
        }
    }
}

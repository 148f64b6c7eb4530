/*
 * Attached properties set on an element inside a control template pass their values on to that
 * element's TemplatedParent as Canvas.Left, Top, Right, Bottom and Panel.ZIndex. Each change
 * callback looks up the templated parent, returns without effect when there is none, and writes
 * only the property that changed. Values therefore reach the host only when they differ from the
 * previous value, starting from the NaN or int.MinValue default.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Windows.Infrastructure.Utilities
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The NaN default is Canvas' own value for no offset; since callbacks run only on change,
        /// a property never set leaves the host's Canvas position untouched.
        /// </summary>
        public static readonly DependencyProperty ParentLeftProperty = DependencyProperty.RegisterAttached(
            "ParentLeft", typeof(double), typeof(VisualTreeExtensions), new PropertyMetadata(double.NaN, OnParentPositionPropertyChanged));

        public static readonly DependencyProperty ParentTopProperty = DependencyProperty.RegisterAttached(
            "ParentTop", typeof(double), typeof(VisualTreeExtensions), new PropertyMetadata(double.NaN, OnParentPositionPropertyChanged));

        /// <summary>
        /// int.MinValue is a "not set" sentinel. The sentinel itself is never pushed to the host;
        /// returning to it clears the host's ZIndex.
        /// </summary>
        public static readonly DependencyProperty ParentZIndexProperty = DependencyProperty.RegisterAttached(
            "ParentZIndex", typeof(int), typeof(VisualTreeExtensions), new PropertyMetadata(int.MinValue, OnParentZIndexPropertyChanged));

        public static readonly DependencyProperty ParentRightProperty = DependencyProperty.RegisterAttached(
            "ParentRight", typeof(double), typeof(VisualTreeExtensions), new PropertyMetadata(double.NaN, OnParentPositionPropertyChanged));

        public static readonly DependencyProperty ParentBottomProperty = DependencyProperty.RegisterAttached(
            "ParentBottom", typeof(double), typeof(VisualTreeExtensions), new PropertyMetadata(double.NaN, OnParentPositionPropertyChanged));

        public static double GetParentBottom(DependencyObject obj)
        {
            return (double)obj.GetValue(ParentBottomProperty);
        }

        public static void SetParentBottom(DependencyObject obj, double value)
        {
            obj.SetValue(ParentBottomProperty, value);
        }
        public static double GetParentRight(DependencyObject obj)
        {
            return (double)obj.GetValue(ParentRightProperty);
        }

        public static void SetParentRight(DependencyObject obj, double value)
        {
            obj.SetValue(ParentRightProperty, value);
        }
        public static double GetParentLeft(DependencyObject obj)
        {
            return (double)obj.GetValue(ParentLeftProperty);
        }

        public static void SetParentLeft(DependencyObject obj, double value)
        {
            obj.SetValue(ParentLeftProperty, value);
        }

        public static double GetParentTop(DependencyObject obj)
        {
            return (double)obj.GetValue(ParentTopProperty);
        }

        public static void SetParentTop(DependencyObject obj, double value)
        {
            obj.SetValue(ParentTopProperty, value);
        }

        /// <summary>
        /// The accessor names omit "Parent", but they read and write ParentZIndexProperty. XAML
        /// attached syntax uses the GetParentZIndex/SetParentZIndex accessors below.
        /// </summary>
        public static int GetZIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(ParentZIndexProperty);
        }

        public static void SetZIndex(DependencyObject obj, int value)
        {
            obj.SetValue(ParentZIndexProperty, value);
        }

        public static int GetParentZIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(ParentZIndexProperty);
        }

        public static void SetParentZIndex(DependencyObject obj, int value)
        {
            obj.SetValue(ParentZIndexProperty, value);
        }

        /// <summary>
        /// Canvas offsets on the templated parent take effect only when that parent sits in a
        /// Canvas; a sender that is not a FrameworkElement, or has no templated parent, is ignored.
        /// </summary>
        private static void OnParentPositionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = ((sender as FrameworkElement)?.TemplatedParent) as UIElement;
            if (element == null)
            {
                return;
            }

            if (e.Property == ParentLeftProperty)
            {
                // NewValue is written even when it is NaN, so setting the attached value back to
                // NaN returns the host to Canvas' default placement for that side.
                Canvas.SetLeft(element, (double)e.NewValue);
            }
            else if (e.Property == ParentRightProperty)
            {
                Canvas.SetRight(element, (double)e.NewValue);
            }
            else if (e.Property == ParentTopProperty)
            {
                Canvas.SetTop(element, (double)e.NewValue);
            }
            else if (e.Property == ParentBottomProperty)
            {
                Canvas.SetBottom(element, (double)e.NewValue);
            }
        }
        /// <summary>
        /// Same host lookup as the position callback; the sentinel check below decides whether the
        /// host's ZIndex is cleared or set.
        /// </summary>
        private static void OnParentZIndexPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = ((FrameworkElement)sender).TemplatedParent as UIElement;
            if (element == null)
            {
                return;
            }
            if ((int)e.NewValue == int.MinValue)
            {
                // ClearValue removes the local value, so the host's ZIndex falls back to a style
                // value or the default 0 instead of being set to int.MinValue.
                element.ClearValue(Panel.ZIndexProperty);
                return;
            }
            // For example, setting ParentZIndex to 5 on a template part gives the host
            // Panel.ZIndex 5, which orders it among its Panel siblings.
            Panel.SetZIndex(element, (int)e.NewValue);
        }
    }
}

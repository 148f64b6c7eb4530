// Stand-in for the Telerik UI controls for WPF: the visual tree helpers that find an element's
// nearest ancestor of a type and its descendants of a type.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public static class ParentOfTypeExtensions
    {
        /// <summary>The nearest ancestor of type T in the visual (else logical) tree, or null.</summary>
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            var parent = Parent(element);
            while (parent != null && !(parent is T))
            {
                parent = Parent(parent);
            }
            return parent as T;
        }

        private static DependencyObject Parent(DependencyObject element)
        {
            if (element == null)
            {
                return null;
            }
            var parent = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(element) : null;
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }

    public static class ChildrenOfTypeExtensions
    {
        /// <summary>All descendants of type T in the visual tree, depth first.</summary>
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            int count = element is Visual ? VisualTreeHelper.GetChildrenCount(element) : 0;
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T match)
                {
                    yield return match;
                }
                foreach (var descendant in child.ChildrenOfType<T>())
                {
                    yield return descendant;
                }
            }
        }
    }
}

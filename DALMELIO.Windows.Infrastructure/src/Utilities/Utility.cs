/*
 * Static helpers for WPF UI code: they walk the visual and logical trees up to the nearest
 * ancestor that matches a type, name, interface or DataContext type, and down to collect or find
 * descendants. They also find top-level windows and open popups from the current presentation
 * sources. Upward searches loop or recurse through VisualTreeHelper or LogicalTreeHelper until
 * they hit a match or a null parent. Downward searches recurse depth-first, finishing one child's
 * subtree before the next sibling, and append to one shared list. The remaining members map
 * message box enums, read the main window size, find the container of a selector's selected item,
 * compute stretch scale factors, load frozen bitmaps and copy styles through XAML, with no state
 * kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.ViewModels;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DALMELIO.Infrastructure.Interfaces;

namespace DALMELIO.Windows.Infrastructure.Utilities
{
    public static class Utility
    {
        /// <summary>
        /// Machine epsilon for double, the gap between 1.0 and the next double; ComputeScaleFactor
        /// treats a content dimension below it as zero, so it never divides by a near-zero size.
        /// </summary>
        internal const double DBL_EPSILON = 2.220446049250313E-16;

        /// <summary>
        /// Climbs the visual tree to its topmost ancestor; returns null rather than obj when obj
        /// has no visual parent, which makes GetPopup return null for a root element.
        /// </summary>
        private static DependencyObject GetRooObject(DependencyObject obj)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            DependencyObject result = null;
            while (parent != null)
            {
                result = parent;
                parent = VisualTreeHelper.GetParent(parent);
            }
            return result;
        }
        /// <summary>
        /// Nearest visual ancestor of type T. The search starts at the parent, so obj itself is
        /// never returned even if it is a T; null comes back when the root is passed without a
        /// match.
        /// </summary>
        public static T GetParentObject<T>(DependencyObject obj) where T : FrameworkElement
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                if (parent is T)
                {
                    return (T)parent;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }
        /// <summary>
        /// Unlike the other upward searches, this starts at child itself and tests each element's
        /// DataContext, so the first element in the chain whose context is a T wins, even if that
        /// context was inherited from further up.
        /// </summary>
        public static T GetParentDataContext<T>(DependencyObject child) where T : ViewModel
        {
            var parentObject = child;
            while (parentObject != null)
            {
                if (parentObject is FrameworkElement && (parentObject as FrameworkElement).DataContext is T)
                {
                    return (parentObject as FrameworkElement).DataContext as T;
                }
                // VisualTreeHelper.GetParent throws for objects that are not Visual or Visual3D,
                // such as content elements; the error is logged and the loop ends, returning null
                // instead of propagating.
                try
                {
                    parentObject = VisualTreeHelper.GetParent(parentObject);
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("VisualTreeHelper.GetParent error:parent {0} - {1}", parentObject.GetType(), ex.Message);
                    break;
                }
            }
            return null;
        }
        /// <summary>
        /// Logical-tree counterpart of GetParentObject: starts at the logical parent and returns
        /// the nearest T, or null once the logical root is passed.
        /// </summary>
        public static T GetLogicalParentObject<T>(DependencyObject obj) where T : DependencyObject
        {
            DependencyObject parent = LogicalTreeHelper.GetParent(obj);
            while (parent != null)
            {
                if (parent is T)
                {
                    return (T)parent;
                }
                parent = LogicalTreeHelper.GetParent(parent);
            }
            return null;
        }

        /// <summary>
        /// Tests obj itself before recursing to its logical parent, so it can return obj; recursion
        /// goes one level per logical ancestor visited, and null comes back once the chain ends.
        /// </summary>
        public static DependencyObject FindLogicalParent(DependencyObject obj, Predicate<DependencyObject> predicate)
        {
            if (obj == null)
            {
                return null;
            }
            if (!predicate(obj))
            {
                return FindLogicalParent(LogicalTreeHelper.GetParent(obj), predicate);
            }
            return obj;
        }
        public static T FindLogicalParent<T>(DependencyObject obj) where T : DependencyObject
        {
            // For example, with a TextBox in a StackPanel in a Window, FindLogicalParent<Window>
            // tests the TextBox, then the StackPanel, then returns the Window.
            return FindLogicalParent(obj, (parent) => parent is T) as T;
        }
        /// <summary>
        /// T carries no constraint so it can be an interface; the match is cast to
        /// FrameworkElement, and any exception thrown during the walk is swallowed and ends in
        /// null.
        /// </summary>
        public static FrameworkElement GetParentObjectByInterface<T>(DependencyObject obj)
        {
            try
            {
                DependencyObject parent = VisualTreeHelper.GetParent(obj);
                while (parent != null)
                {
                    if (parent is T)
                    {
                        return (FrameworkElement)parent;
                    }
                    parent = VisualTreeHelper.GetParent(parent);
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Collects each visual descendant of target that is a T, with target itself excluded, in
        /// depth-first preorder.
        /// </summary>
        public static List<FrameworkElement> GetChildObjectByInterface<T>(DependencyObject target)
        {
            var objs = new List<FrameworkElement>();
            GetChildren<T>(target, objs);
            return objs;
        }
        /// <summary>
        /// A match is still searched beneath, so a T nested inside another T is added too, and each
        /// element lands in the list after its ancestors.
        /// </summary>
        private static void GetChildren<T>(DependencyObject target, List<FrameworkElement> descendants)
        {
            int count = VisualTreeHelper.GetChildrenCount(target);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(target, i);
                    if (child is T)
                    {
                        descendants.Add((FrameworkElement)child);
                    }
                    GetChildren<T>(child, descendants);
                }
            }
        }
        /// <summary>
        /// Same nearest-ancestor walk as GetParentObject, but it matches the IWindow interface
        /// instead of a FrameworkElement type.
        /// </summary>
        public static IWindow GetParentWindow(DependencyObject obj)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                if (parent is IWindow)
                {
                    return (IWindow)parent;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }
        /// <summary>
        /// Typed variant: nodes are tested with an as-cast, so non-matching nodes are skipped
        /// without throwing; target itself is never included.
        /// </summary>
        public static List<T> GetDescendants<T>(DependencyObject target) where T : DependencyObject
        {
            var objs = new List<T>();
            GetDescendants<T>(target, objs);
            return objs;
        }
        private static void GetDescendants<T>(DependencyObject target, List<T> descendants) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(target);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(target, i);
                    var descendant = child as T;
                    if (descendant != null)
                    {
                        descendants.Add(descendant);
                    }
                    GetDescendants(child, descendants);
                }
            }
        }
        /// <summary>
        /// Same traversal and result as GetChildObjectByInterface; the recursive worker below is
        /// public and appends to a list the caller supplies.
        /// </summary>
        public static List<FrameworkElement> GetDescendantContexts<T>(DependencyObject target)
        {
            var objs = new List<FrameworkElement>();
            GetDescendantsContexts<T>(target, objs);
            return objs;
        }
        public static void GetDescendantsContexts<T>(DependencyObject target, List<FrameworkElement> descendants)
        {
            int count = VisualTreeHelper.GetChildrenCount(target);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(target, i);
                    if (child is T)
                    {
                        descendants.Add((FrameworkElement)child);
                    }
                    GetDescendantsContexts<T>(child, descendants);
                }
            }
        }
        /// <summary>
        /// LogicalTreeHelper children can include plain objects such as strings; only
        /// DependencyObjects are tested and recursed into.
        /// </summary>
        public static List<T> GetLogicalDescendants<T>(DependencyObject target) where T : DependencyObject
        {
            var objs = new List<T>();
            GetLogicalDescendants(target, objs);
            return objs;
        }
        private static void GetLogicalDescendants<T>(DependencyObject target, List<T> descendants) where T : DependencyObject
        {
            foreach (var child in LogicalTreeHelper.GetChildren(target))
            {
                var dependcyObj = child as DependencyObject;
                if (dependcyObj != null)
                {
                    var descendant = dependcyObj as T;
                    if (descendant != null)
                    {
                        descendants.Add(descendant);
                    }

                    GetLogicalDescendants(dependcyObj, descendants);
                }
            }
        }
        /// <summary>
        /// Each HwndSource in PresentationSource.CurrentSources hosts a WPF root visual in its own
        /// window handle; those whose root is a T are returned in enumeration order, and other
        /// hosts, such as popup windows, are left out unless their root is a T.
        /// </summary>
        public static IEnumerable<T> GetDialogWindows<T>() where T : System.Windows.Window
        {
            List<T> windows = new List<T>();

            foreach (PresentationSource source in PresentationSource.CurrentSources)
            {
                if (source is System.Windows.Interop.HwndSource)
                {
                    if (((System.Windows.Interop.HwndSource)source).RootVisual is T)
                    {
                        windows.Add(((System.Windows.Interop.HwndSource)source).RootVisual as T);
                    }
                }
            }
            return windows;
        }
        /// <summary>
        /// Popup content forms its own visual tree, so the sender is climbed to that tree's root
        /// and the Popup is then sought among the root's logical ancestors; a sender that is not a
        /// DependencyObject, or that has no visual parent, yields null.
        /// </summary>
        public static Popup GetPopup(object sender)
        {
            var senderDependencyObject = sender as DependencyObject;
            if (senderDependencyObject == null) return null;
            var senderRoot = GetRooObject(senderDependencyObject);
            if (senderRoot != null)
            {
                var popup = GetLogicalParentObject<Popup>(senderRoot);
                return popup;
            }
            return null;
        }
        /// <summary>
        /// A source counts as a popup host when its root visual's logical Parent is a Popup, and
        /// only popups with IsOpen true are kept.
        /// </summary>
        public static IEnumerable<Popup> GetOpenPopups()
        {
            List<Popup> openPopups = new List<Popup>();
            foreach (PresentationSource source in PresentationSource.CurrentSources)
            {
                if (source is System.Windows.Interop.HwndSource)
                {
                    if (((System.Windows.Interop.HwndSource)source).RootVisual is FrameworkElement)
                    {
                        if (((System.Windows.Interop.HwndSource)source).RootVisual is FrameworkElement rootVisual)
                        {
                            if (rootVisual.Parent is Popup popup && popup.IsOpen)
                            {
                                openPopups.Add(popup);
                            }
                        }
                    }
                }
            }
            return openPopups;
        }
        /// <summary>
        /// The popup's logical children themselves are not added, only their visual descendants,
        /// because GetDescendants starts below its target.
        /// </summary>
        public static List<T> GetDescendantsInPopup<T>(Popup target) where T : DependencyObject
        {
            var objs = new List<T>();
            foreach (var child in LogicalTreeHelper.GetChildren(target))
            {
                var dependcyObj = child as DependencyObject;
                if (dependcyObj != null)
                {
                    GetDescendants<T>(dependcyObj, objs);
                }
            }
            return objs;
        }

        /// <summary>
        /// Same idea through Popup.Child: the child itself is excluded, and a popup without a child
        /// gives an empty list.
        /// </summary>
        public static List<T> GetDescendantsInPopupEx<T>(Popup target) where T : DependencyObject
        {
            var objs = new List<T>();
            if (target.Child != null)
            {
                GetDescendants<T>(target.Child, objs);
            }
            return objs;
        }

        /// <summary>
        /// Any value not matched by a case keeps the initial None.
        /// </summary>
        public static MessageBoxResultExtend ConvertToMessageBoxResult(MessageBoxResult msgResult)
        {
            var result = MessageBoxResultExtend.None;
            switch (msgResult)
            {
                case MessageBoxResult.None:
                    result = MessageBoxResultExtend.None;
                    break;
                case MessageBoxResult.OK:
                    result = MessageBoxResultExtend.OK;
                    break;
                case MessageBoxResult.Cancel:
                    result = MessageBoxResultExtend.Cancel;
                    break;
                case MessageBoxResult.Yes:
                    result = MessageBoxResultExtend.Yes;
                    break;
                case MessageBoxResult.No:
                    result = MessageBoxResultExtend.No;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Several enum values share one WPF button set; any value not listed throws
        /// ArgumentOutOfRangeException instead of defaulting to OK.
        /// </summary>
        public static MessageBoxButton ConvertToMessageBoxButton(MessageBoxButtonEnum buttonType)
        {
            var result = MessageBoxButton.OK;
            switch (buttonType)
            {
                case MessageBoxButtonEnum.OK:
                    result = MessageBoxButton.OK;
                    break;
                case MessageBoxButtonEnum.YesNo:
                    result = MessageBoxButton.YesNo;
                    break;
                case MessageBoxButtonEnum.OKCancel:
                    result = MessageBoxButton.OKCancel;
                    break;
                case MessageBoxButtonEnum.YesNoCancel:
                    result = MessageBoxButton.YesNoCancel;
                    break;
                case MessageBoxButtonEnum.Number0:
                    result = MessageBoxButton.OKCancel;
                    break;
                case MessageBoxButtonEnum.Setting:
                case MessageBoxButtonEnum.TakeImage:
                    result = MessageBoxButton.OK;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(buttonType), buttonType, null);
            }
            return result;
        }

        /// <summary>
        /// Recursive nearest-ancestor search that needs both type T and the given Name; an ancestor
        /// of type T with a different name is passed over and the search goes on above it. obj
        /// itself is not tested.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject obj, string name) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            if (parent != null)
            {
                if (parent is T && (parent as FrameworkElement).Name == name)
                {
                    return (T)parent;
                }
                var result = FindVisualParent<T>(parent, name);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }


        /// <summary>
        /// Recursive form of GetParentObject without the FrameworkElement constraint: it returns
        /// the nearest visual ancestor of type T, or null.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            if (parent != null)
            {
                if (parent is T)
                {
                    return (T)parent;
                }
                var result = FindVisualParent<T>(parent);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first preorder: a child's whole subtree is searched before the next sibling, so a
        /// match deep under child 0 is returned ahead of a direct match at child 1; a null obj
        /// returns null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            if (obj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    var child = VisualTreeHelper.GetChild(obj, i);
                    if (child is T && (child as FrameworkElement).Name == name)
                    {
                        return child as T;
                    }

                    var childResult = FindVisualChild<T>(child, name);
                    if (childResult != null)
                    {
                        return childResult;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Same search order as the named overload, returning the first T found.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : FrameworkElement
        {
            if (obj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    var child = VisualTreeHelper.GetChild(obj, i);

                    if (child is T)
                    {
                        return child as T;
                    }

                    var childResult = FindVisualChild<T>(child);
                    if (childResult != null)
                    {
                        return childResult;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the configured layout size, then replaces it with the main window's rendered size
        /// once both actual dimensions are positive; the cast truncates, so 1919.6 becomes 1919.
        /// </summary>
        public static IntSize GetMainWindowSize()
        {
            var height = ResourceManager.GetValue<int>("MainWindowLayout", "Height", 1080);
            var width = ResourceManager.GetValue<int>("MainWindowLayout", "Width", 1920);

            var mainwindow = System.Windows.Application.Current.MainWindow;
            // Before layout, ActualWidth and ActualHeight are 0, not NaN, so an unshown window
            // keeps the configured size here.
            if (mainwindow != null && mainwindow.ActualHeight > 0 && mainwindow.ActualWidth > 0)
            {
                height = (int)mainwindow.ActualHeight;
                width = (int)mainwindow.ActualWidth;
            }
            return new IntSize(width, height);
        }

        /// <summary>
        /// Returns the container of the selected item: the item itself when it is already a
        /// ContentControl, such as a ListBoxItem added directly, otherwise the generated container.
        /// </summary>
        public static ContentControl GetSelectedItem(Selector selector)
        {
            var item = selector?.SelectedItem;

            if (item == null) return null;

            ContentControl result = item as ContentControl;

            if (result == null)
            {
                try
                {
                    // The index lookup is tried first; ContainerFromIndex returns null for a
                    // container not yet generated, as with virtualized items.
                    result = selector.ItemContainerGenerator.ContainerFromIndex(selector.SelectedIndex) as ContentControl;

                    // If the container at SelectedIndex holds a different item, the lookup is
                    // repeated by item; an exception leaves result as it stood, possibly null.
                    if (result != null && !Equals(item, selector.ItemContainerGenerator.ItemFromContainer(result)))
                    {
                        result = selector.ItemContainerGenerator.ContainerFromItem(item) as ContentControl;
                    }
                }
                catch (Exception)
                {

                }
            }
            return result;

        }

        /// <summary>
        /// Returns per-axis scale factors that fit content into availableSize, with an infinite
        /// dimension counted as unconstrained; with Stretch.None, or with both axes unconstrained,
        /// the result stays (1, 1).
        /// </summary>
        public static Size ComputeScaleFactor(Size availableSize, Size contentSize, Stretch stretch, StretchDirection stretchDirection)
        {
            double scaleX = 1.0;
            double scaleY = 1.0;

            bool isConstrainedWidth = !double.IsPositiveInfinity(availableSize.Width);
            bool isConstrainedHeight = !double.IsPositiveInfinity(availableSize.Height);

            if ((stretch == Stretch.Uniform || stretch == Stretch.UniformToFill || stretch == Stretch.Fill) && (isConstrainedWidth || isConstrainedHeight))
            {
                //  这里isConstrainedWidth和isConstrainedHeight是一定要限制一个度两个维度的
                scaleX = (contentSize.Width < DBL_EPSILON) ? 0.0 : availableSize.Width / contentSize.Width;
                scaleY = (contentSize.Height < DBL_EPSILON) ? 0.0 : availableSize.Height / contentSize.Height;

                // With one axis unconstrained, both axes take the constrained axis's scale, which
                // keeps the aspect ratio whatever the stretch mode.
                if (!isConstrainedWidth)
                    scaleX = scaleY;
                else if (!isConstrainedHeight)
                    scaleY = scaleX;
                else
                {
                    // Example with available 200x100 and content 100x100: scaleX is 2 and scaleY
                    // is 1, so Uniform gives (1, 1), UniformToFill gives (2, 2) and Fill keeps (2,
                    // 1).
                    switch (stretch)
                    {
                        case Stretch.Uniform:

                            double minscale = scaleX < scaleY ? scaleX : scaleY;
                            scaleX = scaleY = minscale;
                            break;

                        case Stretch.UniformToFill:

                            double maxscale = scaleX > scaleY ? scaleX : scaleY;
                            scaleX = scaleY = maxscale;
                            break;
                    }
                }

                // The direction then clamps each factor: UpOnly raises any factor below 1 to 1 and
                // DownOnly lowers any factor above 1 to 1, so DownOnly turns (2, 2) into (1, 1).
                switch (stretchDirection)
                {
                    case StretchDirection.UpOnly:
                        if (scaleX < 1.0)
                            scaleX = 1.0;

                        if (scaleY < 1.0)
                            scaleY = 1.0;

                        break;

                    case StretchDirection.DownOnly:
                        if (scaleX > 1.0)
                            scaleX = 1.0;

                        if (scaleY > 1.0)
                            scaleY = 1.0;

                        break;
                }
            }
            return new Size(scaleX, scaleY);
        }

        /// <summary>
        /// Returns null for a null or empty path, or one that VPFile.Exists rejects; the image is
        /// frozen before it is returned, so it cannot be modified and can be read from any thread.
        /// </summary>
        public static BitmapImage NewBitmapImage(string path, BitmapCacheOption cacheOption = BitmapCacheOption.Default, BitmapCreateOptions createOptions = BitmapCreateOptions.None, bool forceSetStreamSource = false)
        {
            if (string.IsNullOrEmpty(path) || !VPFile.Exists(path))
            {
                return null;
            }
            var bitmapImage = new BitmapImage();

            // When forced, or when the path is not a plain file on disk, the bytes are read
            // through VPFile into memory and decoded from that stream; createOptions is applied
            // only in the URI branch below.
            if (forceSetStreamSource || !File.Exists(path))
            {
                var sourceStream = new MemoryStream();
                try
                {
                    using (var stream = VPFile.OpenRead(path))
                    {
                        stream.CopyTo(sourceStream);
                    }
                    // Rewinds the copy so decoding starts at the first byte; on a read failure the
                    // buffer is disposed, the error logged and null returned.
                    sourceStream.Seek(0, SeekOrigin.Begin);
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("CopyToMemoryStream error: {0}.", ex);
                    sourceStream.Dispose();
                    return null;
                }

                bitmapImage.BeginInit();
                bitmapImage.CacheOption = cacheOption;
                bitmapImage.StreamSource = sourceStream;
                bitmapImage.EndInit();
            }
            else
            {
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = cacheOption;
                bitmapImage.CreateOptions = createOptions;
                // RelativeOrAbsolute accepts a relative path as well as a full file path.
                bitmapImage.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                bitmapImage.EndInit();
            }

            bitmapImage.Freeze();
            return bitmapImage;
        }

        /// <summary>
        /// Copies a Style by writing it to XAML text and parsing that text into a new object.
        /// Expression mode writes bindings and other expressions as markup, not their current
        /// values, and Fragment conformance lets the writer emit the bare element.
        /// </summary>
        public static Style Clone(this Style style)
        {
            var sb = new System.Text.StringBuilder();
            var settings = new System.Xml.XmlWriterSettings() { Indent = true, ConformanceLevel = System.Xml.ConformanceLevel.Fragment, OmitXmlDeclaration = true ,NamespaceHandling = System.Xml.NamespaceHandling.OmitDuplicates};
            var xw = System.Xml.XmlWriter.Create(sb, settings);
            var xmlWriter = new System.Windows.Markup.XamlDesignerSerializationManager(xw) { XamlWriterMode = System.Windows.Markup.XamlWriterMode.Expression };
            System.Windows.Markup.XamlWriter.Save(style, xmlWriter);
            var result = System.Windows.Markup.XamlReader.Parse(sb.ToString());
            return (Style)result;
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Input;
using DALMELIO.Models.Base;
using DALMELIO.Windows.Infrastructure.Utilities;
using DALMELIO.Windows.Infrastructure.WPFContainers;

namespace DALMELIO.Windows.Infrastructure.Services
{
    /// <summary>
    /// Hands the view models WPF's collection views, elements and event arguments in the
    /// containers of this assembly.
    /// </summary>
    public class DisplayManager : IDisplayManager
    {
        public ICollectionViewContainer CreateCollectionView(object source)
        {
            return new CollectionViewContainer(source);
        }

        public IFrameworkElement GetFrameworkElementContainer(object obj)
        {
            return obj is FrameworkElement element ? new FrameworkElementContainer(element) : null;
        }

        public IFrameworkElement GetParentObjectByInterface<T>(object obj)
        {
            return GetFrameworkElementContainer(Utility.GetParentObjectByInterface<T>(obj as DependencyObject));
        }

        public IList<IFrameworkElement> GetDescendantContexts<T>(object target)
        {
            return Utility.GetDescendantContexts<T>(target as DependencyObject).Select(GetFrameworkElementContainer).ToList();
        }

        /// <summary>
        /// Writes the image as PNG, or as JPEG or BMP when the format names them.
        /// </summary>
        public void Save(IImageSource source, string fileName, string format = "png")
        {
            BitmapEncoder encoder;
            switch (format?.ToLowerInvariant())
            {
                case "jpg":
                case "jpeg":
                    encoder = new JpegBitmapEncoder();
                    break;
                case "bmp":
                    encoder = new BmpBitmapEncoder();
                    break;
                default:
                    encoder = new PngBitmapEncoder();
                    break;
            }
            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)source.Control));
            using (var stream = File.Create(fileName))
            {
                encoder.Save(stream);
            }
        }

        public IInputEventArgsContainer CreateInputEventArgsContainer(object eventArgs)
        {
            return eventArgs is RoutedEventArgs routedEventArgs ? new InputEventArgsContainer(routedEventArgs) : null;
        }

        public IRoutedEventArgs CreateIRoutedEventArgsContainer(object eventArgs)
        {
            switch (eventArgs)
            {
                case DragStartedEventArgs dragStarted:
                    return new DragStartedEventArgsContainer(dragStarted);
                case DragDeltaEventArgs dragDelta:
                    return new DragDeltaEventArgsContainer(dragDelta);
                case DragCompletedEventArgs dragCompleted:
                    return new DragCompletedEventArgsContainer(dragCompleted);
                default:
                    return CreateInputEventArgsContainer(eventArgs);
            }
        }
    }
}

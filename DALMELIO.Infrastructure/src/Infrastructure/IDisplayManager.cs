/*
 * Interface for UI helpers: creating collection views, finding container, parent and descendant
 * framework elements by type parameter, saving an image source to a file in PNG by default, and
 * wrapping raw event arguments.
 */
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base;
using DALMELIO.Infrastructure.Input;
using System.Collections.Generic;

namespace DALMELIO.Infrastructure
{
    public interface IDisplayManager
    {
        ICollectionViewContainer CreateCollectionView(object source);
        IFrameworkElement GetFrameworkElementContainer(object obj);
        IFrameworkElement GetParentObjectByInterface<T>(object obj);
        IList<IFrameworkElement> GetDescendantContexts<T>(object target);

        void Save(IImageSource source, string fileName, string format = "png");

        IInputEventArgsContainer CreateInputEventArgsContainer(object eventArgs);
        IRoutedEventArgs CreateIRoutedEventArgsContainer(object eventArgs);
    }
}

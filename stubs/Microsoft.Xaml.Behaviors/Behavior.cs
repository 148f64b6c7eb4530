// Stand-in for the XAML behaviors library (Microsoft.Xaml.Behaviors): a behavior attaches to one
// object at a time and is told when it is attached and detached.
using System;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : Freezable
    {
        private readonly Type mAssociatedType;

        protected Behavior(Type associatedType)
        {
            mAssociatedType = associatedType;
        }

        /// <summary>The object this behavior is attached to, or null while detached.</summary>
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject)
            {
                return;
            }
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("A behavior can be attached to only one object at a time.");
            }
            if (dependencyObject != null && !mAssociatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"This behavior attaches only to {mAssociatedType.Name}.");
            }
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
            {
                return;
            }
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        public new T AssociatedObject => (T)base.AssociatedObject;
    }
}

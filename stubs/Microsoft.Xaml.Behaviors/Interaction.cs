// Stand-in for the XAML behaviors library (Microsoft.Xaml.Behaviors): the attached collection of
// behaviors of an object, which attaches what is added to it and detaches what leaves it.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly DependencyObject mOwner;
        private readonly List<Behavior> mAttached = new List<Behavior>();

        internal BehaviorCollection(DependencyObject owner)
        {
            mOwner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject => mOwner;

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Clear reports no old items, so whatever was attached and is no longer held is
            // detached here.
            foreach (var behavior in mAttached.Where(b => !Contains(b)).ToList())
            {
                behavior.Detach();
                mAttached.Remove(behavior);
            }
            foreach (var behavior in this.Where(b => !mAttached.Contains(b)).ToList())
            {
                behavior.Attach(mOwner);
                mAttached.Add(behavior);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection(null);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        /// <summary>The behaviors of an object, created empty the first time it is asked for.</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}

/*
 * Holds two Microsoft.Xaml.Behaviors helpers. BehaviorInStyleAttacher adds an attached Behaviors
 * property that a Style setter can set; each element receiving it gets its own clones of the
 * listed behaviors. DataGridScrollToSelectedItemBehavior subscribes to its DataGrid's
 * SelectionChanged on attach and unsubscribes on detach, and in between scrolls each new selection
 * into view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;

namespace DALMELIO.Presentation.Shell.Common
{
    /// <summary>
    /// 解决Style不能绑定附加属性中InteractionTrigger的问题
    /// </summary>
    public static class BehaviorInStyleAttacher
    {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached(
            "Behaviors", typeof(IEnumerable),
            typeof(BehaviorInStyleAttacher), new UIPropertyMetadata(null, OnBehaviorsChanged));

        public static IEnumerable GetBehaviors(DependencyObject dependencyObject)
        {
            return (IEnumerable)dependencyObject.GetValue(BehaviorsProperty);
        }

        public static void SetBehaviors(DependencyObject dependencyObject, IEnumerable value)
        {
            dependencyObject.SetValue(BehaviorsProperty, value);
        }

        private static void OnBehaviorsChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // A null or non-enumerable new value returns early, leaving the element's current
            // behaviors untouched.
            if (e.NewValue is IEnumerable == false) return;
            var behaviorCollection = e.NewValue as IEnumerable;

            var behaviors = Interaction.GetBehaviors(depObj);
            // Clearing first replaces the element's behaviors instead of adding to them each time
            // the value changes.
            behaviors.Clear();
            // Every item must be a Behavior; the foreach cast throws for any other item.
            foreach (Behavior behavior in behaviorCollection)
            {
                // Each element gets its own clone because a behavior instance can be attached to
                // only one object, while a style's collection is shared by every element that uses
                // it.
                Behavior newBehavior = behavior.Clone() as Behavior;
                behaviors.Add(newBehavior);
            }
        }
    }
}

namespace DALMELIO.Presentation.Shell.Common
{
    /// <summary>
    /// 使DataGrid中当前选中项一直可见
    /// </summary>
    public class DataGridScrollToSelectedItemBehavior : Behavior<DataGrid>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DataGridScrollToSelectedItemBehavior()
        {
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        private DataGrid DataGrid => AssociatedObject;

        /// <summary>
        /// 绑定监听
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            DataGrid.SelectionChanged += DataGrid_SelectionChanged;
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection makes SelectedItem null, and that case does not scroll.
            if (DataGrid.SelectedItem != null)
            {
                DataGrid.ScrollIntoView(DataGrid.SelectedItem);
            }
        }

        /// <summary>
        /// 解除绑定监听
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            // AssociatedObject is still set during OnDetaching, so the handler added in OnAttached
            // can be removed here.
            DataGrid.SelectionChanged -= DataGrid_SelectionChanged;
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Core.Helpers
{
    /// <summary>
    /// Picks the template of an enum value by resource key: the discrete one (every value shown at
    /// once) for an enum of few values, the continuous one (a drop-down list) for the others.
    /// </summary>
    public class EnumDiscreteOrContinuousTemplateSelector : DataTemplateSelector
    {
        /// <summary>Enums with at most this many values are shown discretely.</summary>
        public const int MaxDiscreteCount = 4;

        /// <summary>Resource key of the template for an enum of few values.</summary>
        public string Discrete { get; set; }

        /// <summary>Resource key of the template for an enum of many values.</summary>
        public string Continuous { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            string key = IsDiscrete(item) ? Discrete : Continuous;
            return key == null ? null : (container as FrameworkElement)?.TryFindResource(key) as DataTemplate;
        }

        public static bool IsDiscrete(object item)
        {
            return item is Enum && Enum.GetNames(item.GetType()).Length <= MaxDiscreteCount;
        }
    }
}

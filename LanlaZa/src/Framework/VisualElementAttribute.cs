using System;

namespace LanlaZa.Framework
{
    /// <summary>
    /// Marks a property to be drawn as a visual element of the given VisualType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class VisualElementAttribute : Attribute
    {
        /// <summary>
        /// type should specified only when the property is primary data member
        /// valid type is Int, Bool, Double, String, Enum, File
        /// </summary>
        public VisualType Type { get; set; }

        public bool IsCollection { get; set; }

    }
}

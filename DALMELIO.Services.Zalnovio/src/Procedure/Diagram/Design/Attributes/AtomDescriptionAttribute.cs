using System;

namespace DALMELIO.Services.Zalnovio.Procedure.Diagram.Design.Attributes
{
    /// <summary>
    /// Icon and description key of a step type, read from its class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AtomDescriptionAttribute : Attribute
    {
        public AtomDescriptionAttribute(AtomIconType iconType, string descriptionKey)
        {
            IconType = iconType;
            DescriptionKey = descriptionKey;
        }

        public AtomIconType IconType { get; }

        public string DescriptionKey { get; }
    }

    public enum AtomIconType
    {
        DefaultCustomIconConstant,
        DefaultCustomIconCase,
    }
}

using System;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// Tells how a property of an atom's setting is treated when the setting's properties are
    /// listed; IgnoreProperty leaves it out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class AtomRespotyAttribute : Attribute
    {
        public bool IgnoreProperty { get; set; }
    }
}

using System;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Marks an atom whose settings can be edited from an operator window.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class EditByHMIAttribute : Attribute
    {
    }
}

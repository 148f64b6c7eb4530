using System;

namespace DALMELIO.Models.Base.Common.Attributes
{
    /// <summary>
    /// Marks a path setting of an atom whose text may hold environment variables.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class EnvironmentVariableSupportAttribute : Attribute
    {
    }
}

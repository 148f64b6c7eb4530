using System;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Marks a SystemAuthorities member that only the administrator role is given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class OnlyAdminAuthorityAttribute : Attribute
    {
    }
}

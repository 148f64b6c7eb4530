using System;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Reads the attributes of the SystemAuthorities members.
    /// </summary>
    public static class AuthorityAttributeHelper
    {
        /// <summary>
        /// True when the authority of that name is marked OnlyAdminAuthority; false for an
        /// unknown name.
        /// </summary>
        public static bool IsOnlyAdminAuthority(string authority)
        {
            var field = typeof(SystemAuthorities).GetField(authority ?? string.Empty);
            return field != null && Attribute.IsDefined(field, typeof(OnlyAdminAuthorityAttribute));
        }
    }
}

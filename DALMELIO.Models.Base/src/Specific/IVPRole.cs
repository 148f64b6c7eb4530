/*
 * Declares a role with an id, name, level, flags and an authorities list that InitRoleAuthorities
 * fills from a string; GetUpdateRoleQuery builds the role's update query.
 */
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific
{
    public interface IVPRole
    {
        int ID { get; set; }

        string Name { get; set; }

        string Description { get; set; }

        bool Enabled { get; set; }

        bool Forbidden { get; set; }

        int Level { get; set; }

        IList<SystemAuthorities> RoleAuthorities { get; }

        void InitRoleAuthorities(string authorities);

        string GetUpdateRoleQuery();
    }
}

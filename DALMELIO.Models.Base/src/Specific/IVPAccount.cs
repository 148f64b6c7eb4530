/*
 * Declares an account record with identity, role, password, an external-id switch, enable and
 * forbid flags and creator data. It builds its own update, insert and delete query strings, and
 * the insert query takes the creator id.
 */
using System;

namespace DALMELIO.Models.Base.Specific
{
    public interface IVPAccount
    {
        string ID { get; set; }

        string Name { get; set; }

        IVPRole AccountRole { get; set; }

        string Description { get; set; }

        string Password { get; set; }

        string ExternalID { get; set; }

        bool UseExternalID { get; set; }

        bool Enabled { get; set; }

        bool Forbidden { get; set; }

        DateTime CreateTime { get; set; }

        string CreatorID { get; set; }

        string GetUpdateAccountQuery();

        string GetInsertAccountQuery(string CreatorID);

        string GetDeleteAccountQuery();
    }
}

/*
 * Produces IDs from new GUIDs, written as 32 hex digits without hyphens.
 */
namespace DALMELIO.Core
{
    using System;

    public class DefaultUniqueIDService : IUniqueIDService
    {
        public string GetUniqueID()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}

using System.Xml.Linq;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Models.Base.Specific.MPA
{
    /// <summary>
    /// Holds the MPA groups of the solution and saves them beside it.
    /// </summary>
    public interface IMPAService : IResetService
    {
        IMPASetting<IMPADataGroup> Setting { get; }

        /// <summary>
        /// The current data of the item in the group; null when either is unknown.
        /// </summary>
        IMPAAdjustImageData GetMPAData(string groupName, string itemName);

        void Load(string folder, XElement ele);

        XElement Save(string folder);
    }
}

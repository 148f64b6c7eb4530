using System.Linq;

namespace DALMELIO.Models.Base.Specific.MPA
{
    /// <summary>
    /// Looks MPA data up by the item name alone, the way the acquisition atoms name their preset.
    /// </summary>
    public static class MPAServiceExtensions
    {
        /// <summary>
        /// The current data of the first item of that name, groups and items taken in order; null
        /// when no item has the name.
        /// </summary>
        public static IMPAAdjustImageData GetMPAData(this IMPAService service, string itemName)
        {
            return service.Setting.DataTemplates
                .SelectMany(g => g.Setting.DataTemplates)
                .FirstOrDefault(d => d.DisplayName == itemName)?.CurrentData;
        }
    }
}

/*
 * Extends IOInfo with a direction flag, and a subclass adds the group index used for whole-group
 * reads.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.LeadShine.IOCard
{
    class LeadShineIOIOInfo: IOInfo
    {
        // true:output false:input
        public bool IsOutput { get; set; }
    }
    class LeadShineIOGroupIOInfo : LeadShineIOIOInfo
    {
        /// <summary>
        /// Group k covers flat bits k * 32 up to k * 32 + 31 in the scanner.
        /// </summary>
        public int GroupIndex = 0;
    }
}

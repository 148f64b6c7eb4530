/*
 * Extends IOInfo with an output flag; the group variant also records a group index.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.SybeLor.IOCard
{
    class SybeLorIOInfo : IOInfo
    {
        public bool IsOutput { get; set; }
    }

    class SybeLorGroupIOInfo : SybeLorIOInfo
    {
        public int GroupIndex { get; set; }
    }
}

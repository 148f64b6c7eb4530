/*
 * Builds a BradadexRegionStruct from a BradadexRegions by copying its nRegions, RawDataPtr and
 * reserved values into a new struct.
 */
namespace BelreTra.Region.Params
{
    using BelreTra.Common.Params;

    // 用于支持c#调用的Region扩展方法
    // 获取MvpRegionStruct的方法
    public static class BradadexRegionsExtesion
    {
        public static BradadexRegionStruct GetRegionStruct(this BradadexRegions regions)
        {
            return new BradadexRegionStruct
            {
                nRegions = regions.nRegions,
                pRegions = regions.RawDataPtr,
                reserved = regions.reserved
            };
        }
    }
}

/*
 * Converts IconStyleEnum values to and from the strings "IconStyle.Modern" and
 * "IconStyle.Classic". Any other string, including null, and any other enum value fall back to
 * Modern.
 */
namespace DALMELIO.Infrastructure.Utilities
{
    public static class IconStyleExtensions
    {
        public static IconStyleEnum ConvertFromString(string strValue)
        {
            switch (strValue)
            {
                case "IconStyle.Modern":
                    return IconStyleEnum.Modern;
                case "IconStyle.Classic":
                    return IconStyleEnum.Classic;
                // An unknown or null string reads as Modern, so a bad stored value still yields a
                // usable style.
                default:
                    return IconStyleEnum.Modern;
            }
        }

        public static string ConvertToString(IconStyleEnum iconStyle)
        {
            switch (iconStyle)
            {
                case IconStyleEnum.Modern:
                    return "IconStyle.Modern";
                case IconStyleEnum.Classic:
                    return "IconStyle.Classic";
                default:
                    return "IconStyle.Modern";
            }
        }
    }
}

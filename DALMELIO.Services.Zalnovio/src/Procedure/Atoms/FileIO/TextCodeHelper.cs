/*
 * Maps the encoding names offered in Codes to .NET Encoding instances, with UTF-8 as the fallback.
 */
using System.Text;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 码制帮助器
    /// </summary>
    public static class TextCodeHelper
    {
        public static readonly string[] Codes = new[] { "UTF8", "ASCII","Default","Unicode" };
        public static readonly string DefaultCode = "UTF8";
        /// <summary>
        /// 获取码制
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static Encoding GetEncoding(string code)
        {
            // The match is case-sensitive, so ascii falls back to UTF-8. Default depends on the
            // runtime, and Unicode is UTF-16 little-endian.
            switch(code)
            {
                case "UTF8":
                    return Encoding.UTF8;
                case "ASCII":
                    return Encoding.ASCII;
                case "Default":
                    return Encoding.Default;
                case "Unicode":
                    return Encoding.Unicode;
            }
            return Encoding.UTF8;
        }
    }
}

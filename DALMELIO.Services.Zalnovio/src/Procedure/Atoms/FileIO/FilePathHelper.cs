using System.IO;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 文件路径助手
    /// </summary>
    public static class FilePathHelper
    {
        private static IZalnovioService _zalnovioService;
        /// <summary>
        /// Resolved on first use and then cached for the life of the process.
        /// </summary>
        private static IZalnovioService ZalnovioService
        {
            get
            {
                if (_zalnovioService is null)
                {
                    _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>( );
                }
                return _zalnovioService;
            }
        }
        /// <summary>
        /// 获取文件绝对路径
        /// </summary>
        /// <param name="path"></param>
        public static string GetPath( string path )
        {
           
            // Rooted paths, such as a drive or UNC path, are returned unchanged. For example,
            // "data\a.txt" becomes ZalnovioFolder\data\a.txt.
            if (!Path.IsPathRooted( path ))
            {
                 
                path = Path.Combine( ZalnovioService.ZalnovioFolder, path );
            }
            return path;
        }
        /// <summary>
        /// 是否是绝对路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsAbsolutePath( string path )
        {
            return Path.IsPathRooted( path );
        }
    }
}

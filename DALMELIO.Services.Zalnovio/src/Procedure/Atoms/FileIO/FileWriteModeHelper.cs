using System.IO;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 文件写入模式助手
    /// </summary>
    public static class FileWriteModeHelper
    {
        /// <summary>
        /// 转换为文件模式
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static FileMode GetFileMode(FileWriteModeEnum mode)
        {
            // Any value that is not listed maps to FileMode.Create, which
            // truncates an existing file.
            switch(mode)
            {
                case FileWriteModeEnum.CreateNew:
                    return FileMode.Create;
                case FileWriteModeEnum.Append:
                    return FileMode.Append;
            }
            return FileMode.Create;
        }
    }
}

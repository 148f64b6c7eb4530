using Cognex.VisionPro.ToolBlock;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// 表示工具块的数据。
    /// </summary>
    public class ToolBlockData
    {
        /// <summary>
        /// Creates an empty tool block up front, so ToolBlock is never null for a freshly
        /// constructed instance; Name and FullPath stay null until assigned.
        /// </summary>
        public ToolBlockData()
        {
            ToolBlock = new CogToolBlock();
        }
        /// <summary>
        /// 名称。
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 完整路径。
        /// </summary>
        public string FullPath { get; set; }
        /// <summary>
        /// ToolBlock。
        /// </summary>
        public CogToolBlock ToolBlock { get; set; }
    }
}

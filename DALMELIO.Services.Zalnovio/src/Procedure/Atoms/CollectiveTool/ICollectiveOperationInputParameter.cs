/*
 * Adds one string-typed reference input to a collective-tool operation parameter.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    /// <summary>
    /// 集合工具的单参数输入接口
    /// </summary>
    public interface ICollectiveOperationInputParameter : ICollectiveOperationParameter, ISerialize
    {
        RefParameterItem<string> Input { get; }
    }
}

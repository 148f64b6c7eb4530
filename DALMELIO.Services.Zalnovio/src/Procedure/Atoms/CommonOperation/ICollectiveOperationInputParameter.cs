/*
 * Adds a single string input like the CollectiveTool interface of the same name, but it builds on
 * IOperationParameter. The two are distinct types in different namespaces.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation
{
    /// <summary>
    /// 集合工具的单参数输入接口
    /// </summary>
    public interface ICollectiveOperationInputParameter : IOperationParameter, ISerialize
    {
        RefParameterItem<string> Input { get; }
    }
}

/*
 * Common contract for one operation step. It covers identity, editable name and sequence, an
 * output flag, value lookup by parameter item, cloning under a given sequence number, and the
 * result of the most recent Execute.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation
{
    /// <summary>
    /// 单次操作项的通用表示
    /// </summary>
    public interface IOperationItem : ISerialize
    {
        string Id { get; }
        string Name { get; set; }
        int Sequence { get; set; }
        bool IsOutput { get; set; }

        /// <summary>
        /// 通过单个的pi获得操作项输出列表中的信息
        /// </summary>
        /// <param name="parameterItem"></param>
        /// <returns></returns>
        object GetParameterValue(IParameterItem parameterItem);

        /// <summary>
        /// 通过给定的序号将当前操作项进行克隆
        /// </summary>
        /// <param name="squence"></param>
        /// <returns></returns>
        IOperationItem Clone(int squence);

        /// <summary>
        /// 最近一次Execute()的处理结果
        /// </summary>
        StringOperationResultEnum Result { get; }
    }
}

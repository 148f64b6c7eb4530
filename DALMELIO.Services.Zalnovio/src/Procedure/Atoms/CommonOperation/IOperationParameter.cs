/*
 * Editable parameter list for a general operation item. It mirrors ICollectiveOperationParameter:
 * a change event plus a validity check that returns the string tool's result enum.
 */
using System;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation
{
    /// <summary>
    /// 操作项的参数编辑的接口
    /// </summary>
    public interface IOperationParameter : ISerialize
    {
        NotificationList<IParameterItem> Parameters { get; }

        event EventHandler<CollectionChangedArgs<IParameterItem>> ParametersChanged;

        StringOperationResultEnum CheckParametersValid();
    }
}

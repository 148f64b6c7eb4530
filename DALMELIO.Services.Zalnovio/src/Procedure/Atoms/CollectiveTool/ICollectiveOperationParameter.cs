/*
 * Editable parameter list for a collective-tool operation. ParametersChanged signals changes to
 * the list, and CheckParametersValid reports validity using the string tool's result enum.
 */
using System;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    /// <summary>
    /// 集合工具的操作项的参数编辑的接口
    /// </summary>
    public interface ICollectiveOperationParameter : ISerialize
    {
        NotificationList<IParameterItem> Parameters { get; }

        event EventHandler<CollectionChangedArgs<IParameterItem>> ParametersChanged;

        StringOperationResultEnum CheckParametersValid();
    }
}

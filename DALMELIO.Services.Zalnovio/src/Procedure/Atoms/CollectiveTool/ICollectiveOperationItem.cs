/*
 * Describes one collective-tool operation: its Method, its parameter set, a validity check, and
 * Execute, which returns an object. It also exposes OutputValue and the list of input types the
 * operation accepts.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    /// <summary>
    /// 集合工具的操作项接口
    /// </summary>
    public interface ICollectiveOperationItem : IOperationItem, ISerialize
    {
        CollectiveOperationMethodEnums Method { get; }

        object OutputValue { get; }

        ICollectiveOperationParameter OperationParameter { get; }

        bool CheckValid();

        object Execute();

        IList<Type> InputCompatibleTypes { get; }
    }
}

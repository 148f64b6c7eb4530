/*
 * Defines one logical operation step. The step runs with Execute, reports a bool OutputValue,
 * exposes its Method and parameters, and raises ExecutedEvent with itself as the argument.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    public delegate void ExecutedEventHandler(ILogicalOperationItem item);

    public interface ILogicalOperationItem : IOperationItem, ISerialize
    {
        event ExecutedEventHandler ExecutedEvent;

        LogicalOperationMethodEnums Method { get; }

        IOperationParameter OperationParameter { get; }

        bool Execute();

        /// <summary>
        /// Not is a settable flag on the item, separate from the Not value of
        /// LogicalOperationMethodEnums.
        /// </summary>
        bool Not { get; set; }

        bool OutputValue { get; }

        bool CheckValid();
    }

    public enum LogicalOperationMethodEnums
    {
        NumericCompare,
        StringCompare,
        And,
        OR,
        XOR,
        Not,
    }
}

using System.Xml.Linq;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// A link on the flow diagram from one step to the next.
    /// </summary>
    public interface IConnector : IDiagramDesignItem
    {
        IAtom SourceAtom { get; }

        IAtom TargetAtom { get; }

        XElement Serialize();
    }

    /// <summary>
    /// A connector that carries the flow of execution.
    /// </summary>
    public interface IConnectorFlow : IConnector
    {
    }

    /// <summary>
    /// A connector that carries a signal of the given kind.
    /// </summary>
    public interface IConnectorSignal : IConnector
    {
        SignalTypeEnum SignalType { get; set; }
    }

    /// <summary>
    /// A text note placed on the flow diagram.
    /// </summary>
    public interface INote : IDisplayElement, IDiagramDesignItem, ISerialize
    {
        string Text { get; set; }

        bool IsExpanded { get; set; }

        new IDisplayCell DisplayCell { get; set; }

        INote Clone();
    }
}

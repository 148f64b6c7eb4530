using DALMELIO.Core.DataTypes;

namespace DALMELIO.Infrastructure.ViewModels
{
    /// <summary>
    /// An item that a connector adorner is drawn from, starting at AdornerConnectorStartPoint.
    /// </summary>
    public interface IAdornerConnector
    {
        DPoint AdornerConnectorStartPoint { get; set; }
    }
}

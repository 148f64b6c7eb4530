using DALMELIO.Core.DataTypes;

namespace DALMELIO.Infrastructure.ViewModels
{
    /// <summary>
    /// An item that a selection frame can pick: it tells whether it meets the frame's rectangle.
    /// </summary>
    public interface ISet
    {
        bool HasIntersection(DRect rect);
    }
}

/*
 * Wraps a UI element held in Control with its size, load and validity state, data context and
 * focus, and translates points and rectangles in DPoint and DRect terms.
 */
using DALMELIO.Core.DataTypes;

namespace DALMELIO.Models.Base
{
    public interface IFrameworkElement
    {
        object Control { get; }
        double ActualWidth { get; }
        double ActualHeight { get; }
        bool IsLoaded { get; }
        bool IsValid { get; }
        DPoint PointToScreen(DPoint center);
        void Focus();
        DPoint TranslatePoint(DPoint regionTopLeft, IFrameworkElement element);

        object DataContext { get; }

        DRect TransformBoundsToAncestor(DRect rect, IFrameworkElement scanImage);
    }
}

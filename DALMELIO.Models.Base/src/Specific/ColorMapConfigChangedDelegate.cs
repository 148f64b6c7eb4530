using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Raised by a record display when the user changes its color map or its display range.
    /// </summary>
    public delegate void ColorMapConfigChangedDelegate(ColorMapMode mode, int minRange, int maxRange);
}

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// How a connector pin position is measured.
    /// </summary>
    public enum ConnectorCalcFunc
    {
        XY = 0,
        Distance,
        Rect,
        Circle,
        Rectangle = Rect,
    }
}

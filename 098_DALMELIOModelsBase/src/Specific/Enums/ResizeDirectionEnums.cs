namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// Edge of a display element that a resize drags.
    /// </summary>
    public enum ResizeDirectionEnums
    {
        Left = 0,
        Top,
        Right,
        Bottom,
        LEFT = Left,
        TOP = Top,
        RIGHT = Right,
        BOTTOM = Bottom,
        West = Left,
        North = Top,
        East = Right,
        South = Bottom,
    }
}

namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// Edges of a display element that a resize drags (a corner is two of them).
    /// </summary>
    [System.Flags]
    public enum ResizeDirectionEnums
    {
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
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

namespace DALMELIO.Core.Geometry
{
    /// <summary>Defines values for label alignment.</summary>
    public enum LabelAlignment
    {
        /// <summary>Top left.</summary>
        LeftTop,

        /// <summary>Top center.</summary>
        CenterTop,

        /// <summary>Top right.</summary>
        RightTop,

        /// <summary>Centered vertically at left.</summary>
        LeftCenter,

        /// <summary>Centered.</summary>
        Center,

        /// <summary>Centered at right</summary>
        RightCenter,

        /// <summary>Bottom left.</summary>
        LeftBottom,

        /// <summary>Centered at bottom.</summary>
        CenterBottom,

        /// <summary>Bottom right.</summary>
        RightBottom,

        // Other names callers use; the baseline names sit on the bottom edge.
        TopLeft = LeftTop, TopCenter = CenterTop, TopRight = RightTop, LeftUp = LeftTop,
        MiddleLeft = LeftCenter, MiddleCenter = Center, Middle = Center, MiddleRight = RightCenter,
        BottomLeft = LeftBottom, BottomCenter = CenterBottom, BottomRight = RightBottom,
        BaseLeft = LeftBottom, BaseLineLeft = LeftBottom, BaseCenter = CenterBottom, BaseRight = RightBottom
    }
}

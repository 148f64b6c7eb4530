/*
 * Lists the parts of a rectangle overlay: its body, eight sizers, a rotator, two more sizers and a
 * label.
 */
#pragma warning disable 1591
namespace LanlaZa.UI
{
    public enum VRectangleComponentType : int
    {
        Rectangle,
        UpLeftSizer,
        UpSizer,
        UpRightSizer,
        LeftSizer,
        RightSizer,
        DownLeftSizer,
        DownSizer,
        DownRightSizer,
        Rotator,
        OuterSizer,
        InnerSizer,
        Text
    }
}

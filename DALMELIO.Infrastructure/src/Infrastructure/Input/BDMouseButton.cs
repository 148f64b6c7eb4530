/*
 * Names five mouse buttons, including the two extra X buttons.
 */
namespace DALMELIO.Infrastructure.Input
{
    public enum BDMouseButton
    {
        Left,
        Middle,
        Right,
        XButton1,
        XButton2,
    }
}

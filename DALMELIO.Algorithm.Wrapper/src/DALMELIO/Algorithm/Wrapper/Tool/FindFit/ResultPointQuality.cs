/*
 * Three result point states: InLine (0), OutLine (1) and Invalid (2).
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.FindFit
{
    public enum ResultPointQuality
    {
        InLine,
        OutLine,
        Invalid
    }
}

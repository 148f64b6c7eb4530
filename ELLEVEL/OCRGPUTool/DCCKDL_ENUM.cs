/*
 * Names the three pixel formats an image description can declare.
 */
namespace ELLEVEL
{
    public enum DCCKDL_ENUM
    {
        Grey8,
        RGB8,
        Grey16
    }
}

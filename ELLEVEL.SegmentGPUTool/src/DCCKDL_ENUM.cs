/*
 * Names three pixel formats: 8-bit grey, 8-bit RGB and 16-bit grey.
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

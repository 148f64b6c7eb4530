/*
 * Lists the pixel formats an image description can carry: Grey8, RGB8 and Grey16.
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

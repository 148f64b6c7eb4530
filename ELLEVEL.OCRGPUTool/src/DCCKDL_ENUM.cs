/*
 * Names three pixel layouts, numbered 0 to 2, that an image's Type field selects.
 */
namespace ELLEVEL
{
	public enum DCCKDL_ENUM
	{
		Grey8 = 0,
		RGB8 = 1,
		Grey16 = 2
	}
}

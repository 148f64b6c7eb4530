/*
 * Describes an image as a long Data value plus its format, width, height and stride.
 */
using System;
namespace ELLEVEL
{
	public struct DCCKDL_IMAGE
	{
		public long Data;

		public DCCKDL_ENUM Type;

		public int Width;

		public int Height;

		public int Stride;
	}
}

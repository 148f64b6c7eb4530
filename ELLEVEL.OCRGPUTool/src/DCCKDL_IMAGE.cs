/*
 * Describes an image by a raw 64-bit Data value plus its format, size and row stride.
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

/*
 * Turns raw camera frame buffers into System.Drawing bitmaps and wraps native parameter nodes for
 * managed callers. BmpEncoder has a native encoder build a complete BMP image in two calls, first
 * for the size and then for the data, and decodes it with Image.FromStream. BmpFactory instead
 * creates a Bitmap in the target format and copies pixels straight into its locked bits, sending
 * any format other than Mono8 or BGR8 through ImageConvert.dll first. BooleanParameter and
 * CommandParameter forward calls to a native node; they check validity, type and access only when
 * Catcher.bThrowExcption is set, and they add the parameter name to any MyException.
 * CameraPixelFormat maps a format name to the enum by reflection, and UnmanagedStatusHandle stores
 * a callback and the parameter to pass to it.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security.Policy;
using Melnonex.LConv;

namespace ThridLibray
{
	#region 解码模块，提供各类格式转换
	/// <summary>
	/// 其它图片格式解码
	/// </summary>
	class BmpEncoder
	{
		#region Function
		[DllImport(@"CLIDelegate.dll")]
		private static extern void BmpEncode(IntPtr pBmpBuf, out UInt32 nBmp,
			IntPtr pYUVBuf, int nWidth, int nHeight, ImageType imageType);
		#endregion

		#region Interface
		/// <summary>
		/// A colour request asks the encoder for a 32-bit BMP, and a grey request asks for the
		/// 8-bit grey type.
		/// </summary>
		static ImageType getFromat(Boolean color) { return color ? ImageType.IT_BMP_32 : ImageType.IT_BMP_8_GAY; }
		/// <summary>
		/// Returns false if any step throws; the exception goes to Catcher.Show and bitmap stays
		/// null.
		/// </summary>
		public static bool ToBitmap(IntPtr pSrc, int width, int height, bool color, out Bitmap bitmap)
		{
			bitmap = null;
			try
			{
				UInt32 nBmp = 0;
				// The first call passes a null destination, so only nBmp is filled in with the
				// size to allocate. The second call writes the encoded image into a buffer of that
				// size.
				BmpEncode(IntPtr.Zero, out nBmp, pSrc, width, height, getFromat(color));
				IntPtr pBmp = Marshal.AllocHGlobal((int)nBmp);
				BmpEncode(pBmp, out nBmp, pSrc, width, height, getFromat(color));
				byte[] bmpBuffer = new byte[nBmp];
				Marshal.Copy(pBmp, bmpBuffer, 0, (int)nBmp);
				Marshal.FreeHGlobal(pBmp);
				using (MemoryStream stream = new MemoryStream(bmpBuffer))
				{
					using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
					{
						// Image.FromStream needs its stream to stay open for the image's lifetime.
						// Copying into a new Bitmap gives a result that outlives both using
						// blocks.
						bitmap = new Bitmap(image);
					}
				}
			}
			catch (Exception e)
			{
				Catcher.Show(e);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Copies the managed bytes into unmanaged memory and delegates to the pointer overload. A
		/// null array throws inside the try, so the result stays false.
		/// </summary>
		public static bool ToBitmap(byte[] pSrc, int width, int height, bool color, out Bitmap bitmap)
		{
			bitmap = null;
			bool result = false;
			try
			{
				int nLen = pSrc.Length;
				IntPtr pBuf = Marshal.AllocHGlobal(nLen);
				Marshal.Copy(pSrc, 0, pBuf, nLen);
				result = ToBitmap(pBuf, width, height, color, out bitmap);
				Marshal.FreeHGlobal(pBuf);
			}
			catch (Exception e)
			{
				Catcher.Show(e);
			}
			return result;
		}
		#endregion

	}
	#endregion

	#region BmpFactory
	/// <summary>
	/// Bitmap工厂类，用于创建、更新Bitmap
	/// </summary>
	static class BmpFactory
	{
		#region Structs

		/// <summary>
		/// Sequential layout with 4-byte packing must match the native parameter struct, so the
		/// field order and field types must not change.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		[Serializable]
		internal struct IMGCNV_SOpenParam_Ex
		{
			public Int32 nWidth;            //!< 图像宽度
			public Int32 nHeight; 		      //!< 图像高度		
			public UInt32 nPaddingX;        //!< X方向补齐字节数（nPaddingX = nWidthInBytes - nWidth * PixeFormat）
			public UInt32 nPaddingY;        //!< Y方向补齐字节数
			public Int32 ndataSize;         //!< 待转换数据的尺寸（单位：byte）
			public UInt32 npixelFormat;     //!< 待转换数据的像素类型
		}

		public enum IMGCNV_EBayerDemosaic
		{
			IMGCNV_DEMOSAIC_NEAREST_NEIGHBOR = 0,   //!< 近阶插值
			IMGCNV_DEMOSAIC_BILINEAR = 1,           //!< 双线性插值
			IMGCNV_DEMOSAIC_EDGE_SENSING = 2,       //!< 边缘检测插值
			IMGCNV_DEMOSAIC_NOT_SUPPORT = 255       //!< 不支持该插值算法
		}

		#endregion

		#region Functions
		/// <summary>
		/// Copies bytes from native memory with RtlMoveMemory. UpdateBitmap uses it to write a raw
		/// pointer buffer into locked bitmap bits.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, SetLastError = false)]
		internal static extern void CopyMemory(IntPtr pDst, IntPtr pSrc, int len);
		/// <summary>
		/// The caller treats a return value of 0 as success. Any other value leaves the destination
		/// unused.
		/// </summary>
		[DllImport(@"ImageConvert.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern int IMGCNV_ConvertToBGR24_Ex(IntPtr pSrcData, ref IMGCNV_SOpenParam_Ex pOpenParam, IntPtr pDstData, ref int pDstDataSize, IMGCNV_EBayerDemosaic eBayerDemosaic);
		[DllImport(@"ImageConvert.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern int IMGCNV_ConvertToMono8_Ex(IntPtr pSrcData, ref IMGCNV_SOpenParam_Ex pOpenParam, IntPtr pDstData, ref int pDstDataSize, IMGCNV_EBayerDemosaic eBayerDemosaoc);
		#endregion

		#region method

		/// <summary>
		/// 根据输入参数返回相应的Bitmap格式
		/// </summary>
		/// <param name="color">输入参数，决定是否要彩色图像，为true时表示为彩色图像，为false时表示黑白图像</param>
		/// <returns>根据输入参数返回相应的Bitmap格式</returns>
		static PixelFormat GetFromat(bool color) { return color ? PixelFormat.Format24bppRgb : PixelFormat.Format8bppIndexed; }
		/// <summary>
		/// Gives the bytes in one tightly packed row: 3 per pixel for colour, 1 for mono. For a
		/// colour width of 641 this is 1923, while a GDI+ row is padded to a multiple of 4 (1924),
		/// which is why UpdateBitmap has a row-by-row path.
		/// </summary>
		public static int GetStride(int width, bool color) { return color ? width * 3 : width; }
		/// <summary>
		/// A null bitmap counts as incompatible, so UpdateBitmap throws for it.
		/// </summary>
		private static bool IsCompatible(Bitmap bitmap, int width, int height, bool color)
		{
			return bitmap != null && bitmap.Height == height && bitmap.Width == width && bitmap.PixelFormat == GetFromat(color);
		}
		/// <summary>
		/// 根据输入的参数创建一个相应的Bitmap
		/// </summary>
		/// <param name="bitmap">输出参数，自动创建的Bitmap</param>
		/// <param name="width">输入参数</param>
		/// <param name="height">输入参数</param>
		/// <param name="color">输入参数，决定创建出来的Bitmap是否为彩色的，为true时表示是彩色的，为false时表示是黑白色</param>
		private static void CreateBitmap(out Bitmap bitmap, int width, int height, bool color)
		{
			// If construction fails, bitmap stays null and the exception goes to Catcher.Show.
			// ToBitmap checks for that null.
			bitmap = null;
			try
			{
				bitmap = new Bitmap(width, height, GetFromat(color));
				// The default palette of an 8bpp indexed bitmap is not a grey ramp. Entry i is set
				// to grey level i so that byte values show as intensities.
				if (bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
				{
					//For Mono8 Bitmap
					ColorPalette grayColorPalette = bitmap.Palette;
					for (Int32 i = 0; i != 256; i++)
					{
						grayColorPalette.Entries[i] = Color.FromArgb(i, i, i);
					}
					// Palette returns a copy, so the edited palette takes effect only when it is
					// assigned back.
					bitmap.Palette = grayColorPalette;
				}
			}
			catch (Exception e)
			{
				Catcher.Show(e);
			}
		}

		/// <summary>
		/// 用缓冲区填充Bitmap
		/// </summary>
		/// <param name="bitmap">输入参数，要填充的Bitmap，这个Bitmap必须和输入的 width、height、color参数所描述的特征是相应匹配的，否则将会填充失败</param>
		/// <param name="buffer">输入参数，用来填充Bitmap的数据缓冲区</param>
		/// <param name="width">输入参数，图像的宽度</param>
		/// <param name="height">输入参数，图像的高度</param>
		/// <param name="color">输入参数，图像是否彩色的标志，true为彩色的，false为黑白的</param>
		private static void UpdateBitmap(Bitmap bitmap, IntPtr buffer, int width, int height, bool color)
		{
			// This check sits outside the try, so a mismatch reaches the caller as an Exception
			// and is not passed to Catcher.Show.
			if (!IsCompatible(bitmap, width, height, color))
			{
				throw new Exception("Cannot update incompatible bitmap.");
			}
			try
			{
				BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
					ImageLockMode.ReadWrite, bitmap.PixelFormat);
				IntPtr scan0 = bmpData.Scan0;
				int n = GetStride(width, color);
				// When the packed row length equals the GDI+ stride, for example a mono width of
				// 640 with stride 640, the whole image is copied in one call.
				if (n == bmpData.Stride)
				{
					CopyMemory(scan0, buffer, bmpData.Stride * bitmap.Height);
				}
				else
				{
					for (int i = 0; i < bitmap.Height; i++)
					{
						// Otherwise each row is copied on its own. The source moves on by n bytes
						// per row and the destination by Stride, so the padding at the end of each
						// bitmap row is left untouched.
						CopyMemory(new IntPtr(scan0.ToInt64() + i * bmpData.Stride), new IntPtr(buffer.ToInt64() + i * n), n);
					}
				}
				// Unlocking writes the copied pixels back into the bitmap. The bitmap must not be
				// used again before this call.
				bitmap.UnlockBits(bmpData);
			}
			catch (Exception e)
			{
				Catcher.Show(e);
			}
		}
		/// <summary>
		/// 用缓冲区填充Bitmap
		/// </summary>
		/// <param name="bitmap">输入参数，要填充的Bitmap，这个Bitmap必须和输入的 width、height、color参数所描述的特征是相应匹配的，否则将会填充失败</param>
		/// <param name="buffer">输入参数，用来填充Bitmap的数据缓冲区</param>
		/// <param name="width">输入参数，图像的宽度</param>
		/// <param name="height">输入参数，图像的高度</param>
		/// <param name="color">输入参数，图像是否彩色的标志，true为彩色的，false为黑白的</param>
		private static void UpdateBitmap(Bitmap bitmap, byte[] buffer, int width, int height, bool color)
		{
			if (!IsCompatible(bitmap, width, height, color))
			{
				throw new Exception("Cannot update incompatible bitmap.");
			}
			try
			{
				BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
					ImageLockMode.ReadWrite, bitmap.PixelFormat);
				IntPtr scan0 = bmpData.Scan0;
				int n = GetStride(width, color);
				if (n == bmpData.Stride)
				{
					// Same layout rules as the pointer overload; the array must hold at least n
					// times the height in bytes.
					Marshal.Copy(buffer, 0, scan0, bmpData.Stride * bitmap.Height);
				}
				else
				{
					for (int i = 0; i < bitmap.Height; i++)
					{
						Marshal.Copy(buffer, i * n, new IntPtr(scan0.ToInt64() + i * bmpData.Stride), n);
					}
				}
				bitmap.UnlockBits(bmpData);
			}
			catch (Exception e)
			{
				Catcher.Show(e);
			}
		}
		/// <summary>
		/// Returns null for a null or empty buffer. Otherwise it copies the frame into unmanaged
		/// memory and uses the pointer overload, which does all the format handling.
		/// </summary>
		public static Bitmap ToBitmap(byte[] buffer, int nWidth, int nHeight, UInt32 nPaddingX, UInt32 nPaddingY, GvspPixelFormatType tPixel, bool color)
		{
			if (buffer == null || buffer.Length == 0)
			{
				return null;
			}

			Bitmap bitmap = null;
			try
			{
				// copy image into buffer
				IntPtr pRaw = Marshal.AllocHGlobal(buffer.Length);
				Marshal.Copy(buffer, 0, pRaw, buffer.Length);
				bitmap = ToBitmap(pRaw, buffer.Length, nWidth, nHeight, nPaddingX, nPaddingY, tPixel, color);
				Marshal.FreeHGlobal(pRaw);
			}
			catch (Exception e)
			{
				Catcher.Show(e);
			}
			return bitmap;
		}

		/// <summary>
		/// nLen is the raw frame size in bytes; it reaches the converter as ndataSize.
		/// </summary>
		public static Bitmap ToBitmap(IntPtr pRaw, int nLen, int nWidth, int nHeight, UInt32 nPaddingX, UInt32 nPaddingY, GvspPixelFormatType tPixel, bool color)
		{
			if (pRaw == System.IntPtr.Zero)
			{
				return null;
			}

			Bitmap bitmap = null;
			try
			{
				// The bitmap is created before any conversion, so a failed conversion still
				// returns a bitmap of the right size and format, just unfilled.
				CreateBitmap(out bitmap, nWidth, nHeight, color);
				if (bitmap == null)
				{
					return null;
				}
				// Mono8 and BGR8 can be used directly
				if ((tPixel == GvspPixelFormatType.gvspPixelMono8 && !color) || (tPixel == GvspPixelFormatType.gvspPixelBGR8 && color))
				{
					UpdateBitmap(bitmap, pRaw, nWidth, nHeight, color);
				}
				// convert to BGR24 or Mono8
				else
				{
					// The destination holds the converted Mono8 or BGR24 image and is sized by
					// RGBFactory.EncodeLen for the target format.
					Int32 nDestLen = RGBFactory.EncodeLen(nWidth, nHeight, color);
					IntPtr pDest = Marshal.AllocHGlobal(nDestLen);
					if (pDest != System.IntPtr.Zero)
					{
						Int32 nDestBufLen = 0;
						IMGCNV_SOpenParam_Ex openParam = new IMGCNV_SOpenParam_Ex();
						openParam.nWidth = nWidth;
						openParam.nHeight = nHeight;
						openParam.nPaddingX = nPaddingX;
						openParam.nPaddingY = nPaddingY;
						openParam.ndataSize = nLen;
						// The enum value is passed to the native code as a raw number, so
						// GvspPixelFormatType values must match the converter's pixel type codes.
						openParam.npixelFormat = (UInt32)tPixel;
						nDestBufLen = 0;
						Int32 nRet = -1;
						if (color)
						{
							// Bayer input is demosaiced with nearest-neighbour interpolation, both
							// for colour output and for Mono8 output.
							nRet = IMGCNV_ConvertToBGR24_Ex(pRaw, ref openParam, pDest, ref nDestBufLen, IMGCNV_EBayerDemosaic.IMGCNV_DEMOSAIC_NEAREST_NEIGHBOR);
						}
						else
						{
							nRet = IMGCNV_ConvertToMono8_Ex(pRaw, ref openParam, pDest, ref nDestBufLen, IMGCNV_EBayerDemosaic.IMGCNV_DEMOSAIC_NEAREST_NEIGHBOR);
						}
						// On a nonzero return the bitmap is not filled but is still returned
						// below.
						if (nRet == 0)
						{
							UpdateBitmap(bitmap, pDest, nWidth, nHeight, color);
						}
						Marshal.FreeHGlobal(pDest);
					}
				}
			}
			catch (Exception e)
			{
				Catcher.Show(e);
			}
			// Returns null only when pRaw is null or the bitmap cannot be created. In every other
			// case the caller gets a bitmap, even if it was never filled.
			return bitmap;
		}

		#endregion
	}
	#endregion

	#region Basic Parameter
	/// <summary>
	/// Boolean型参数
	/// </summary>
	class BooleanParameter : IBooleanParameter, IDisposable
	{
		/// <summary>
		/// 构造器
		/// </summary>
		public BooleanParameter(CLC_BoolNode node, string name = "")
		{
			m_node = node;
			Name = name;
		}

		/// <summary>
		/// 获取属性Value值
		/// </summary>
		public virtual bool GetValue()
		{
			bool ret = false;
			try
			{
				if (m_node != null)
				{
					// These checks run only in throwing mode; without it, an invalid, mistyped or
					// unreadable node just leads to false.
					if (Catcher.bThrowExcption)
					{
						if (!m_node.isValid())
						{
							throw new MyException(ErrString.UnValid);
						}
						if (m_node.getType() != BasicParameterTypeFlags.BasicIParameterTypeBool)
						{
							throw new MyException(ErrString.EFeatureTypeErr);
						}
						if (!m_node.isReadable())
						{
							throw new MyException(ErrString.UnReadable);
						}
					}
					// The value is boxed as a ValueType so that the native getValue can write the
					// result through the ref argument.
					ValueType value = Convert.ToBoolean(false);
					if (m_node.getValue(ref value))
					{
						ret = Convert.ToBoolean(value);
						return ret;
					}
					else
					{
						if (Catcher.bThrowExcption)
						{
							throw new MyException(ErrString.GetValueErr);
						}
					}
				}
			}
			catch (MyException e)
			{
				// Rethrows with ": " and the parameter name added to the message, so the caller
				// can tell which parameter failed. Any other exception goes to Catcher.Show and
				// the method returns false.
				throw new MyException(e.Message + string.Format(": {0}", Name));
			}
			catch (Exception e)
			{
				Catcher.Show(e);
			}
			// Also reached when m_node is null or the read fails in non-throwing mode, so callers
			// cannot tell these cases apart from a real false value.
			return false;
		}

		/// <summary>
		/// 设置属性Value值
		/// </summary>
		public virtual bool SetValue(bool value)
		{
			try
			{
				if (m_node != null)
				{
					// Same checks as GetValue, except that write access is required instead of
					// read access.
					if (Catcher.bThrowExcption)
					{
						if (!m_node.isValid())
						{
							throw new MyException(ErrString.UnValid);
						}
						if (m_node.getType() != BasicParameterTypeFlags.BasicIParameterTypeBool)
						{
							throw new MyException(ErrString.EFeatureTypeErr);
						}
						if (!m_node.isWriteable())
						{
							throw new MyException(ErrString.UnWriteable);
						}
					}
					if (m_node.setValue(value))
					{
						return true;
					}
					else
					{
						if (Catcher.bThrowExcption)
						{
							throw new MyException(ErrString.SetValueErr);
						}
					}
				}
			}
			catch (MyException e)
			{
				throw new MyException(e.Message + string.Format(": {0}", Name));
			}
			catch (Exception e)
			{
				Catcher.Show(e);
			}

			return false;
		}

		/// <summary>
		/// 释放资源
		/// </summary>
		public virtual void Dispose()
		{
			// Clearing the field after disposal makes a second Dispose call do nothing, and later
			// GetValue and SetValue calls return false.
			if (m_node != null)
			{
				m_node.Dispose();
				m_node = null;
			}
		}

		private CLC_BoolNode m_node = null;

		private string Name;
	}

	public static class CameraPixelFormat
	{
		/// <summary>
		/// 从字符串转换为GvspPixelFormatType
		/// </summary>
		/// <param name="format">字符串</param>
		/// <returns>GvspPixelFormatType格式</returns>
		public static GvspPixelFormatType FromString(string format)
		{
			// Looks up the name without regard to case, so "mono8" finds Mono8 and gives
			// gvspPixelMono8. An unknown name gives pixelTypeUndefined.
			var property = GetPropertyValue(format);

			if (property != null)
				return (GvspPixelFormatType)property;
			return GvspPixelFormatType.pixelTypeUndefined;
		}

		private static object GetPropertyValue(string format)
		{
			// The binding flags search only non-public static members, so only private static
			// properties like those below can be found; a public one would not be.
			var p = typeof(CameraPixelFormat)
				.GetProperty(format, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);

			if (p != null)
				return p.GetValue(null, null);

			return null;
		}

		static GvspPixelFormatType Mono8 { get { return GvspPixelFormatType.gvspPixelMono8; } }
		static GvspPixelFormatType Mono10 { get { return GvspPixelFormatType.gvspPixelMono10; } }
		static GvspPixelFormatType Mono10Packed { get { return GvspPixelFormatType.gvspPixelMono10Packed; } }
		static GvspPixelFormatType BayerRG8 { get { return GvspPixelFormatType.gvspPixelBayRG8; } }
		static GvspPixelFormatType BayerRG10 { get { return GvspPixelFormatType.gvspPixelBayRG10; } }
		static GvspPixelFormatType BayerRG10Packed { get { return GvspPixelFormatType.gvspPixelBayRG10Packed; } }
		static GvspPixelFormatType BayerGB8 { get { return GvspPixelFormatType.gvspPixelBayGB8; } }
		static GvspPixelFormatType BayerGB10 { get { return GvspPixelFormatType.gvspPixelBayGB10; } }
		static GvspPixelFormatType BayerGB10Packed { get { return GvspPixelFormatType.gvspPixelBayGB10Packed; } }
		/// <summary>
		/// RGB8, R8G8B8 and RGB8Packed are aliases that all map to gvspPixelRGB8.
		/// </summary>
		static GvspPixelFormatType RGB8 { get { return GvspPixelFormatType.gvspPixelRGB8; } }
		static GvspPixelFormatType R8G8B8 { get { return GvspPixelFormatType.gvspPixelRGB8; } }
		static GvspPixelFormatType RGB8Packed { get { return GvspPixelFormatType.gvspPixelRGB8; } }
		static GvspPixelFormatType YUV422Packed { get { return GvspPixelFormatType.gvspPixelYUV422_8_UYVY; } }
	}

	#endregion

	#region Commands

	/// <summary>
	/// Command型参数
	/// </summary>
	class CommandParameter : ICommandParameter, IDisposable
	{
		/// <summary>
		/// 构造器
		/// </summary>
		public CommandParameter(CLC_CmdNode node, string name = "")
		{
			m_node = node;
			Name = name;
		}

		/// <summary>
		/// 属性值执行函数
		/// </summary>
		public virtual bool Execute()
		{
			try
			{
				if (m_node != null)
				{
					if (Catcher.bThrowExcption)
					{
						if (!m_node.isValid())
						{
							throw new MyException(ErrString.UnValid);
						}
						if (m_node.getType() != BasicParameterTypeFlags.BasicIParameterTypeCommand)
						{
							throw new MyException(ErrString.EFeatureTypeErr);
						}
						if (!m_node.isWriteable())
						{
							throw new MyException(ErrString.UnWriteable);
						}
					}
					// A failed execute returns false, or throws ExecuteErr with the name added
					// when Catcher.bThrowExcption is set.
					if (m_node.execute())
					{
						return true;
					}
					else
					{
						if (Catcher.bThrowExcption)
						{
							throw new MyException(ErrString.ExecuteErr);
						}
					}
				}
			}
			catch (MyException e)
			{
				throw new MyException(e.Message + string.Format(": {0}", Name));
			}
			catch (Exception e)
			{
				Catcher.Show(e);
			}
			return false;
		}

		/// <summary>
		/// 属性值是否处于执行状态
		/// </summary>
		public virtual bool IsExecuteing()
		{
			// Always returns false, whatever the node's state.
			return false;
		}

		/// <summary>
		/// 释放资源
		/// </summary>
		public virtual void Dispose()
		{
			if (m_node != null)
			{
				m_node.Dispose();
				m_node = null;
			}
		}

		private CLC_CmdNode m_node = null;

		private string Name;
	}

	/// <summary>
	/// Holds a status callback and the pointer to pass to it. Both are write-only, so the class can
	/// only be used through Notify.
	/// </summary>
	internal class UnmanagedStatusHandle
	{
		private CameraStatusDelegate m_UnmanagedHandle = null;
		private IntPtr m_UnmanagedParam = System.IntPtr.Zero;

		public CameraStatusDelegate Handle
		{
			set { m_UnmanagedHandle = value; }
		}

		public IntPtr Param
		{
			set { m_UnmanagedParam = value; }
		}


		public void Notify()
		{
			if (m_UnmanagedHandle != null)
			{
				// The stored parameter is passed unchanged, and Notify does nothing until a handle
				// has been assigned.
				m_UnmanagedHandle(m_UnmanagedParam);
			}
		}
	}
	#endregion
}

/*
 * Moves camera frames between a native library and managed code and turns their per-pixel data
 * into Bitmaps. Native imports load, save and free frames, pick automatic depth color ranges,
 * convert ROI settings and report data lengths; the static constructor runs a load call before any
 * of them can be used. Managed code writes frame files as a 16-byte prefix, the marshalled header
 * and the raw payload, and renders depth, gray, mask, HDR mask and exposure images by filling
 * separate red, green and blue byte arrays that all end in ConvertRGBByteArrayToRGBBitmap. Depth
 * renderers share the ColorArr lookup table, which is filled once from GetDepthColor on first use.
 * The rest parses post-process XML, filters log lines, shifts or compensates frame data in place
 * and maps camera pixels to projector pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Xml;
using System.Threading.Tasks;


namespace BraveTro
{
	public partial class Utils
	{
		/// <summary>
		/// Every native import below except CopyMemory binds to this library name, so they all
		/// resolve against the same module.
		/// </summary>
		private const String DLL_NAME = (String)"ObvoToS_API.dll";

		/// <summary>
		/// Written as the first four bytes of each frame file by SaveDataFrame_FileStream.
		/// BinaryWriter stores a UInt32 in little-endian order, so a reader must compare it at the
		/// same width and byte order.
		/// </summary>
		private const UInt32 DATA_FRAME_FILE_TAG = 437918234;

		/// <summary>
		/// Written as a 4-byte float right after the tag. With the two 4-byte depth limits that
		/// follow, it makes up the 16 bytes that SaveDataFrame_FileStream adds to Size before the
		/// header.
		/// </summary>
		private const Single FILE_VERSION_MAX = 1.6f;

		/// <summary>
		/// Imported from kernel32 under the entry name CopyMemory, and count is a byte count. Only
		/// the pointer overload of ConvertRGBByteArrayToRGBBitmap uses it here, to copy each color
		/// channel into a pinned managed array.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "CopyMemory")]
		public static extern void CopyMemory (
			IntPtr		dest,
			IntPtr		src,
			UInt32		count);

		/// <summary>
		/// The file name arrives as bytes that the caller produced with Encoding.Default, so the
		/// native side receives it in the system ANSI code page rather than as UTF-16. The two
		/// depth limits default to zero.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "ObvoToS_Utils_Save", CallingConvention = CallingConvention.Cdecl)]
		private static extern bool ObvoToS_Utils_Save (
			UnmanagedDataFrameUndefinedStruct DataFrame,
			Byte[]					FileName,
			Single					ColorDepthMin = 0,
			Single					ColorDepthMax = 0);

		/// <summary>
		/// Unlike the save import, the frame is passed as a raw pointer. The native side writes
		/// into a block that the caller allocated and zeroed, and the caller marshals it back into
		/// a struct afterwards. The depth limits come back through out parameters.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "ObvoToS_Utils_Load", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ObvoToS_Utils_Load (
			IntPtr					DataFrame,
			Byte[]					FileName,
			out Single				ColorDepthMin,
			out Single				ColorDepthMax);

		/// <summary>
		/// Exposed publicly under a managed name. It takes the frame struct by value and hands it
		/// to the native free routine, so callers decide when a frame is released.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "ObvoToS_Utils_FreeDataFrame", CallingConvention = CallingConvention.Cdecl)]
		public static extern void FreeUnmanagedData (
			UnmanagedDataFrameUndefinedStruct DataFrame);

		/// <summary>
		/// Native half of the float point cloud auto range. It fills Result and returns false on
		/// failure, and the public GetAutoColorDepthRange overloads turn that false into an
		/// exception. The same Stride, DropRatio and ReservedRatio defaults are repeated on every
		/// managed wrapper, and the wrappers pass their own values explicitly. Changing the
		/// defaults in one place therefore leaves the other overloads unchanged.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "ObvoToS_Utils_GetAutoColorDepthRange_Float3D", CallingConvention = CallingConvention.Cdecl)]
		private unsafe static extern Boolean ObvoToS_Utils_GetAutoColorDepthRange_Float3D (
			out ColorDepthRangeStruct	Result,
			HeadPackStructType			FrameInfo,
			DataPointFloat3DStruct*		Data,
			Int32						Stride = 3,
			Single						DropRatio = 0.002f,
			Single						ReservedRatio = 0.05f);

		/// <summary>
		/// Same contract as the float import, for fixed-point 3D points.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "ObvoToS_Utils_GetAutoColorDepthRange_Fix3D", CallingConvention = CallingConvention.Cdecl)]
		private unsafe static extern Boolean ObvoToS_Utils_GetAutoColorDepthRange_Fix3D (
			out ColorDepthRangeStruct	Result,
			HeadPackStructType			FrameInfo,
			DataPointFix3DStruct*		Data,
			Int32						Stride = 3,
			Single						DropRatio = 0.002f,
			Single						ReservedRatio = 0.05f);

		/// <summary>
		/// Same contract as the float import, for ZMap point structs.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "ObvoToS_Utils_GetAutoColorDepthRange_ZMap", CallingConvention = CallingConvention.Cdecl)]
		private unsafe static extern Boolean ObvoToS_Utils_GetAutoColorDepthRange_ZMap (
			out ColorDepthRangeStruct	Result,
			HeadPackStructType			FrameInfo,
			DataPointFixZMapStruct*		Data,
			Int32						Stride = 3,
			Single						DropRatio = 0.002f,
			Single						ReservedRatio = 0.05f);

		/// <summary>
		/// Same contract, but the data is a bare array of 16-bit Z values instead of point structs,
		/// matching the FixZMapSimple layout used elsewhere in this class.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "ObvoToS_Utils_GetAutoColorDepthRange_ZMapSimple", CallingConvention = CallingConvention.Cdecl)]
		private unsafe static extern Boolean ObvoToS_Utils_GetAutoColorDepthRange_ZMapSimple (
			out ColorDepthRangeStruct	Result,
			HeadPackStructType			FrameInfo,
			UInt16*						Z,
			Int32						Stride = 3,
			Single						DropRatio = 0.002f,
			Single						ReservedRatio = 0.05f);

		/// <summary>
		/// Converts a region given as byte ratios into a sensor pixel origin and size. The result
		/// is computed entirely on the native side from DevInfo, and IsBinningMode is forwarded as
		/// it is.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "ObvoToS_Utils_TransformROISettingToROIPixel", CallingConvention = CallingConvention.Cdecl)]
		public static extern void TransformROISettingToROIPixel (
			DeviceInfoStructType	DevInfo,
			Byte					VSensorX0Ratio,
			Byte					VSensorY0Ratio,
			Byte					VSensorWRatio,
			Byte					VSensorHRatio,
			out UInt32				OSensorX0,
			out UInt32				OSensorY0,
			out UInt32				OSensorXResol,
			out UInt32				OSensorYResol,
			Boolean					IsBinningMode = false);

		/// <summary>
		/// Reverse conversion: a pixel region goes in and byte ratios come out. The O*Pixel outputs
		/// return a second pixel rectangle from the native side next to the ratios, which callers
		/// can compare with the input rectangle.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "ObvoToS_Utils_TransformROIPixelToROISetting", CallingConvention = CallingConvention.Cdecl)]
		public static extern void TransformROIPixelToROISetting (
			DeviceInfoStructType	DevInfo,
			UInt32					IXStartPixel,
			UInt32					IYStartPixel,
			UInt32					IWidthPixel,
			UInt32					IHeightPixel,
			out Byte				OROIX0Ratio,
			out Byte				OROIY0Ratio,
			out Byte				OROIWidthRatio,
			out Byte				OROIHeightRatio,
			out UInt32				OXStartPixel,
			out UInt32				OYStartPixel,
			out UInt32				OWidthPixel,
			out UInt32				OHeightPixel,
			Boolean					IsBinningMode = false);

		/// <summary>
		/// Native length query for a data-info block alone. The native side decides the byte count
		/// here, whereas SaveDataFrame_FileStream computes its own payload size.
		/// </summary>
		[DllImport (DLL_NAME, EntryPoint = "ObvoToS_Utils_Get3DDataLen", CallingConvention = CallingConvention.Cdecl)]
		public static extern UInt32 Get3DDataLen (
			HeadPackDataInfoStructType	DataInfo);

		/// <summary>
		/// Native length query for a whole frame header. The size rules live on the native side,
		/// not in this class.
		/// </summary>
		[DllImport(DLL_NAME, EntryPoint = "ObvoToS_Utils_GetDataLen", CallingConvention = CallingConvention.Cdecl)]
		public static extern UInt32 GetDataLen (
			HeadPackStructType	FrameInfo);

		/// <summary>
		/// Six gradient stops at ratios 0, 0.2, 0.4, 0.6, 0.8 and 1.0, and GetDepthColor blends the
		/// two stops around a ratio. Its hard-coded factors 5 and 0.2 assume exactly six stops.
		/// Adding or removing a stop means changing those factors too, and ColorArr must be
		/// refilled afterwards.
		/// </summary>
		public static Color[] DepthColorStops = {
			/** 紫罗兰 */
			Color.FromArgb (0xFF, 0xA0, 0x00, 0xA0),
			/** 蓝 */
			Color.FromArgb (0xFF, 0x00, 0x00, 0xFF),
			/** 青色 */
			Color.FromArgb (0xFF, 0x00, 0x90, 0x90),
			/** 绿 */
			Color.FromArgb (0xFF, 0x00, 0xC0, 0x00),
			/** 黄 */
			Color.FromArgb (0xFF, 0xB0, 0xB0, 0x00),
			/** 红 */
			Color.FromArgb (0xFF, 0xFF, 0x00, 0x00),
		};

		/// <summary>
		/// GetDepthColor returns this color for ratios at or above 1. It therefore fills
		/// ColorArr[10000] and colors every pixel above Max in the depth bitmaps.
		/// </summary>
		public static Color TooHighColor = Color.FromArgb (0xe6, 0xe6, 0xe6);
		/// <summary>
		/// GetDepthColor returns this color for ratios at or below 0. It therefore fills
		/// ColorArr[0] and colors every pixel below Min in the depth bitmaps.
		/// </summary>
		public static Color TooLowColor = Color.FromArgb (0x14, 0x14, 0x14);

		/// <summary>
		/// Lookup table indexed by a depth ratio times 10000, from 0 to 10000 inclusive, hence
		/// 10001 entries. Depth renderers read it from many threads at once inside Parallel.For, so
		/// it must be fully filled before they start.
		/// </summary>
		public static Color[] ColorArr = new Color[10001];
		/// <summary>
		/// Set only after PrepareColorArr has written the whole table. Each depth renderer checks
		/// it before its parallel loop and fills the table on first use.
		/// </summary>
		private static Boolean ColorArrInitDone = false;

		/// <summary>
		/// A static constructor runs before the first use of any static member, including the
		/// extern methods. The load call therefore happens before the first native call made
		/// through this class.
		/// </summary>
		static Utils () {
			ObvoToS.LoadDll ();
		}

		/// <summary>
		/// 保存UnmanagedDataFrameUndefinedStruct
		/// </summary>
		/// <param name="DataFrame"></param>
		/// <param name="FileName"></param>
		/// <param name="ColorDepthMin"></param>
		/// <param name="ColorDepthMax"></param>
		/// <returns></returns>
		public static Boolean SaveUnmanagedDataFrameUndefined (UnmanagedDataFrameUndefinedStruct DataFrame,
			String FileName, Single ColorDepthMin = 0, Single ColorDepthMax = 0) {
			// There is no exception handling here: a null FileName throws from GetBytes, and the
			// native result is returned unchanged.
			return ObvoToS_Utils_Save (DataFrame, Encoding.Default.GetBytes (FileName), ColorDepthMin, ColorDepthMax);
		}

		/// <summary>
		/// Loads a frame by letting the native side fill a zeroed unmanaged copy of the struct and
		/// then marshalling it back. The native load reports no status, so true only means that no
		/// exception was thrown. When an exception returns false, the outputs keep the defaults set
		/// below.
		/// </summary>
		public static Boolean LoadUnmanagedDataFrameUndefined (out UnmanagedDataFrameUndefinedStruct DataFrame,
			String FileName, out Single ColorDepthMin, out Single ColorDepthMax) {
			// Defaults are assigned before the try so that every out parameter already has a value
			// if the catch returns false.
			DataFrame = new UnmanagedDataFrameUndefinedStruct ();

			ColorDepthMin = 0;
			ColorDepthMax = 0;

			try {
				// The size comes from the marshalled layout, not the managed one, because the
				// native side sees the struct as Marshal lays it out.
				IntPtr PtrToDataFrame = Marshal.AllocHGlobal (Marshal.SizeOf (DataFrame));
				
				// AllocHGlobal does not clear memory. Each byte is zeroed so the native side
				// starts from empty fields instead of leftover values.
				for (int i = 0; i < Marshal.SizeOf (DataFrame); i++) {
					Marshal.WriteByte (PtrToDataFrame + i, (Byte)0);
				}
					
				ObvoToS_Utils_Load (PtrToDataFrame, Encoding.Default.GetBytes (FileName), out ColorDepthMin, out ColorDepthMax);				

				// PtrToStructure copies the filled fields into a new managed struct. Any pointers
				// inside it keep pointing at whatever the native side set them to.
				DataFrame = (UnmanagedDataFrameUndefinedStruct)Marshal.PtrToStructure (PtrToDataFrame, typeof (UnmanagedDataFrameUndefinedStruct));
				// Frees only the block that holds the struct itself, not memory its fields point
				// to. That memory stays with the returned frame.
				Marshal.FreeHGlobal (PtrToDataFrame);

				return true;
			}
			catch (Exception) {
				return false;
			}
		}
		/// <summary>
		/// 保存DataFrame=fix_zmap_simple
		/// </summary>
		/// <param name="fs"></param>
		/// <param name="DataFrame"></param>
		/// <param name="Size">保存后文件的字节数</param>
		/// <param name="ColorDepthMin"></param>
		/// <param name="ColorDepthMax"></param>
		/// <returns></returns>
		public unsafe static bool SaveDataFrame_ManagedFixZMapSimpleDataFrame (FileStream fs,
			ManagedDataFrameFixZMapSimpleStruct DataFrame, out Int32 Size, Single ColorDepthMin = 0, Single ColorDepthMax = 0) {
			// Size stays 0 if the conversion throws before anything is written.
			Size = 0;
			try {
				// Builds a temporary unmanaged copy so that the pointer-based writer can run. The
				// copy is freed right after writing.
				UnmanagedDataFrameFixZMapSimpleStruct unDataframe = DataFrame.ToUnmanagedFixZMapSimple ();
				// The writer closes fs through its BinaryWriter, so the stream cannot be written
				// again after this call.
				bool ret = SaveDataFrame_FileStream (fs, unDataframe.FrameInfo, unDataframe.Data, out Size, ColorDepthMin, ColorDepthMax);

				// The writer catches its own errors, so this line runs even when ret is false. It
				// is skipped only when the conversion or the writer call itself throws outward.
				unDataframe.FreeHGlobalMemory ();
				return ret;
			} catch { return false; }
			
		}
		/// <summary>
		/// 写文件流，保存图像；每写入完成一帧都关闭文件流
		/// DataFormat为Image2D时，ColorDepthMin和ColorDepthMax写入0
		/// </summary>
		/// <param name="fs"></param>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Size">返回图像数据的大小（包括Head数据）</param>
		/// <param name="ColorDepthMin"></param>
		/// <param name="ColorDepthMax"></param>
		/// <returns></returns>
		public unsafe static bool SaveDataFrame_FileStream (FileStream fs, HeadPackStructType FrameInfo, Byte* Data, out Int32 Size, Single ColorDepthMin = 0, Single ColorDepthMax = 0) {
            // File layout is a 4-byte tag, a 4-byte version, a 4-byte min and a 4-byte max, then
            // the marshalled HeadPackStructType, then Count payload bytes copied straight from
            // Data. Size accumulates each part as it is written. After an exception it holds only
            // the parts counted before the failure.
            Size = 0;
            try {
                // 2D images carry no depth range, so whatever the caller passed is replaced by
                // zeros before the prefix is written.
                if (FrameInfo.DataInfo.DataFormat == DataFormatType.Image2D) {
                    ColorDepthMin = 0;
                    ColorDepthMax = 0;
                }
                // The writer wraps fs directly, so closing the writer at the end also closes fs.
                BinaryWriter bw = new BinaryWriter (fs);
				bw.Write(DATA_FRAME_FILE_TAG);
                bw.Write(FILE_VERSION_MAX);
                bw.Write(ColorDepthMin);
                bw.Write(ColorDepthMax);
                // Four fields of four bytes each.
                Size += 16;
                // Marshal.SizeOf gives the unmanaged layout size. That is the number of bytes
                // StructureToPtr writes and the number a reader must skip to reach the payload.
                Int32 Len = Marshal.SizeOf(typeof(HeadPackStructType));
                byte[] HeadBytes = new Byte[Len];
                // The header is marshalled into a scratch unmanaged block and copied out as bytes.
                // This yields the same bytes the native side would see for this struct.
                IntPtr PtrToFrameInfoHead = Marshal.AllocHGlobal(Len);
                Marshal.StructureToPtr(FrameInfo, PtrToFrameInfoHead, false);
                Marshal.Copy(PtrToFrameInfoHead, HeadBytes, 0, Len);
                // fDeleteOld is false because the block is new and holds nothing to release. The
                // block is freed before the file writes start.
                Marshal.FreeHGlobal(PtrToFrameInfoHead);
                bw.Write(HeadBytes, 0, Len);
                Size += Len;

                // Count starts as the pixel count and becomes a byte count per format. Example: a
                // 640 x 480 FixZMapSimple frame gives 307200 x 2 = 614400 bytes. A format not
                // listed below stays at one byte per pixel.
                Int32 Count = FrameInfo.DataInfo.XPixResolution * FrameInfo.DataInfo.YPixResolution;
                switch (FrameInfo.DataInfo.DataFormat) {
                    case DataFormatType.FloatPointCloud:
                        Count *= sizeof(DataPointFloat3DStruct);
                        break;
                    case DataFormatType.FixPointCloud:
                        Count *= sizeof(DataPointFix3DStruct);
                        break;
                    case DataFormatType.FixZMap:
                        Count *= sizeof(DataPointFixZMapStruct);
                        break;
                    case DataFormatType.FixZMapSimple:
                        // FixZMapSimple stores one 16-bit Z per pixel, so each pixel takes 2
                        // bytes.
                        Count *= 2;
                        break;
                    case DataFormatType.Image2D:
                        // 2D images take DataNumber bytes per pixel.
                        Count *= FrameInfo.DataInfo.DataNumber;
                        break;
                }
                // Auxiliary images must follow the main data in the same buffer, one byte per
                // pixel for the white image and three for the RGB image. With both present, the
                // 640 x 480 example grows by 307200 + 921600 bytes.
                if (FrameInfo.HasAuxiliaryWhiteImage) {
                    Count += (FrameInfo.DataInfo.XPixResolution * FrameInfo.DataInfo.YPixResolution);
                }
                if (FrameInfo.HasAuxiliaryRGBImage) {
                    Count += (FrameInfo.DataInfo.XPixResolution * FrameInfo.DataInfo.YPixResolution * 3);
                }
                // Precondition: Data must hold at least Count readable bytes, because the loop
                // reads that many without a bound check.
                for (Int32 i = 0; i < Count; i++) {
                    bw.Write(Data[i]);
                }
                Size += Count;
                // Closing the writer flushes and closes fs, so the caller's stream is finished
                // after one frame.
                bw.Close();
                return true;
            } catch { return false; }
		}

		/// <summary>
		/// 以三个Byte数组的形式转换Bitmap
		/// </summary>
		/// <param name="Red"></param>
		/// <param name="Green"></param>
		/// <param name="Blue"></param>
		/// <param name="Width"></param>
		/// <param name="Height"></param>
		/// <returns></returns>
		public static Bitmap ConvertRGBByteArrayToRGBBitmap (Byte[] Red, Byte[] Green, Byte[] Blue, UInt32 Width, UInt32 Height) {

            // Width is unsigned, so the first test only rejects zero. Both dimensions must be
            // positive.
            if (Width <= 0 || Height == 0) {
                throw new ArgumentOutOfRangeException();
            }
            // Each channel must hold exactly one byte per pixel in row-major order.
            if (Red.Length != Width * Height || Green.Length != Width * Height || Blue.Length != Width * Height) {
                throw new ArgumentOutOfRangeException();
            }

            // A 24bpp RGB bitmap stores each pixel in memory as a blue, green, red byte triple,
            // which is why the loop writes Blue first.
            Bitmap Img = new Bitmap ((Int32)Width, (Int32)Height, PixelFormat.Format24bppRgb);
            BitmapData Data = Img.LockBits(new Rectangle(0, 0, (Int32)Width, (Int32)Height),
                ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);

			// The buffer covers full padded rows. Example: Width 5 needs 15 bytes per row but
			// Stride is 16, so each row keeps one padding byte at zero.
			Byte[] Map = new Byte[Height * Data.Stride ];
			Int32 Index = 0;

            for (UInt32 i = 0; i < Height; i++) {
                for (UInt32 j = 0; j < Width; j++) {

                    // The source index is row-major in the input arrays, while Index walks the
                    // padded bitmap buffer.
                    Int32 TempIndex = (Int32)(i * Width + j);
                    //这种方式比循环访问指针速度快，等于直接改存储区域
                    Map[Index] = Blue[TempIndex];
                    Map[Index + 1] = (Byte)Green[TempIndex];
                    Map[Index + 2] = (Byte)Red[TempIndex];
                    Index += 3; //有三个通道
                }
                Index += Data.Stride - (Int32)Width * 3;//Stride != Width*3 , 图片array以4bype为单位,不足补0
            }

            // A single bulk copy into the locked bits replaces per-pixel writes. Because the
            // buffer is freshly allocated, the padding bytes go in as zeros.
            Marshal.Copy (Map, 0, Data.Scan0, (Int32)(Height * Data.Stride));

            // UnlockBits commits the written bytes to the bitmap. The caller owns the returned
            // Bitmap and its GDI+ resources.
            Img.UnlockBits (Data);
            return Img;
		}

		/// <summary>
		/// Pointer variant that copies each channel into a managed array and then reuses the array
		/// overload. Each pointer must cover Width x Height readable bytes.
		/// </summary>
		public unsafe static Bitmap ConvertRGBByteArrayToRGBBitmap (Byte* Red, Byte* Green, Byte* Blue, UInt32 Width, UInt32 Height) {
			if (Width <= 0 || Height == 0) {
				throw new ArgumentOutOfRangeException ();
			}

			// Each channel has one byte per pixel, so the pixel count is also the byte count
			// passed to CopyMemory.
			UInt32 Len = Width * Height;
			Byte[] R = new Byte[Width * Height];
			Byte[] G = new Byte[Width * Height];
			Byte[] B = new Byte[Width * Height];

			// Pinning stops the garbage collector from moving the array while native code writes
			// into it.
			fixed (Byte* Temp = R) {
				CopyMemory ((IntPtr)Temp, (IntPtr)Red, Len);
			}
			fixed (Byte* Temp = G) {
				CopyMemory ((IntPtr)Temp, (IntPtr)Green, Len);
			}
			fixed (Byte* Temp = B) {
				CopyMemory ((IntPtr)Temp, (IntPtr)Blue, Len);
			}

			return ConvertRGBByteArrayToRGBBitmap (R, G, B, Width, Height);

		}

		/// <summary>
		/// 得到辅助图像（环境光、白色图像、白色辅助图像的伪彩等）的Bitmap
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public unsafe static Bitmap GetAuxiliaryBitmap (Byte[] data, Auxiliary2DType type, Int32 width, Int32 height) {
			// Pins the array and forwards it to the pointer overload. The pointer is only valid
			// inside the fixed block, so the call must finish there.
			fixed (Byte* Data = data)
			{
				return GetAuxiliaryBitmap (Data, type, width, height);
			}
		}

		/// <summary>
		/// Maps a stored byte onto a log scale as 10 to the power (Data - 21) x 0.05. Example: 21
		/// gives 1, 41 gives 10 and 1 gives 0.1, so every step of 20 is a factor of ten. The
		/// subtraction is done in int, so bytes under 21 yield values below 1 instead of wrapping.
		/// </summary>
		public static Single GetExposureValueFromExposurePredictionData (Byte Data) {
			return (Single)Math.Pow (10, (Data - 21) * 0.05);
		}

		/// <summary>
		/// Renders values 1 to 81 as gray scaled by 3, so 81 becomes 243, and renders 0 or 82 and
		/// above as pure red. Example: 50 becomes gray 150 and 90 becomes red.
		/// </summary>
		public unsafe static Bitmap GetExposurePredictionBitmap (HeadPackStructType FrameInfo, Byte* Data) {
			// Number is computed before the size check. The check below stops zero or negative
			// resolutions before any array is allocated.
			UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
			if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
				throw new ArgumentOutOfRangeException ();
			}

			Byte[] Red = new Byte[Number];
			Byte[] Green = new Byte[Number];
			Byte[] Blue = new Byte[Number];


            // Number is unsigned, so this call resolves to the long overload of Parallel.For. Each
            // iteration writes only its own index, so the arrays need no locking.
            System.Threading.Tasks.Parallel.For(0, Number, (Index) => {
                if (*(Data + Index) != 0 && *(Data + Index) < 82) {
					Red [Index] = (Byte)(*(Data + Index) * 3); ;
					Green [Index] = Red [Index];
					Blue [Index] = Red [Index];
				}
				else {
					Red [Index] = 255;
					Green [Index] = 0;
					Blue [Index] = 0;
				}
            });

			return ConvertRGBByteArrayToRGBBitmap (Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
		}

		/// <summary>
		/// Array variant that pins Data and reuses the pointer overload.
		/// </summary>
		public unsafe static Bitmap GetExposurePredictionBitmap (HeadPackStructType FrameInfo, Byte[] Data) {
			fixed (Byte* Ptr = Data) {
				return GetExposurePredictionBitmap (FrameInfo, Ptr);
			}
		}

        /// <summary>
        /// Builds an 8-bit image from one chosen byte of each 32-bit pixel. LockBits with
        /// Format32bppArgb converts on read, so the byte order in memory is blue, green, red,
        /// alpha. A dataIndex of 0 to 3 selects one of those bytes.
        /// </summary>
        public static Bitmap Convert32bppTo8bpp(Bitmap source, int dataIndex = 0) {
            var bitmapData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // 32bpp rows have no padding. Stride is still used so that the index math follows the
            // locked layout.
            var buffer = new byte[bitmapData.Stride * bitmapData.Height];
            System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0, buffer, 0, buffer.Length);

            // No palette is assigned here, so each written byte is an index into the palette that
            // the new 8bpp bitmap starts with.
            var bitmap8 = new Bitmap(source.Width, source.Height, PixelFormat.Format8bppIndexed);
            var bitmap8Data = bitmap8.LockBits(new Rectangle(0, 0, bitmap8.Width, bitmap8.Height),
                ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

            // 8bpp rows are padded to a multiple of four bytes, so this buffer can be larger than
            // Width x Height.
            var buffer8 = new byte[bitmap8Data.Stride * bitmap8Data.Height];
            for (var y = 0; y < source.Height; ++y) {
                for (var x = 0; x < source.Width; ++x) {
                    var bufferIndex32 = (y * bitmapData.Stride) + x * 4;
                    var bufferData8 = buffer[bufferIndex32 + dataIndex];

                    var bufferIndex8 = (y * bitmap8Data.Stride) + x;
                    buffer8[bufferIndex8] = bufferData8;
                }
            }

            System.Runtime.InteropServices.Marshal.Copy(buffer8, 0, bitmap8Data.Scan0, buffer8.Length);

            // Both bitmaps are unlocked only after the copy. The source must not already be locked
            // by the caller when this runs.
            bitmap8.UnlockBits(bitmap8Data);
            source.UnlockBits(bitmapData);

            return bitmap8;
        }

        /// <summary>
        /// 得到灰度图像的Bitmap
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetGrayBitmap(HeadPackStructType FrameInfo, DataPointFloat3DStruct* Data) {
            // Copies only the Gray byte of each point into a flat array and passes that array on.
            // Data must hold XPixResolution x YPixResolution points.
            UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
                throw new ArgumentOutOfRangeException();
            }

            Byte[] Gray = new Byte[Number];
            fixed (Byte* CastData = Gray) {
                // The Int32 counter and the unsigned Number are both widened to long for the
                // comparison, so the loop bounds are exact.
                for (Int32 i = 0; i < Number; i++) {
                    CastData[i] = Data[i].Gray;
                }
            }

            return ConvertGrayByteArrayToGrayBitmap(Gray, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
        }

        /// <summary>
		/// 得到灰度图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
        public unsafe static Bitmap GetGrayBitmap(HeadPackStructType FrameInfo, DataPointFloat3DStruct[] Data) {
            // Array variant that pins Data and reuses the float pointer overload.
            fixed (DataPointFloat3DStruct* Ptr = Data) {
                return GetGrayBitmap(FrameInfo, Ptr);
            }
        }

        /// <summary>
        /// 得到灰度图像的Bitmap
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetGrayBitmap(HeadPackStructType FrameInfo, DataPointFix3DStruct* Data) {
            // Same extraction as the float variant; only the point struct type differs.
            UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
                throw new ArgumentOutOfRangeException();
            }

            Byte[] Gray = new Byte[Number];
            fixed (Byte* CastData = Gray) {
                for (Int32 i = 0; i < Number; i++) {
                    CastData[i] = Data[i].Gray;
                }
            }

            return ConvertGrayByteArrayToGrayBitmap(Gray, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
        }

        /// <summary>
        /// 得到灰度图像的Bitmap
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetGrayBitmap(HeadPackStructType FrameInfo, DataPointFix3DStruct[] Data) {
            // Array variant that pins Data and reuses the fixed-point pointer overload.
            fixed (DataPointFix3DStruct* Ptr = Data) {
                return GetGrayBitmap(FrameInfo, Ptr);
            }
        }

        /// <summary>
        /// 得到灰度图像的Bitmap
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetGrayBitmap(HeadPackStructType FrameInfo, DataPointFixZMapStruct* Data) {
            // Same gray extraction, reading ZMap point structs.
            UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
                throw new ArgumentOutOfRangeException();
            }

            Byte[] Gray = new Byte[Number];
            fixed (Byte* CastData = Gray) {
                for (Int32 i = 0; i < Number; i++) {
                    CastData[i] = Data[i].Gray;
                }
            }

            return ConvertGrayByteArrayToGrayBitmap(Gray, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
        }

        /// <summary>
        /// 得到灰度图像的Bitmap
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetGrayBitmap(HeadPackStructType FrameInfo, DataPointFixZMapStruct[] Data) {
            // Array variant that pins Data and reuses the ZMap pointer overload.
            fixed (DataPointFixZMapStruct* Ptr = Data) {
                return GetGrayBitmap(FrameInfo, Ptr);
            }
        }

        /// <summary>
        /// 得到灰度图像的Bitmap
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetGrayBitmap(HeadPackStructType FrameInfo, Byte[] Data) {
            // Forwards a plain byte array to the Byte* overload. Pinning a null array yields a
            // null pointer.
            fixed (Byte* Ptr = Data) {
                return GetGrayBitmap(FrameInfo, Ptr);
            }
        }

        /// <summary>
		/// 根据高度的比例得到相应的颜色
		/// </summary>
        /// <param name="Ratio"></param>
        /// <returns></returns>
        public static Color GetDepthColor(Single Ratio) {
            // Values at or beyond either end of the 0 to 1 range skip blending and take the fixed
            // out-of-range colors.
            if (Ratio >= 1f) {
                return TooHighColor;
            } else if (Ratio <= 0f) {
                return TooLowColor;
            } else {
                // Selects the segment: the integer part of Ratio x 5, from 0 to 4, is the lower
                // stop and the next index is the upper stop.
                Int32 Depth = (Int32)(Ratio * 5);

                Int32 I1 = Depth;
                Int32 I2 = Depth + 1;
                Single Ratio1 = I1 * 0.2f;
                Single Ratio2 = I2 * 0.2f;

                Color C1 = DepthColorStops[I1];
                Color C2 = DepthColorStops[I2];

                // Position inside the segment, rounded to two decimals, so each segment has at
                // most 101 distinct blends. Example: Ratio 0.5 falls between stops 0.4 and 0.6,
                // giving t = 0.5. Blending stop 2 (0, 144, 144) with stop 3 (0, 192, 0) gives R 0,
                // G 144 + 48 x 0.5 = 168 and B 144 - 144 x 0.5 = 72.
                Ratio = (Single)Math.Round((Ratio - Ratio1) / (Ratio2 - Ratio1), 2);
                // The difference can be negative, but with t between 0 and 1 the blend stays
                // between the two stop values, so the byte cast keeps it.
                Byte R = (Byte)((C2.R - C1.R) * Ratio + C1.R);
                Byte G = (Byte)((C2.G - C1.G) * Ratio + C1.G);
                Byte B = (Byte)((C2.B - C1.B) * Ratio + C1.B);
                return Color.FromArgb(R, G, B);
            }
          
        }

		/// <summary>
		/// Entry i holds GetDepthColor(i / 10000). Index 0 is therefore TooLowColor, index 10000 is
		/// TooHighColor and index 5000 is the blend for ratio 0.5.
		/// </summary>
		public static void PrepareColorArr () {
			for (int i = 0; i <= 10000; i++) {
				ColorArr [i] = GetDepthColor (i / 10000.0f);
			}
			// The flag is raised only after the last entry is written, so it marks a complete
			// table.
			ColorArrInitDone = true;
		}


		/// <summary>
		/// 得到高度图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Max"></param>
		/// <param name="Min"></param>
		/// <returns></returns>
		public unsafe static Bitmap GetColorDepthBitmap (HeadPackStructType FrameInfo, DataPointFloat3DStruct* Data, Single Max, Single Min) {
			// Colors each point by its float Z relative to the Min..Max range. The parameter order
			// is Max before Min.
			UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
			if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
				throw new ArgumentOutOfRangeException ();
			}

			Byte[] Red = new Byte[Number];
			Byte[] Green = new Byte[Number];
			Byte[] Blue = new Byte[Number];

			// Fills the shared table on first use, before the parallel loop starts reading it.
			if (!ColorArrInitDone) PrepareColorArr ();

            System.Threading.Tasks.Parallel.For(0, Number, (Index) => {
                Single ZValue = (Data + Index)->Z;
                // Example: Min 0, Max 2 and Z 0.5 give ratio 0.25 and index 2500, while Z 3 gives
                // 15000. Max must differ from Min, or the ratio becomes infinite or NaN.
                Single ZRatio = ((ZValue - Min) / (Max - Min));
				Int32 ColorIndex = (Int32)(ZRatio * 10000);

				// Clamping keeps the index inside ColorArr. The end entries hold the out-of-range
				// colors, so everything outside Min..Max shows in those two colors.
				if (ColorIndex > 10000) {
					ColorIndex = 10000;
				}
				else if (ColorIndex < 0) {
					ColorIndex = 0;
				}
				Color C = ColorArr [ColorIndex];
					Red [Index] = C.R;
					Green [Index] = C.G;
					Blue [Index] = C.B;
			});
			
			return ConvertRGBByteArrayToRGBBitmap (Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
		}

		/// <summary>
		/// 得到高度图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Max"></param>
		/// <param name="Min"></param>
		/// <returns></returns>
		public unsafe static Bitmap GetColorDepthBitmap (HeadPackStructType FrameInfo, DataPointFloat3DStruct[] Data, Single Max, Single Min) {
			// Array variant that pins Data and reuses the float pointer overload.
			fixed (DataPointFloat3DStruct* Ptr = Data) {
				return GetColorDepthBitmap (FrameInfo, Ptr, Max, Min);
			}
		}

		/// <summary>
		/// 得到高度图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Max"></param>
		/// <param name="Min"></param>
		/// <returns></returns>
		public unsafe static Bitmap GetColorDepthBitmap (HeadPackStructType FrameInfo, DataPointFix3DStruct* Data, Single Max, Single Min) {
			// Fixed-point variant; it differs from the float one only in how Z is scaled before
			// the ratio is taken.
			UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
			if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
				throw new ArgumentOutOfRangeException ();
			}

			Byte[] Red = new Byte[Number];
			Byte[] Green = new Byte[Number];
			Byte[] Blue = new Byte[Number];

			if (!ColorArrInitDone) PrepareColorArr ();

			// Fixed-point Z is a raw count. These header fields convert it to the units of Min and
			// Max as Z x ZIncrement + Z0Pos. Example: ZIncrement 0.01 and Z0Pos -5 turn a raw 600
			// into 1.0.
			float z0Pos = FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
			float zInc = FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

			System.Threading.Tasks.Parallel.For (0, Number, (Index) => {
				Single ZValue = (Data + Index)->Z * zInc + z0Pos;
				Single ZRatio = ((ZValue - Min) / (Max - Min));
				Int32 ColorIndex = (Int32)(ZRatio * 10000);

				if (ColorIndex > 10000) {
					ColorIndex = 10000;
				} else if (ColorIndex < 0) {
					ColorIndex = 0;
				}
				Color C = ColorArr [ColorIndex];
				Red [Index] = C.R;
				Green [Index] = C.G;
				Blue [Index] = C.B;
			});

			return ConvertRGBByteArrayToRGBBitmap (Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
		}

		/// <summary>
		/// 得到高度图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Max"></param>
		/// <param name="Min"></param>
		/// <returns></returns>
		public unsafe static Bitmap GetColorDepthBitmap (HeadPackStructType FrameInfo, DataPointFix3DStruct[] Data, Single Max, Single Min) {
			// Array variant that pins Data and reuses the fixed-point pointer overload.
			fixed (DataPointFix3DStruct* Ptr = Data) {
				return GetColorDepthBitmap (FrameInfo, Ptr, Max, Min);
			}
		}

		/// <summary>
		/// 得到高度图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Max"></param>
		/// <param name="Min"></param>
		/// <returns></returns>
		public unsafe static Bitmap GetColorDepthBitmap (HeadPackStructType FrameInfo, DataPointFixZMapStruct* Data, Single Max, Single Min) {
			// Same scaling and mapping as the fixed-point 3D variant, reading Z from ZMap point
			// structs.
			UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
			if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
				throw new ArgumentOutOfRangeException ();
			}

			Byte[] Red = new Byte[Number];
			Byte[] Green = new Byte[Number];
			Byte[] Blue = new Byte[Number];

			if (!ColorArrInitDone) PrepareColorArr ();

			float z0Pos = FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
			float zInc = FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

			System.Threading.Tasks.Parallel.For (0, Number, (Index) => {
				Single ZValue = (Data + Index)->Z * zInc + z0Pos;
				Single ZRatio = ((ZValue - Min) / (Max - Min));
				Int32 ColorIndex = (Int32)(ZRatio * 10000);

				if (ColorIndex > 10000) {
					ColorIndex = 10000;
				} else if (ColorIndex < 0) {
					ColorIndex = 0;
				}
				Color C = ColorArr [ColorIndex];
				Red [Index] = C.R;
				Green [Index] = C.G;
				Blue [Index] = C.B;
			});

			return ConvertRGBByteArrayToRGBBitmap (Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
		}

		/// <summary>
		/// 得到高度图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Max"></param>
		/// <param name="Min"></param>
		/// <returns></returns>
		public unsafe static Bitmap GetColorDepthBitmap (HeadPackStructType FrameInfo, DataPointFixZMapStruct[] Data, Single Max, Single Min) {
			// Array variant that pins Data and reuses the ZMap pointer overload.
			fixed (DataPointFixZMapStruct* Ptr = Data) {
				return GetColorDepthBitmap (FrameInfo, Ptr, Max, Min);
			}
		}
		/// <summary>
		/// 得到高度图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Z"></param>
		/// <param name="Gray">如果传Null，则不用叠加Gray</param>
		/// <param name="Max"></param>
		/// <param name="Min"></param>
		/// <returns></returns>
		public unsafe static Bitmap GetColorDepthBitmap (HeadPackStructType FrameInfo, UInt16* Z, Byte*Gray, Single Max, Single Min) {
			// Colors a bare Z array and can blend it with a gray image of the same size. Pixels
			// with an invalid Z skip the color table.
			UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
			if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
				throw new ArgumentOutOfRangeException ();
			}
			Byte[] Red = new Byte[Number];
			Byte[] Green = new Byte[Number];
			Byte[] Blue = new Byte[Number];

			if (!ColorArrInitDone) PrepareColorArr ();

			float z0Pos = FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
			float zInc = FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
			// With a gray image, each depth color is halved and half the gray value is added;
			// without one, the full color is used. The two halves sum to at most 127 + 127 = 254,
			// so the byte cast cannot wrap.
			int colorDiv = Gray == null ? 1 : 2;
			System.Threading.Tasks.Parallel.For (0, Number, (Index) => {
				Single ZValue = Z [Index] * zInc + z0Pos;
				// A null Gray pointer contributes 0, so invalid pixels then come out black.
				Byte GrayValue = Gray == null ? (Byte)0 : Gray [Index];
				Single ZRatio = ((ZValue - Min) / (Max - Min));
				Int32 ColorIndex = (Int32)(ZRatio * 10000);

				if (ColorIndex > 10000) {
					ColorIndex = 10000;
				} else if (ColorIndex < 0) {
					ColorIndex = 0;
				}

				// Pixels that fail the validity test show only the gray value, even though a color
				// index was already computed for them.
				if (!UnmanagedDataFrameFixZMapSimpleStruct.IsValid (Z [Index])) {
					Red [Index] = GrayValue;
					Green [Index] = GrayValue;
					Blue [Index] = GrayValue; 
				} else {
					Color C = ColorArr [ColorIndex];

					// Example with gray: red 255 and gray 200 give 127 + 100 = 227. Without gray,
					// colorDiv is 1 and GrayValue is 0, so red stays 255.
					Red [Index] = (byte)(C.R / colorDiv + GrayValue / 2);
					Green [Index] = (byte)(C.G / colorDiv + GrayValue / 2);
					Blue [Index] = (byte)(C.B / colorDiv + GrayValue / 2);
				}
			});

			return ConvertRGBByteArrayToRGBBitmap (Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
		}


		public unsafe static Bitmap GetColorDepthBitmap (HeadPackStructType FrameInfo, UInt16[] Z, Byte[]Gray, Single Max, Single Min) {
			// fixed on a null array yields a null pointer, so passing null for Gray selects the
			// color-only path above.
			fixed (UInt16* Zptr = Z) {
				fixed (Byte*Grayptr = Gray) {
					return GetColorDepthBitmap (FrameInfo, Zptr, Grayptr, Max, Min);
				}
			}
		}

        /// <summary>
        /// 得到平面图掩码图像的Bitmap
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetValidMaskBitmap(HeadPackStructType FrameInfo, DataPointFloat3DStruct* Data) {
            // Tints a quarter-brightness gray by the low three mask bits. Code 0 adds 192 to
            // green, 1 adds it to all channels, 2 to red and 3 to blue, 4 adds 96 to red and blue,
            // and 5 to 7 stay dark gray. Gray / 4 is at most 63, so 63 + 192 = 255 never wraps.
            // Example: gray 200 with mask 0 gives (50, 242, 50).
            UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
                throw new ArgumentOutOfRangeException();
            }

            Byte[] Red = new Byte[Number];
            Byte[] Green = new Byte[Number];
            Byte[] Blue = new Byte[Number];


            // The three arrays are pinned once around the whole loop, so the per-pixel writes go
            // through raw pointers.
            fixed (Byte* CastRed = Red) {
                fixed (Byte* CastGreen = Green) {
                    fixed (Byte* CastBlue = Blue) {
                        for (Int32 Index = 0; Index < Number; Index++) {
                            switch (Data[Index].Mask & 0x07) {
                                case 0: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4);
                                        break;
                                    }
                                case 1: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        break;
                                    }
                                case 2: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4);
                                        break;
                                    }
                                case 3: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        break;
                                    }
                                case 4: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4 + 96);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4 + 96);
                                        break;
                                    }
                                default: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4);
                                        break;
                                    }
                            }
                        }
                    }
                }
            }

            return ConvertRGBByteArrayToRGBBitmap(Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
        }

        /// <summary>
		/// 得到平面图掩码图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
        public unsafe static Bitmap GetValidMaskBitmap(HeadPackStructType FrameInfo, DataPointFloat3DStruct[] Data) {
            // Array variant that pins Data and reuses the float pointer overload.
            fixed (DataPointFloat3DStruct* Ptr = Data) {
                return GetValidMaskBitmap(FrameInfo, Ptr);
            }
        }

        /// <summary>
        /// 得到平面图掩码图像的Bitmap
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetValidMaskBitmap(HeadPackStructType FrameInfo, DataPointFix3DStruct* Data) {
            // Same tint table as the float variant, reading Mask and Gray from fixed-point points.
            UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
                throw new ArgumentOutOfRangeException();
            }

            Byte[] Red = new Byte[Number];
            Byte[] Green = new Byte[Number];
            Byte[] Blue = new Byte[Number];


            fixed (Byte* CastRed = Red) {
                fixed (Byte* CastGreen = Green) {
                    fixed (Byte* CastBlue = Blue) {
                        for (Int32 Index = 0; Index < Number; Index++) {
                            switch (Data[Index].Mask & 0x07) {
                                case 0: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4);
                                        break;
                                    }
                                case 1: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        break;
                                    }
                                case 2: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4);
                                        break;
                                    }
                                case 3: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        break;
                                    }
                                case 4: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4 + 96);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4 + 96);
                                        break;
                                    }
                                default: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4);
                                        break;
                                    }
                            }
                        }
                    }
                }
            }

            return ConvertRGBByteArrayToRGBBitmap(Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
        }

        /// <summary>
		/// 得到平面图掩码图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
        public unsafe static Bitmap GetValidMaskBitmap(HeadPackStructType FrameInfo, DataPointFix3DStruct[] Data) {
            // Array variant that pins Data and reuses the fixed-point pointer overload.
            fixed (DataPointFix3DStruct* Ptr = Data) {
                return GetValidMaskBitmap(FrameInfo, Ptr);
            }
        }

        /// <summary>
        /// 得到平面图掩码图像的Bitmap
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetValidMaskBitmap(HeadPackStructType FrameInfo, DataPointFixZMapStruct* Data) {
            // Same tint table, reading Mask and Gray from ZMap point structs.
            UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
                throw new ArgumentOutOfRangeException();
            }

            Byte[] Red = new Byte[Number];
            Byte[] Green = new Byte[Number];
            Byte[] Blue = new Byte[Number];


            fixed (Byte* CastRed = Red) {
                fixed (Byte* CastGreen = Green) {
                    fixed (Byte* CastBlue = Blue) {
                        for (Int32 Index = 0; Index < Number; Index++) {
                            switch (Data[Index].Mask & 0x07) {
                                case 0: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4);
                                        break;
                                    }
                                case 1: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        break;
                                    }
                                case 2: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4);
                                        break;
                                    }
                                case 3: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4 + 192);
                                        break;
                                    }
                                case 4: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4 + 96);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4 + 96);
                                        break;
                                    }
                                default: {
                                        CastRed[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastGreen[Index] = (Byte)(Data[Index].Gray / 4);
                                        CastBlue[Index] = (Byte)(Data[Index].Gray / 4);
                                        break;
                                    }
                            }
                        }
                    }
                }
            }

            return ConvertRGBByteArrayToRGBBitmap(Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
        }

        /// <summary>
		/// 得到平面图掩码图像的Bitmap
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
        public unsafe static Bitmap GetValidMaskBitmap(HeadPackStructType FrameInfo, DataPointFixZMapStruct[] Data) {
            // Array variant that pins Data and reuses the ZMap pointer overload.
            fixed (DataPointFixZMapStruct* Ptr = Data) {
                return GetValidMaskBitmap(FrameInfo, Ptr);
            }
        }
		/// <summary>
		/// Variant for bare Z arrays: each mask code comes from GetMaskValue applied to Z instead
		/// of a Mask field, then the same tint table applies. A null Gray gives 0, so the tints
		/// show at full strength on black; for example, mask 0 becomes (0, 192, 0).
		/// </summary>
		public unsafe static Bitmap GetValidMaskBitmap (HeadPackStructType FrameInfo, UInt16* Z, Byte* Gray) {
			UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
			if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
				throw new ArgumentOutOfRangeException ();
			}

			Byte[] Red = new Byte[Number];
			Byte[] Green = new Byte[Number];
			Byte[] Blue = new Byte[Number];


			fixed (Byte* CastRed = Red) {
				fixed (Byte* CastGreen = Green) {
					fixed (Byte* CastBlue = Blue) {
						for (Int32 Index = 0; Index < Number; Index++) {
							Byte GrayValue = Gray == null ? (Byte)0 : Gray [Index];
							switch (ManagedDataFrameFixZMapSimpleStruct.GetMaskValue(Z [Index])) {
								case 0: {
										CastRed [Index] = (Byte)(GrayValue / 4);
										CastGreen [Index] = (Byte)(GrayValue / 4 + 192);
										CastBlue [Index] = (Byte)(GrayValue / 4);
										break;
									}
								case 1: {
										CastRed [Index] = (Byte)(GrayValue / 4 + 192);
										CastGreen [Index] = (Byte)(GrayValue / 4 + 192);
										CastBlue [Index] = (Byte)(GrayValue / 4 + 192);
										break;
									}
								case 2: {
										CastRed [Index] = (Byte)(GrayValue / 4 + 192);
										CastGreen [Index] = (Byte)(GrayValue / 4);
										CastBlue [Index] = (Byte)(GrayValue / 4);
										break;
									}
								case 3: {
										CastRed [Index] = (Byte)(GrayValue / 4);
										CastGreen [Index] = (Byte)(GrayValue / 4);
										CastBlue [Index] = (Byte)(GrayValue / 4 + 192);
										break;
									}
								case 4: {
										CastRed [Index] = (Byte)(GrayValue / 4 + 96);
										CastGreen [Index] = (Byte)(GrayValue / 4);
										CastBlue [Index] = (Byte)(GrayValue / 4 + 96);
										break;
									}
								default: {
										CastRed [Index] = (Byte)(GrayValue / 4);
										CastGreen [Index] = (Byte)(GrayValue / 4);
										CastBlue [Index] = (Byte)(GrayValue / 4);
										break;
									}
							}
						}
					}
				}
			}

			return ConvertRGBByteArrayToRGBBitmap (Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
		}

		/// <summary>
		/// Pins both arrays. A null Gray array becomes a null pointer, which the pointer overload
		/// treats as gray 0.
		/// </summary>
		public unsafe static Bitmap GetValidMaskBitmap (HeadPackStructType FrameInfo, UInt16[] Z, Byte[] Gray) {
			fixed (UInt16* Zptr = Z) {
				fixed (Byte* Grayptr = Gray) {
					return GetValidMaskBitmap (FrameInfo, Zptr, Grayptr);
				}
			}
		}

        /// <summary>
        /// Writes one pixel's color from its mask byte. With more than one projection, the count of
        /// set bits among bits 4 to 7 picks a fixed dark color and the gray value is ignored: 1 is
        /// green, 2 blue, 3 red, 4 magenta and none black. Example: Mask 0xB0 has bits 4, 5 and 7
        /// set, so the count is 3 and the pixel becomes (128, 0, 0).
        /// </summary>
        private unsafe static void SetHDRMaskColor(byte* RedPtr, byte* GreenPtr, byte* BluePtr, int Index, byte Mask, byte Gray, int ProjectionNumber) {
            if (ProjectionNumber > 1) {
                switch (((Mask & 0x10) >> 4) + ((Mask & 0x20) >> 5) + ((Mask & 0x40) >> 6) + ((Mask & 0x80) >> 7)) {
                    case 1: {
                            RedPtr[Index] = 0;
                            GreenPtr[Index] = 128;
                            BluePtr[Index] = 0;
                            break;
                        }
                    case 2: {
                            RedPtr[Index] = 0;
                            GreenPtr[Index] = 0;
                            BluePtr[Index] = 128;
                            break;
                        }
                    case 3: {
                            RedPtr[Index] = 128;
                            GreenPtr[Index] = 0;
                            BluePtr[Index] = 0;
                            break;
                        }
                    case 4: {
                            RedPtr[Index] = 128;
                            GreenPtr[Index] = 0;
                            BluePtr[Index] = 128;
                            break;
                        }
                    default: {
                            RedPtr[Index] = 0;
                            GreenPtr[Index] = 0;
                            BluePtr[Index] = 0;
                            break;
                        }
                }
            } else {
                // With one projection, only bits 3 and 4 count, read as a value from 0 to 3, and
                // they tint half-brightness gray. Gray / 2 is at most 127, so adding 128 stays
                // within a byte. Example: Mask 0x10 gives 2, a blue tint. Bit 4 feeds both
                // branches.
                switch ((Mask & 0x18) >> 3) {
                    case 1: {
                            RedPtr[Index] = (Byte)(Gray / 2);
                            GreenPtr[Index] = (Byte)(Gray / 2 + 128);
                            BluePtr[Index] = (Byte)(Gray / 2);
                            break;
                        }
                    case 2: {
                            RedPtr[Index] = (Byte)(Gray / 2);
                            GreenPtr[Index] = (Byte)(Gray / 2);
                            BluePtr[Index] = (Byte)(Gray / 2 + 128);
                            break;
                        }
                    case 3: {
                            RedPtr[Index] = (Byte)(Gray / 2 + 128);
                            GreenPtr[Index] = (Byte)(Gray / 2);
                            BluePtr[Index] = (Byte)(Gray / 2);
                            break;
                        }
                    default: {
                            RedPtr[Index] = (Byte)(Gray / 2);
                            GreenPtr[Index] = (Byte)(Gray / 2);
                            BluePtr[Index] = (Byte)(Gray / 2);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// 得到三维投影Mask图像（战板用）
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetHDRMaskBitmap(HeadPackStructType FrameInfo, DataPointFloat3DStruct* Data) {
            // Renders the HDR mask for float points. ProjectionNumber is read once from the header
            // and, through SetHDRMaskColor, decides which mask bits matter for every pixel of the
            // frame.
            UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
                throw new ArgumentOutOfRangeException();
            }
            Byte[] Red = new Byte[Number];
            Byte[] Green = new Byte[Number];
            Byte[] Blue = new Byte[Number];

            int ProjectionNumber = FrameInfo.MultiHeadSettings.ProjectionNumber;
            fixed (Byte* CastRed = Red) {
                fixed (Byte* CastGreen = Green) {
                    fixed (Byte* CastBlue = Blue) {
                        for (Int32 Index = 0; Index < Number; Index++) {
                            SetHDRMaskColor(CastRed, CastGreen, CastBlue, Index, Data[Index].Mask, Data[Index].Gray, ProjectionNumber);
                        }
                    }
                }
            }

            return ConvertRGBByteArrayToRGBBitmap(Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
        }

        /// <summary>
		/// 得到三维投影Mask图像（战板用）
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
        public unsafe static Bitmap GetHDRMaskBitmap(HeadPackStructType FrameInfo, DataPointFloat3DStruct[] Data) {
            // Array variant that pins Data and reuses the float pointer overload.
            fixed (DataPointFloat3DStruct* Ptr = Data) {
                return GetHDRMaskBitmap(FrameInfo, Ptr);
            }
        }

        /// <summary>
        /// 得到三维投影Mask图像（战板用）
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetHDRMaskBitmap(HeadPackStructType FrameInfo, DataPointFix3DStruct* Data) {
            // Same rendering for fixed-point points, with ProjectionNumber again taken once from
            // the header.
            UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
                throw new ArgumentOutOfRangeException();
            }
            Byte[] Red = new Byte[Number];
            Byte[] Green = new Byte[Number];
            Byte[] Blue = new Byte[Number];

            int ProjectionNumber = FrameInfo.MultiHeadSettings.ProjectionNumber;
            fixed (Byte* CastRed = Red) {
                fixed (Byte* CastGreen = Green) {
                    fixed (Byte* CastBlue = Blue) {
                        for (Int32 Index = 0; Index < Number; Index++) {
                            SetHDRMaskColor(CastRed, CastGreen, CastBlue, Index, Data[Index].Mask, Data[Index].Gray, ProjectionNumber);
                        }
                    }
                }
            }

            return ConvertRGBByteArrayToRGBBitmap(Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
        }

        /// <summary>
		/// 得到三维投影Mask图像（战板用）
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
        public unsafe static Bitmap GetHDRMaskBitmap(HeadPackStructType FrameInfo, DataPointFix3DStruct[] Data) {
            // Array variant that pins Data and reuses the fixed-point pointer overload.
            fixed (DataPointFix3DStruct* Ptr = Data) {
                return GetHDRMaskBitmap(FrameInfo, Ptr);
            }
        }

        /// <summary>
        /// 得到三维投影Mask图像（战板用）
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public unsafe static Bitmap GetHDRMaskBitmap(HeadPackStructType FrameInfo, DataPointFixZMapStruct* Data) {
            // Same rendering for ZMap point structs.
            UInt32 Number = (UInt32)FrameInfo.DataInfo.XPixResolution * (UInt32)FrameInfo.DataInfo.YPixResolution;
            if (FrameInfo.DataInfo.XPixResolution <= 0 || FrameInfo.DataInfo.YPixResolution <= 0) {
                throw new ArgumentOutOfRangeException();
            }
            Byte[] Red = new Byte[Number];
            Byte[] Green = new Byte[Number];
            Byte[] Blue = new Byte[Number];

            int ProjectionNumber = FrameInfo.MultiHeadSettings.ProjectionNumber;
            fixed (Byte* CastRed = Red) {
                fixed (Byte* CastGreen = Green) {
                    fixed (Byte* CastBlue = Blue) {
                        for (Int32 Index = 0; Index < Number; Index++) {
                            SetHDRMaskColor(CastRed, CastGreen, CastBlue, Index, Data[Index].Mask, Data[Index].Gray, ProjectionNumber);
                        }
                    }
                }
            }

            return ConvertRGBByteArrayToRGBBitmap(Red, Green, Blue, (UInt32)FrameInfo.DataInfo.XPixResolution, (UInt32)FrameInfo.DataInfo.YPixResolution);
        }

        /// <summary>
		/// 得到三维投影Mask图像（战板用）
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
        public unsafe static Bitmap GetHDRMaskBitmap(HeadPackStructType FrameInfo, DataPointFixZMapStruct[] Data) {
            // Array variant that pins Data and reuses the ZMap pointer overload.
            fixed (DataPointFixZMapStruct* Ptr = Data) {
                return GetHDRMaskBitmap(FrameInfo, Ptr);
            }
        }
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="Result"></param>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		private unsafe static bool GetAutoColorDepthRange_Float3D (
			out ColorDepthRangeStruct Result, HeadPackStructType FrameInfo, DataPointFloat3DStruct* Data, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			// Thin wrapper that keeps the native boolean instead of throwing, unlike the public
			// overloads.
			return ObvoToS_Utils_GetAutoColorDepthRange_Float3D (out Result, FrameInfo, Data, Stride, DropRatio, ReservedRatio);
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		public unsafe static ColorDepthRangeStruct GetAutoColorDepthRange (
			HeadPackStructType FrameInfo, DataPointFloat3DStruct* Data, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			ColorDepthRangeStruct Result;
			// A false native result becomes an ArgumentOutOfRangeException with a fixed message,
			// so callers cannot tell which input made the range search fail.
			if (!ObvoToS_Utils_GetAutoColorDepthRange_Float3D (out Result, FrameInfo, Data, Stride, DropRatio, ReservedRatio)) {
				throw new ArgumentOutOfRangeException ("Get auto color range failed");
			}
			return Result;
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		public unsafe static ColorDepthRangeStruct GetAutoColorDepthRange (
			HeadPackStructType FrameInfo, DataPointFloat3DStruct[] Data, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			// Array variant that pins Data for the duration of the native call.
			fixed (DataPointFloat3DStruct* Ptr = Data) {
				return GetAutoColorDepthRange (FrameInfo, Ptr, Stride, DropRatio, ReservedRatio);
			}
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="Result"></param>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		private unsafe static bool GetAutoColorDepthRange_Fix3D (
			out ColorDepthRangeStruct Result, HeadPackStructType FrameInfo, DataPointFix3DStruct* Data, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			// Thin wrapper that keeps the native boolean for fixed-point data.
			return ObvoToS_Utils_GetAutoColorDepthRange_Fix3D (out Result, FrameInfo, Data, Stride, DropRatio, ReservedRatio);
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		public unsafe static ColorDepthRangeStruct GetAutoColorDepthRange (
			HeadPackStructType FrameInfo, DataPointFix3DStruct* Data, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			ColorDepthRangeStruct Result;
			// Same failure handling as the float overload: a false result throws.
			if (!ObvoToS_Utils_GetAutoColorDepthRange_Fix3D (out Result, FrameInfo, Data, Stride, DropRatio, ReservedRatio)) {
				throw new ArgumentOutOfRangeException ("Get auto color range failed");
			}
			return Result;
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		public unsafe static ColorDepthRangeStruct GetAutoColorDepthRange (
			HeadPackStructType FrameInfo, DataPointFix3DStruct[] Data, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			// Array variant that pins Data for the duration of the native call.
			fixed (DataPointFix3DStruct* Ptr = Data) {
				return GetAutoColorDepthRange (FrameInfo, Ptr, Stride, DropRatio, ReservedRatio);
			}
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="Result"></param>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		private unsafe static bool GetAutoColorDepthRange_ZMap (
			out ColorDepthRangeStruct Result, HeadPackStructType FrameInfo, DataPointFixZMapStruct* Data, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			// Thin wrapper that keeps the native boolean for ZMap data.
			return ObvoToS_Utils_GetAutoColorDepthRange_ZMap (out Result, FrameInfo, Data, Stride, DropRatio, ReservedRatio);
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		public unsafe static ColorDepthRangeStruct GetAutoColorDepthRange (
			HeadPackStructType FrameInfo, DataPointFixZMapStruct* Data, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			ColorDepthRangeStruct Result;
			// Same failure handling as the float overload: a false result throws.
			if (!ObvoToS_Utils_GetAutoColorDepthRange_ZMap (out Result, FrameInfo, Data, Stride, DropRatio, ReservedRatio)) {
				throw new ArgumentOutOfRangeException ("Get auto color range failed");
			}
			return Result;
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Data"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		public unsafe static ColorDepthRangeStruct GetAutoColorDepthRange (
			HeadPackStructType FrameInfo, DataPointFixZMapStruct[] Data, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			// Array variant that pins Data for the duration of the native call.
			fixed (DataPointFixZMapStruct* Ptr = Data) {
				return GetAutoColorDepthRange (FrameInfo, Ptr, Stride, DropRatio, ReservedRatio);
			}
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="Result"></param>
		/// <param name="FrameInfo"></param>
		/// <param name="Z"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		private unsafe static bool GetAutoColorDepthRange_ZMapSimple (
			out ColorDepthRangeStruct Result, HeadPackStructType FrameInfo, UInt16* Z, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			// Thin wrapper that keeps the native boolean for bare Z arrays.
			return ObvoToS_Utils_GetAutoColorDepthRange_ZMapSimple (out Result, FrameInfo, Z, Stride, DropRatio, ReservedRatio);
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Z"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		public unsafe static ColorDepthRangeStruct GetAutoColorDepthRange (
			HeadPackStructType FrameInfo, UInt16* Z, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			ColorDepthRangeStruct Result;
			// Same failure handling as the float overload: a false result throws.
			if (!ObvoToS_Utils_GetAutoColorDepthRange_ZMapSimple (out Result, FrameInfo, Z, Stride, DropRatio, ReservedRatio)) {
				throw new ArgumentOutOfRangeException ("Get auto color range failed");
			}
			return Result;
		}
		/// <summary>
		/// 获取最优ColorDepthRange
		/// </summary>
		/// <param name="FrameInfo"></param>
		/// <param name="Z"></param>
		/// <param name="Stride"></param>
		/// <param name="DropRatio"></param>
		/// <param name="ReservedRatio"></param>
		/// <returns></returns>
		public unsafe static ColorDepthRangeStruct GetAutoColorDepthRange (
			HeadPackStructType FrameInfo, UInt16[] Z, Int32 Stride = 3, Single DropRatio = 0.002f, Single ReservedRatio = 0.05f) {
			// Array variant that pins Z for the duration of the native call.
			fixed (UInt16* Ptr = Z) {
				return GetAutoColorDepthRange (FrameInfo, Ptr, Stride, DropRatio, ReservedRatio);
			}
		}
		/// <summary>
		/// Reads a list of software post-process steps from XML. The root element RealtimeSettings
		/// carries PostProcessListCount, and the items are child elements named
		/// PostProcessListItem0, PostProcessListItem1 and so on. Each item's PostProcessType picks
		/// a fixed Param length and attribute order, and unmatched types are skipped. Any failure,
		/// such as a missing file, root, item or attribute, ends parsing and returns the steps read
		/// so far.
		/// </summary>
		public static List<SoftwarePostProcessSetting> LoadPostProcessFile (String FileName) {

			List<SoftwarePostProcessSetting> PostProcessSettingsList = new List<SoftwarePostProcessSetting> ();

			// Tracked so that the catch block closes the reader only if Create succeeded.
			XmlReader XmlReader = null;
			Boolean XmlReaderIsOpened = false;

			try {

				XmlDocument Doc = new XmlDocument ();
				XmlReaderSettings Settings = new XmlReaderSettings ();
				Settings.IgnoreComments = true;
				// CloseInput makes closing the reader close the underlying file as well.
				Settings.CloseInput = true;
				// If the file cannot be opened, Create throws before the flag is set, and an empty
				// list is returned.
				XmlReader = XmlReader.Create (FileName, Settings);
				XmlReaderIsOpened = true;

				Doc.Load (XmlReader);
				// SelectSingleNode with a bare name only matches a document element called
				// RealtimeSettings. If it is missing, Root is null, the attribute read throws and
				// an empty list is returned.
				XmlElement Root = (XmlElement)Doc.SelectSingleNode ("RealtimeSettings");

				PostProcessSettingsList.Clear ();

				// The count is read from the file. An item element that is missing makes the cast
				// yield null, and the next attribute read throws, which ends parsing.
				Int32 Count = Int32.Parse (Root.GetAttribute ("PostProcessListCount"));
				for (Int32 i = 0; i < Count; i++) {

					// Each item is looked up by name with its index appended, so items must be
					// numbered from 0 with no gaps.
					XmlElement CurrentElem = (XmlElement)Root.SelectSingleNode ("PostProcessListItem" + i.ToString ());
					if (CurrentElem.GetAttribute ("PostProcessType") == "RangeCheck") {
						SoftwarePostProcessSetting SoftSetting;
						SoftSetting.Type = SoftwarePostProcessType.RangeCheck;
						// Param is positional, and the slot numbers below are the only record of
						// which attribute goes where, so reordering them changes what each slot
						// means.
						SoftSetting.Param = new Single[32];

						// Single.Parse without a culture uses the current thread's culture, so the
						// decimal separators in the file must match it.
						SoftSetting.Param [0] = Single.Parse (CurrentElem.GetAttribute ("CircleCenterX"));
						SoftSetting.Param [1] = Single.Parse (CurrentElem.GetAttribute ("CircleCenterY"));
						SoftSetting.Param [2] = Single.Parse (CurrentElem.GetAttribute ("InnerCircleRadius"));
						SoftSetting.Param [3] = Single.Parse (CurrentElem.GetAttribute ("OuterCircleRadius"));
						SoftSetting.Param [4] = Single.Parse (CurrentElem.GetAttribute ("XMin"));
						SoftSetting.Param [5] = Single.Parse (CurrentElem.GetAttribute ("XMax"));
						SoftSetting.Param [6] = Single.Parse (CurrentElem.GetAttribute ("YMin"));
						SoftSetting.Param [7] = Single.Parse (CurrentElem.GetAttribute ("YMax"));
						SoftSetting.Param [8] = Single.Parse (CurrentElem.GetAttribute ("ZMin"));
						SoftSetting.Param [9] = Single.Parse (CurrentElem.GetAttribute ("ZMax"));
						SoftSetting.Param [10] = Single.Parse (CurrentElem.GetAttribute ("RecCenterX"));
						SoftSetting.Param [11] = Single.Parse (CurrentElem.GetAttribute ("RecCenterY"));
						SoftSetting.Param [12] = Single.Parse (CurrentElem.GetAttribute ("InnerRecWidth"));
						SoftSetting.Param [13] = Single.Parse (CurrentElem.GetAttribute ("InnerRecHeight"));
						SoftSetting.Param [14] = Single.Parse (CurrentElem.GetAttribute ("OuterRecWidth"));
						SoftSetting.Param [15] = Single.Parse (CurrentElem.GetAttribute ("OuterRecHeight"));
						SoftSetting.Param [16] = Single.Parse (CurrentElem.GetAttribute ("RingEndRectCenterX"));
						SoftSetting.Param [17] = Single.Parse (CurrentElem.GetAttribute ("RingEndRectCenterY"));
						SoftSetting.Param [18] = Single.Parse (CurrentElem.GetAttribute ("RingEndRectWidth"));
						SoftSetting.Param [19] = Single.Parse (CurrentElem.GetAttribute ("RingEndRectOuterR"));
						SoftSetting.Param [20] = Single.Parse (CurrentElem.GetAttribute ("RingEndRectInnerR"));
						SoftSetting.Param [21] = Single.Parse (CurrentElem.GetAttribute ("RingEndRectAngle"));
						SoftSetting.Param [22] = Single.Parse (CurrentElem.GetAttribute ("RangeCheckType"));
						SoftSetting.Param [23] = Single.Parse (CurrentElem.GetAttribute ("PlaneNormalX"));
						SoftSetting.Param [24] = Single.Parse (CurrentElem.GetAttribute ("PlaneNormalY"));
						SoftSetting.Param [25] = Single.Parse (CurrentElem.GetAttribute ("PlaneNormalZ"));
						SoftSetting.Param [26] = Single.Parse (CurrentElem.GetAttribute ("PlaneMeanX"));
						SoftSetting.Param [27] = Single.Parse (CurrentElem.GetAttribute ("PlaneMeanY"));
						SoftSetting.Param [28] = Single.Parse (CurrentElem.GetAttribute ("PlaneMeanZ"));
						SoftSetting.Param [29] = Single.Parse (CurrentElem.GetAttribute ("DistanceMin"));
						SoftSetting.Param [30] = Single.Parse (CurrentElem.GetAttribute ("DistanceMax"));
						SoftSetting.Param [31] = Single.Parse (CurrentElem.GetAttribute ("UseReferencePlane"));
						PostProcessSettingsList.Add (SoftSetting);
					}  else if (CurrentElem.GetAttribute ("PostProcessType") == "RemoveBurrs") {
						SoftwarePostProcessSetting SoftSetting;
						SoftSetting.Type = SoftwarePostProcessType.RemoveBurrs;
						SoftSetting.Param = new Single[9];
						// Integer attributes are parsed as UInt32 and stored as floats. Negative
						// text fails to parse and ends the whole load.
						SoftSetting.Param [0] = UInt32.Parse (CurrentElem.GetAttribute ("WinSize"));
						SoftSetting.Param [1] = UInt32.Parse (CurrentElem.GetAttribute ("WinSize2"));
						SoftSetting.Param [2] = UInt32.Parse (CurrentElem.GetAttribute ("SlopeLevel"));
						SoftSetting.Param [3] = UInt32.Parse (CurrentElem.GetAttribute ("NeighborCloseLevel"));
						SoftSetting.Param [4] = UInt32.Parse (CurrentElem.GetAttribute ("NeighborNumLevel"));
						SoftSetting.Param [5] = UInt32.Parse (CurrentElem.GetAttribute ("EdgeSuppressLevel"));
						SoftSetting.Param [6] = UInt32.Parse (CurrentElem.GetAttribute ("EnableGPU"));
						SoftSetting.Param [7] = UInt32.Parse (CurrentElem.GetAttribute ("GPUGridSize"));
						SoftSetting.Param [8] = UInt32.Parse (CurrentElem.GetAttribute ("GPUBlockSize"));
						PostProcessSettingsList.Add (SoftSetting);
					} else if (CurrentElem.GetAttribute ("PostProcessType") == "Mend") {
						SoftwarePostProcessSetting SoftSetting;
						SoftSetting.Type = SoftwarePostProcessType.Mend;
						SoftSetting.Param = new Single[6];
						SoftSetting.Param [0] = UInt32.Parse (CurrentElem.GetAttribute ("WinSize"));
						SoftSetting.Param [1] = UInt32.Parse (CurrentElem.GetAttribute ("Method"));
						SoftSetting.Param [2] = UInt32.Parse (CurrentElem.GetAttribute ("EnableGPU"));
						SoftSetting.Param [3] = UInt32.Parse (CurrentElem.GetAttribute ("GPUGridSize"));
						SoftSetting.Param [4] = UInt32.Parse (CurrentElem.GetAttribute ("GPUBlockSize"));
						SoftSetting.Param [5] = UInt32.Parse (CurrentElem.GetAttribute ("WinSize2"));
						PostProcessSettingsList.Add (SoftSetting);
					} else if (CurrentElem.GetAttribute ("PostProcessType") == "Filtrate") {
						SoftwarePostProcessSetting SoftSetting;
						SoftSetting.Type = SoftwarePostProcessType.Filtrate;
						SoftSetting.Param = new Single[7];
						SoftSetting.Param [0] = UInt32.Parse (CurrentElem.GetAttribute ("WinSize"));
						SoftSetting.Param [1] = UInt32.Parse (CurrentElem.GetAttribute ("NeighborCloseLevel"));
						SoftSetting.Param [2] = UInt32.Parse (CurrentElem.GetAttribute ("NeighborNumLevel"));
						SoftSetting.Param [3] = UInt32.Parse (CurrentElem.GetAttribute ("FiltrateMendPointOnly"));
						SoftSetting.Param [4] = UInt32.Parse (CurrentElem.GetAttribute ("EnableGPU"));
						SoftSetting.Param [5] = UInt32.Parse (CurrentElem.GetAttribute ("GPUGridSize"));
						SoftSetting.Param [6] = UInt32.Parse (CurrentElem.GetAttribute ("GPUBlockSize"));
						PostProcessSettingsList.Add (SoftSetting);
					} else if (CurrentElem.GetAttribute ("PostProcessType") == "Spi") {
						SoftwarePostProcessSetting SoftSetting;
						SoftSetting.Type = SoftwarePostProcessType.Spi;
						SoftSetting.Param = new Single[16];
						SoftSetting.Param [0] = Single.Parse (CurrentElem.GetAttribute ("Op1CloseKernelSize"));
						SoftSetting.Param [1] = Single.Parse (CurrentElem.GetAttribute ("Op2OpenKernelSize"));
						SoftSetting.Param [2] = Single.Parse (CurrentElem.GetAttribute ("Op3DilateKernelSize"));
						SoftSetting.Param [3] = Single.Parse (CurrentElem.GetAttribute ("SolderOffsetParam1"));
						SoftSetting.Param [4] = Single.Parse (CurrentElem.GetAttribute ("SolderOffsetParam2"));
						SoftSetting.Param [5] = UInt32.Parse (CurrentElem.GetAttribute ("OffsetMode"));
						// Int32 parsing accepts negative values here, unlike the UInt32 fields
						// around it.
						SoftSetting.Param [6] = Int32.Parse (CurrentElem.GetAttribute ("BoardFilterSize"));
						SoftSetting.Param [7] = Int32.Parse (CurrentElem.GetAttribute ("SolderFilterSize"));
						SoftSetting.Param [8] = UInt32.Parse (CurrentElem.GetAttribute ("Hist2DChannelIndex1"));
						SoftSetting.Param [9] = UInt32.Parse (CurrentElem.GetAttribute ("Hist2DChannelIndex2"));
						SoftSetting.Param [10] = UInt32.Parse (CurrentElem.GetAttribute ("MinNeighborCount"));
						SoftSetting.Param [11] = UInt32.Parse (CurrentElem.GetAttribute ("MinMendNeighborCount"));
						SoftSetting.Param [12] = UInt32.Parse (CurrentElem.GetAttribute ("NeighborSize"));
						SoftSetting.Param [13] = UInt32.Parse (CurrentElem.GetAttribute ("EnableGPU"));
						SoftSetting.Param [14] = UInt32.Parse (CurrentElem.GetAttribute ("GPUGridSize"));
						SoftSetting.Param [15] = UInt32.Parse (CurrentElem.GetAttribute ("GPUBlockSize"));
						PostProcessSettingsList.Add (SoftSetting);
					} else if (CurrentElem.GetAttribute ("PostProcessType") == "SpiChannel3") {
						SoftwarePostProcessSetting SoftSetting;
						SoftSetting.Type = SoftwarePostProcessType.SpiChannel3;
						SoftSetting.Param = new Single[22];
						// Byte.Parse limits these fields to 0 through 255, and a larger value ends
						// the load.
						SoftSetting.Param [0] = Byte.Parse (CurrentElem.GetAttribute ("ColorMode"));
						SoftSetting.Param [1] = Byte.Parse (CurrentElem.GetAttribute ("HighThresholdChannel1"));
						SoftSetting.Param [2] = Byte.Parse (CurrentElem.GetAttribute ("HighThresholdChannel2"));
						SoftSetting.Param [3] = Byte.Parse (CurrentElem.GetAttribute ("HighThresholdChannel3"));
						SoftSetting.Param [4] = Byte.Parse (CurrentElem.GetAttribute ("LowThresholdChannel1"));
						SoftSetting.Param [5] = Byte.Parse (CurrentElem.GetAttribute ("LowThresholdChannel2"));
						SoftSetting.Param [6] = Byte.Parse (CurrentElem.GetAttribute ("LowThresholdChannel3"));
						SoftSetting.Param [7] = Single.Parse (CurrentElem.GetAttribute ("Op1CloseKernelSize"));
						SoftSetting.Param [8] = Single.Parse (CurrentElem.GetAttribute ("Op2OpenKernelSize"));
						SoftSetting.Param [9] = Single.Parse (CurrentElem.GetAttribute ("Op3DilateKernelSize"));
						SoftSetting.Param [10] = UInt32.Parse (CurrentElem.GetAttribute ("OffsetMode"));
						SoftSetting.Param [11] = Single.Parse (CurrentElem.GetAttribute ("SolderOffsetParam1"));
						SoftSetting.Param [12] = Single.Parse (CurrentElem.GetAttribute ("SolderOffsetParam2"));
						SoftSetting.Param [13] = Int32.Parse (CurrentElem.GetAttribute ("BoardFilterSize"));
						SoftSetting.Param [14] = Int32.Parse (CurrentElem.GetAttribute ("SolderFilterSize"));
						SoftSetting.Param [15] = UInt32.Parse (CurrentElem.GetAttribute ("MinNeighborCount"));
						SoftSetting.Param [16] = UInt32.Parse (CurrentElem.GetAttribute ("MinMendNeighborCount"));
						SoftSetting.Param [17] = UInt32.Parse (CurrentElem.GetAttribute ("NeighborSize"));
						SoftSetting.Param [18] = UInt32.Parse (CurrentElem.GetAttribute ("EnableGPU"));
						SoftSetting.Param [19] = UInt32.Parse (CurrentElem.GetAttribute ("GPUGridSize"));
						SoftSetting.Param [20] = UInt32.Parse (CurrentElem.GetAttribute ("GPUBlockSize"));
						
						// Only this attribute is optional: if it is missing or unreadable, the
						// slot gets 0.2 and parsing continues.
						try {
							SoftSetting.Param [21] = Single.Parse (CurrentElem.GetAttribute ("MaxSolderHeightThreshould"));
						} catch {
							SoftSetting.Param [21] = 0.2f;
						}

						PostProcessSettingsList.Add (SoftSetting);
					} else if (CurrentElem.GetAttribute ("PostProcessType") == "PlaneCorrection") {
						SoftwarePostProcessSetting SoftSetting;
						SoftSetting.Type = SoftwarePostProcessType.PlaneCorrection;
						SoftSetting.Param = new Single[10];
						// Int16 parsing limits the mark offsets to -32768 through 32767.
						SoftSetting.Param [0] = Int16.Parse (CurrentElem.GetAttribute ("MarkOffsetX"));
						SoftSetting.Param [1] = Int16.Parse (CurrentElem.GetAttribute ("MarkOffsetY"));
						SoftSetting.Param [2] = UInt32.Parse (CurrentElem.GetAttribute ("PlaneRegionGridSize"));
						SoftSetting.Param [3] = Single.Parse (CurrentElem.GetAttribute ("MinPlaneMarkDistanceRatio"));
						SoftSetting.Param [4] = Single.Parse (CurrentElem.GetAttribute ("MinGridMaskDistanceRatio"));
						SoftSetting.Param [5] = Single.Parse (CurrentElem.GetAttribute ("RangeCheckMinZ"));
						SoftSetting.Param [6] = Single.Parse (CurrentElem.GetAttribute ("RangeCheckMaxZ"));
						SoftSetting.Param [7] = UInt32.Parse (CurrentElem.GetAttribute ("OffsetMode"));
						SoftSetting.Param [8] = Single.Parse (CurrentElem.GetAttribute ("SolderOffsetParam1"));
						SoftSetting.Param [9] = Single.Parse (CurrentElem.GetAttribute ("SolderOffsetParam2"));
						PostProcessSettingsList.Add (SoftSetting);
					} else if (CurrentElem.GetAttribute ("PostProcessType") == "MendByFeature") {
						SoftwarePostProcessSetting SoftSetting;
						SoftSetting.Type = SoftwarePostProcessType.MendByFeature;
						SoftSetting.Param = new Single[11];
						SoftSetting.Param [0] = Int32.Parse (CurrentElem.GetAttribute ("FeatureMode"));
						SoftSetting.Param [1] = Int32.Parse (CurrentElem.GetAttribute ("ChannelDiffer1"));
						SoftSetting.Param [2] = Int32.Parse (CurrentElem.GetAttribute ("ChannelDiffer2"));
						SoftSetting.Param [3] = Int32.Parse (CurrentElem.GetAttribute ("ChannelDiffer3"));
						SoftSetting.Param [4] = Single.Parse (CurrentElem.GetAttribute ("ValidPtRate"));
						SoftSetting.Param [5] = Int32.Parse (CurrentElem.GetAttribute ("WinSize"));
						SoftSetting.Param [6] = Single.Parse (CurrentElem.GetAttribute ("HeightLowThreshold"));
						SoftSetting.Param [7] = Single.Parse (CurrentElem.GetAttribute ("HeightHighThreshold"));
						SoftSetting.Param [8] = UInt32.Parse (CurrentElem.GetAttribute ("EnableGPU"));
						SoftSetting.Param [9] = UInt32.Parse (CurrentElem.GetAttribute ("GPUGridSize"));
						SoftSetting.Param [10] = UInt32.Parse (CurrentElem.GetAttribute ("GPUBlockSize"));
						PostProcessSettingsList.Add (SoftSetting);
					} else if (CurrentElem.GetAttribute ("PostProcessType") == "SegmentMedianFilter") {
						SoftwarePostProcessSetting SoftSetting;
						SoftSetting.Type = SoftwarePostProcessType.SegmentMedianFilter;
						SoftSetting.Param = new Single[11];
						SoftSetting.Param [0] = Single.Parse (CurrentElem.GetAttribute ("SegmentLowThreshold"));
						SoftSetting.Param [1] = Single.Parse (CurrentElem.GetAttribute ("SegmentHeightThreshold"));
						SoftSetting.Param [2] = Single.Parse (CurrentElem.GetAttribute ("MinZ"));
						SoftSetting.Param [3] = Single.Parse (CurrentElem.GetAttribute ("MaxZ"));
						SoftSetting.Param [4] = UInt32.Parse (CurrentElem.GetAttribute ("FilterSize"));
						SoftSetting.Param [5] = Single.Parse (CurrentElem.GetAttribute ("TargetPercentage"));
						SoftSetting.Param [6] = Single.Parse (CurrentElem.GetAttribute ("ValidPercentage"));
						SoftSetting.Param [7] = Single.Parse (CurrentElem.GetAttribute ("ZPrecision"));
						SoftSetting.Param [8] = UInt32.Parse (CurrentElem.GetAttribute ("EnableGPU"));
						SoftSetting.Param [9] = UInt32.Parse (CurrentElem.GetAttribute ("GPUGridSize"));
						SoftSetting.Param [10] = UInt32.Parse (CurrentElem.GetAttribute ("GPUBlockSize"));
						PostProcessSettingsList.Add (SoftSetting);
					} else if (CurrentElem.GetAttribute ("PostProcessType") == "MendByRegion") {
						SoftwarePostProcessSetting SoftSetting;
						SoftSetting.Type = SoftwarePostProcessType.MendByRegion;
						SoftSetting.Param = new Single[3];
						SoftSetting.Param [0] = Single.Parse (CurrentElem.GetAttribute ("ValidPointNum"));
						SoftSetting.Param [1] = Single.Parse (CurrentElem.GetAttribute ("MarkOffsetX"));
						SoftSetting.Param [2] = Single.Parse (CurrentElem.GetAttribute ("MarkOffsetY"));
						PostProcessSettingsList.Add (SoftSetting);
					}
				}

				// Closing the reader also closes the file because CloseInput is set.
				XmlReader.Close ();

				return PostProcessSettingsList;
			} catch (Exception) {
				// The partial list is returned instead of an error, so callers cannot tell a short
				// list in the file from a failed read.
				if (XmlReaderIsOpened) XmlReader.Close ();

				return PostProcessSettingsList;
			}

		}

		/// <summary>
		/// Parses a log line whose first two characters are a hexadecimal type and whose next two
		/// are a hexadecimal level. The checks run type first, then level, and the first enabled
		/// filter that matches returns null. A type match whose filter is off still falls through
		/// to the level checks. Example with the defaults: a line starting 02 is dropped and one
		/// starting 0003 is kept.
		/// </summary>
		public static String FilterLog (String logStr, Boolean filterDetailLog = true, Boolean filterOperationLog = false, Boolean filterSystemLog = false,
			Boolean filterInfoLog = false, Boolean filterNoticeLog = false, Boolean filterSuccessLog = false, Boolean filterFailureLog = false) {
			String result = null;
			// A non-hex prefix throws FormatException, and a line shorter than four characters
			// throws, so lines must be well formed.
			int iType = int.Parse (logStr.Substring (0, 2), NumberStyles.HexNumber);
			int iLevel = int.Parse (logStr.Substring (2, 2), NumberStyles.HexNumber);

			if (iType == 2 && filterDetailLog) {
				return result;
			}
			else if (iType == 1 && filterOperationLog) {
				return result;
			}
			else if (iType == 0 && filterSystemLog) {
				return result;
			}
			else if (iLevel == 0 && filterInfoLog) {
				return result;
			}
			else if (iLevel == 1 && filterNoticeLog) {
				return result;
			}
			else if (iLevel == 2 && filterSuccessLog) {
				return result;
			}
			else if (iLevel == 3 && filterFailureLog) {
				return result;
			}
			else {
				// The output is the 12 characters from index 9, then " : ", then everything from
				// index 22 on; characters 4 to 8 and 21 are dropped. Lines shorter than 22
				// characters throw ArgumentOutOfRangeException.
				result = logStr.Substring (9, 12) + " : " + logStr.Substring (22, logStr.Length - 22);
				return result;
			}
			
		}
		/// <summary>
		/// X，Y方向位移，输出灰度图像，平移后空出的区域由生成图像时设备提供的默认值补齐，默认是0
		/// </summary>
		/// <param name="dataFrame"></param>
		/// <param name="xOffset"></param>
		/// <param name="yOffset"></param>
		/// <param name="paddingValue"></param>
		public unsafe static void OffsetGrayData(UnmanagedDataFrameUndefinedStruct dataFrame, int xOffset, int yOffset, byte paddingValue = 0) {
			// Shifts only the gray values of a frame by whole pixels, in place. Destination pixel
			// (i, j) takes the gray of source pixel (i - xOffset, j - yOffset), so positive
			// offsets move the picture right and down. Destinations whose source lies outside the
			// frame get paddingValue. Example: xOffset 2 pads columns 0 and 1 and moves old column
			// 0 to column 2.
			HeadPackDataInfoStructType dataInfo;
			DataFormatType dataFormat;
			UnmanagedDataFrameFloat3DStruct floatDataFrame_Unmanaged = new UnmanagedDataFrameFloat3DStruct();
			UnmanagedDataFrameFix3DStruct fixDataFrame_Unmanaged = new UnmanagedDataFrameFix3DStruct();
			UnmanagedDataFrameFixZMapStruct fixZMapDataFrame_Unmanaged = new UnmanagedDataFrameFixZMapStruct();
			UnmanagedDataFrameFloat3DStruct floatDataFrame_Unmanaged_temp = new UnmanagedDataFrameFloat3DStruct();
			UnmanagedDataFrameFix3DStruct fixDataFrame_Unmanaged_temp = new UnmanagedDataFrameFix3DStruct();
			UnmanagedDataFrameFixZMapStruct fixZMapDataFrame_Unmanaged_temp = new UnmanagedDataFrameFixZMapStruct();

			UnmanagedDataFrame2DStruct DataFrame2D_Unmanaged = new UnmanagedDataFrame2DStruct();
			UnmanagedDataFrame2DStruct DataFrame2D_Unmanaged_Temp = new UnmanagedDataFrame2DStruct();


			dataInfo = dataFrame.FrameInfo.DataInfo;
			dataFormat = dataInfo.DataFormat;

			// Frames without data and FixZMapSimple frames are left unchanged.
			if (dataFrame.Data == null || dataFormat == DataFormatType.FixZMapSimple) {
				return;
			}

			HeadPackStructType FrameInfo = dataFrame.FrameInfo;

			// Reads come from a separate copy, so values that one parallel row writes are never
			// read back as source by another row.
			UnmanagedDataFrameUndefinedStruct copyDataFrame = dataFrame.GetCopy();

			// Only the views for the frame's own format are built. The others stay default, and
			// the loop never touches them.
			if (dataFormat == DataFormatType.Image2D) {
				DataFrame2D_Unmanaged = dataFrame.ToUnmanaged2D();
				DataFrame2D_Unmanaged_Temp = copyDataFrame.ToUnmanaged2D();
			} else if (dataFormat == DataFormatType.FloatPointCloud) {
				floatDataFrame_Unmanaged = dataFrame.ToUnmanagedFloat3D();
				floatDataFrame_Unmanaged_temp = copyDataFrame.ToUnmanagedFloat3D();
			} else if (dataFormat == DataFormatType.FixPointCloud) {
				fixDataFrame_Unmanaged = dataFrame.ToUnmanagedFix3D();
				fixDataFrame_Unmanaged_temp = copyDataFrame.ToUnmanagedFix3D();
			} else if (dataFormat == DataFormatType.FixZMap) {
				fixZMapDataFrame_Unmanaged = dataFrame.ToUnmanagedFixZMap();
				fixZMapDataFrame_Unmanaged_temp = copyDataFrame.ToUnmanagedFixZMap();
			}

            // Rows run in parallel. Each row writes only its own destination indices and reads
            // only from the copy.
            Parallel.For(0, dataInfo.YPixResolution, (j) => {
				for (int i = 0; i < dataInfo.XPixResolution; i++) {
					bool isOutOfRange = false;
					int offsetIndex = (int)(j * dataInfo.XPixResolution + i );
					// Computed for every pixel, but used only when the source lies inside the
					// frame.
					int originalIndex = (int)((j - yOffset) * dataInfo.XPixResolution + i - xOffset);

					if (j - yOffset < 0 || j - yOffset >= dataInfo.YPixResolution || i - xOffset < 0 || i - xOffset >= dataInfo.XPixResolution) {
						isOutOfRange = true;
					}

					if (dataFormat == DataFormatType.Image2D) {
						// Image2D is indexed one byte per pixel here.
						DataFrame2D_Unmanaged.Data[offsetIndex] = isOutOfRange==true? paddingValue: DataFrame2D_Unmanaged_Temp.Data[originalIndex];
					} else if (dataFormat == DataFormatType.FloatPointCloud) {
						floatDataFrame_Unmanaged.Data[offsetIndex].Gray = isOutOfRange == true ? paddingValue : floatDataFrame_Unmanaged_temp.Data[originalIndex].Gray; ;
					} else if (dataFormat == DataFormatType.FixPointCloud) {
						fixDataFrame_Unmanaged.Data[offsetIndex].Gray = isOutOfRange == true ? paddingValue : fixDataFrame_Unmanaged_temp.Data[originalIndex].Gray;
					} else if (dataFormat == DataFormatType.FixZMap) {
						fixZMapDataFrame_Unmanaged.Data[offsetIndex].Gray = isOutOfRange == true ? paddingValue : fixZMapDataFrame_Unmanaged_temp.Data[originalIndex].Gray;
					}
				}
			});

			// Releases the copy made by GetCopy. Parallel.For returns only after every row has
			// finished, so no row still reads from it.
			copyDataFrame.DestroyCopy();

			
		}

		/// <summary>
		/// Subtracts a compensation frame's Z from this frame's Z in place, pixel by pixel,
		/// wherever both pixels are valid. Float points subtract directly. Fixed-point Z is
		/// converted to physical units with each frame's own Z0Pos and ZIncrement, subtracted, and
		/// converted back with the source frame's scale.
		/// </summary>
		public unsafe static void CompensateData(UnmanagedDataFrameUndefinedStruct data, UnmanagedDataFrameUndefinedStruct compensationData) {
			HeadPackStructType FrameInfo = data.FrameInfo;
			Byte* ptr1 = data.Data;
			Byte* ptr2 = compensationData.Data;
			DataFormatType df = FrameInfo.DataInfo.DataFormat;
			bool floatPointCloud = df == DataFormatType.FloatPointCloud ? true : false,
				fixedZMapSimple = df == DataFormatType.FixZMapSimple ? true : false;
			int xPixResolution = FrameInfo.DataInfo.XPixResolution, yPixResolution = FrameInfo.DataInfo.YPixResolution,
				picturePixResolution = xPixResolution * yPixResolution;
			float z0Pos_source = FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos,
				zInc_source = FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement,
				z0Pos_compensate = compensationData.FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos,
				zInc_compensate = compensationData.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
			// Strides and offsets count elements of the pointer type used. Float points are read
			// as groups of 4 floats with Z at element 3, and fixed 3D points as 4 UInt16 with Z at
			// element 3. FixZMap points are 2 UInt16 with Z at element 1, and FixZMapSimple is one
			// UInt16 per pixel. The mask byte is byte 1 of each point, so maskStride is the point
			// size in bytes: 16, 8, 4 or 2.
			int zOffset = df == DataFormatType.FloatPointCloud ? 3 : df == DataFormatType.FixPointCloud ? 3 : df == DataFormatType.FixZMap ? 1 : 0,
				zStride = df == DataFormatType.FloatPointCloud ? 4 : df == DataFormatType.FixPointCloud ? 4 : df == DataFormatType.FixZMap ? 2 : 1,
				maskOffset = 1, maskStride = floatPointCloud == true ? 16 : zStride * 2;
			uint len = (uint)(xPixResolution * yPixResolution * maskStride);

			// All views alias the same buffer, and the format decides which one is read. None is
			// dereferenced before the checks below.
			Byte* maskPtr_source = ptr1;
			UInt16* zFixedPointPtr_source = (UInt16*)ptr1;
			float* zFloatPointPtr_source = (float*)ptr1;

			Byte* maskPtr_compensate = ptr2;
			UInt16* zFixedPointPtr_compensate = (UInt16*)ptr2;
			float* zFloatPointPtr_compensate = (float*)ptr2;
			// Both frames must have data, share format and resolution, and not be Image2D;
			// otherwise nothing changes and no error is raised.
			if (ptr1 == null || ptr2 == null || df != compensationData.FrameInfo.DataInfo.DataFormat ||
				df == DataFormatType.Image2D || xPixResolution != compensationData.FrameInfo.DataInfo.XPixResolution ||
				yPixResolution != compensationData.FrameInfo.DataInfo.YPixResolution) {
				return;
			}
			// Rows run in parallel, and each point is read and written only by its own row, so no
			// locking is needed.
			Parallel.For(0, yPixResolution, (y) => {
				for (int x = 0; x < xPixResolution; x++) {
					int offset = x * zStride + y * zStride * xPixResolution + zOffset;
					int offsetMask = x * maskStride + y * maskStride * xPixResolution + maskOffset;
					if (floatPointCloud) {
						float z0 = zFloatPointPtr_source[offset];
						// A point counts as valid when its low three mask bits are zero.
						bool bMask1 = (maskPtr_source[offsetMask] & 0x07) == 0;

						float z_compensate = zFloatPointPtr_compensate[offset];
						bool bMask2 = (maskPtr_compensate[offsetMask] & 0x07) == 0;

						// If either frame's point is invalid, the original Z is kept.
						if (bMask1 && bMask2) {
							zFloatPointPtr_source[offset] = z0 - z_compensate;
						}
						// Float points are finished here, so the fixed-point path below never sees
						// them.
						continue;
					}
					ushort z0_u16 = zFixedPointPtr_source[offset];
					// FixZMapSimple has no mask byte, so there the raw values 0 and 65535 mark
					// invalid pixels. The other fixed formats use the mask bits, as float points
					// do.
					bool bMask1_u16 = (fixedZMapSimple == true && z0_u16 != 0 && z0_u16 != 65535) || (!fixedZMapSimple && (maskPtr_source[offsetMask] & 0x07) == 0);
					ushort z_compensate_u16 = zFixedPointPtr_compensate[offset];
					bool bMask2_u16 = (fixedZMapSimple == true && z_compensate_u16 != 0 && z_compensate_u16 != 65535) || (!fixedZMapSimple && (maskPtr_compensate[offsetMask] & 0x07) == 0);

					if (bMask1_u16 && bMask2_u16) {
						float z0_f = z0Pos_source + z0_u16 * zInc_source;
						// Example: both frames have Z0Pos 0 and ZIncrement 0.01, the source raw
						// value is 500 (5.0) and the compensation raw value is 100 (1.0). The
						// result is (5.0 - 0 - 1.0 - 0) / 0.01 = 400. The cast to ushort drops any
						// fraction.
						zFixedPointPtr_source[offset] = (ushort)((z0_f - z0Pos_compensate - z_compensate_u16 * zInc_compensate - z0Pos_source) / zInc_source);
					}
				}
			});
		}
		/// <summary>
		/// 求标准差，不考虑NaN
		/// </summary>
		/// <param name="Data"></param>
		/// <returns></returns>
		public static double GetStandardDeviation (double[] Data) {
			// Population standard deviation over the non-NaN values: the squared deviations are
			// divided by the count, not by count minus one. Example: {1, NaN, 3} has mean 2 and
			// squared deviations 1 + 1, so the result is sqrt(2 / 2) = 1. An empty array, or one
			// holding only NaN, makes count 0 and returns NaN.
			int length = Data.Length;
			int count = 0;
			double sum = 0;
			for (int i = 0; i < length; i++) {
				if (!double.IsNaN(Data[i])) {
					count++;
					sum += Data[i];
				}
			}
			double average = sum / (double)count;

			// A second pass is needed because each deviation uses the mean from the first pass.
			double sqrsum = 0;
			for (int i = 0; i < length; i++) {
				if (!double.IsNaN(Data[i])) {
					double temp = Data[i] - average;
					sqrsum += temp * temp;
				}
			}
			double stdev = Math.Sqrt(sqrsum / (double)count);
			return stdev;
		}

		/// <summary>
		/// Creates or truncates FileName and writes one frame to it through
		/// SaveDataFrame_FileStream.
		/// </summary>
		internal unsafe static bool InternalSaveDataFrame(HeadPackStructType FrameInfo, byte* Data, string FileName, float ColorDepthMin = 0, float ColorDepthMax = 0) {
			FileStream fs = null;
			BinaryWriter bw = null;
			try {
				int Size;
				fs = new FileStream(FileName, FileMode.Create);
				// The inner save catches its own errors, so its result is returned as is.
				bool saved = SaveDataFrame_FileStream(fs, FrameInfo, Data, out Size, ColorDepthMin, ColorDepthMax);
                // The inner writer has already closed fs through its BinaryWriter, and closing a
                // closed FileStream again has no effect.
                fs.Close();
                return saved;
            } catch {
				if (bw != null) bw.Close();
				// This catch covers failures to create the file, such as a missing directory or a
				// locked file, and closes the stream if it was opened.
				if (fs != null) fs.Close();
				return false;
			}
		}


		#region 根据相机的像素坐标和一系列高度值，计算投影图像的像素值
		/// <summary>
		/// Maps a camera pixel to the projector pixel that sees the same surface point, assuming
		/// the point lies at height z. Each intrinsic matrix has zero skew, F1 and F2 as pixel
		/// focal lengths and C1 and C2 as the principal point. M1 and M2 are the camera intrinsics
		/// times its rotation and translation, and M3 and M4 are the projector's.
		/// </summary>
		internal static Point3 CalculateProjPixelFromCamPixelAndZ(InternalCalibParam camParam, InternalCalibParam projParam, double uc, double vc, double z) {
			double Fx = camParam.F1, Fy = camParam.F2, Cx = camParam.C1, Cy = camParam.C2, s = 0;
			double Width_Physisc = camParam.F_physical, Height_Physical = camParam.F_physical, dKappa1 = camParam.Kappa;
			double px = Width_Physisc / Fx, py = Height_Physical / Fy;

			Mat3 CamIntr = new Mat3(Fx, s * Fx, Cx, 0, Fy, Cy, 0, 0, 1);
			Mat3 M1 = CamIntr * camParam.R;
			Point3 M2 = CamIntr * camParam.T;
			Mat3 CamIntrInv = CamIntr.Inverse();

			double dFx = projParam.F1, dFy = projParam.F2, dCx = projParam.C1, dCy = projParam.C2, K = 0;
			double Width_physical2 = projParam.F_physical, Height_physical2 = projParam.F_physical, dKappa2 = projParam.Kappa;
			double dpx = Width_physical2 / dFx, dpy = Height_physical2 / dFy;
			Mat3 ProjIntr = new Mat3(dFx, K * dFx, dCx, 0, dFy, dCy, 0, 0, 1);
			Mat3 M3 = ProjIntr * projParam.R;//投影仪旋转矩阵
			Point3 M4 = ProjIntr * projParam.T;//投影仪平移向量

			// For a point (X, Y, z), M1 x (X, Y, z) + M2 equals X times M1's first column plus Y
			// times its second, plus z times its third column plus M2. Folding that z term into
			// the third column gives a 3 x 3 matrix that maps (X, Y, 1) to the camera pixel up to
			// scale.
			Mat3 NormalMatrix = new Mat3(M1.m[0][0], M1.m[0][1], M1.m[0][2] * z + M2[0], M1.m[1][0], M1.m[1][1], M1.m[1][2] * z + M2[1], M1.m[2][0], M1.m[2][1], M1.m[2][2] * z + M2[2]);
			// Inverting that matrix turns the camera pixel back into plane coordinates at height
			// z.
			Mat3 NormalMatrixInv = NormalMatrix.Inverse();

			Point3 CamPixelXYZ = new Point3(uc, vc, 1);
			Point3 NomalXYZ = NormalMatrixInv * CamPixelXYZ;
			// Dividing by the third component removes the projective scale and gives X and Y on
			// the plane. z is then restored as the third coordinate.
			Point3 NomalX = new Point3(NomalXYZ[0] / NomalXYZ[2], NomalXYZ[1] / NomalXYZ[2], z);
			// Projects the recovered 3D point with the projector's combined matrices. The division
			// by the third component below yields the column and row.
			Point3 ProjPixel = M3 * NomalX + M4;

			double Projc = ProjPixel[0] / ProjPixel[2], Projr = ProjPixel[1] / ProjPixel[2];

			// The third component is always 0; only the column and row carry meaning.
			return new Point3(Projc, Projr, 0);
		}
		/// <summary>
		/// Evaluates the same camera pixel at two heights, independently, putting the projector
		/// pixel for zLowerRange in p1 and the one for zUpperRange in p2.
		/// </summary>
		internal static void CalculateProjPixel(InternalCalibParam camParam, InternalCalibParam projParam, double uc, double vc, double zLowerRange, double zUpperRange, out Point3 p1, out Point3 p2) {
			p1 = CalculateProjPixelFromCamPixelAndZ(camParam, projParam, uc, vc, zLowerRange);
			p2 = CalculateProjPixelFromCamPixelAndZ(camParam, projParam, uc, vc, zUpperRange);
		}
		#endregion
	}
}

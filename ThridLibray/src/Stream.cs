/*
 * Wraps a native stream source for one camera and delivers its frames either by polling or by
 * callback. Start picks one of three delivery modes. In the stream-grabber loop the native source
 * calls onGrabbing. In the user loop the caller pulls frames with WaitForOneFrame or
 * WaitForOneShot. In cache mode onGrabbing hands frames to a GrabbingThread, which re-raises
 * ImageGrabbed. onGrabbing tries an unmanaged callback registered with AddGrabbedHandler first,
 * then the cache thread, then ImageGrabbed subscribers. Statistics are read into a layout struct
 * chosen by camera type and copied into one shared result.
 */
using System;
using System.Collections.Generic;

namespace ThridLibray
{
	/// <summary>
	/// m_grabbStart is the local record that Start succeeded. Every Start path sets it and only
	/// Stop clears it, so a second Start returns false until Stop has run.
	/// </summary>
	internal class Stream : IStream, IDisposable
	{
		/// <summary>
		/// Mirrors the native statistics block for camera type 0. Fields are laid out sequentially,
		/// so their order and types must match what getStatisticsInfo writes; only five of them are
		/// copied out.
		/// </summary>
		public struct ST_GIGEStreamStatisticsInfo
		{
			public uint lostPacket;

			public uint resendPacket;

			public uint resendRequest;

			public uint redundantPacket;

			public uint recoveredPacket;

			public uint invalidFormatPacket;

			public uint reserved0;

			public uint reserved1;

			public uint reserved2;

			public uint reserved3;

			public uint imageError;

			public uint lostPacketBlock;

			public uint overrideBlock;

			public uint tooManyConsecutiveResendsBlock;
 
			public uint tooManyLostPacketBlock;

			public uint reserved4;

			public uint missingBlockID;

			public uint reserved5;

			public uint reserved6;

			public uint reserved7;

			public uint reserved8;

			public uint imageReceived;

			public double fps;

			public double bandwidth;

			public uint reserved9;

			public uint reserved10;

			public uint reserved11;

			public uint reserved12;
		}

		/// <summary>
		/// Statistics layout read for camera type 3, with the same sequential-layout rule as the
		/// type-0 struct.
		/// </summary>
		public struct ST_PCIEStreamStatisticsInfo
		{
			public uint imageError;

			public uint lostPacketBlock;

			public uint overrideBlock;

			public uint missingBlockID;

			public uint reserved0;

			public uint reserved1;

			public uint reserved2;

			public uint reserved3;

			public uint reserved4;

			public uint reserved5;

			public uint reserved6;

			public uint reserved7;

			public uint imageReceived;

			public double fps;

			public double bandwidth;

			public uint reserved8;

			public uint reserved9;

			public uint reserved10;

			public uint reserved11;

			public uint reserved12;

			public uint reserved13;

			public uint reserved14;

			public uint reserved15;
		}

		/// <summary>
		/// Statistics layout read for camera type 1, with the same sequential-layout rule as the
		/// type-0 struct.
		/// </summary>
		public struct ST_U3VStreamStatisticsInfo
		{
			public uint imageError;

			public uint lostPacketBlock;

			public uint overrideBlock;

			public uint missingBlockID;

			public uint reserved0;

			public uint reserved1;

			public uint reserved2;

			public uint reserved3;

			public uint reserved4;

			public uint reserved5;

			public uint reserved6;

			public uint reserved7;

			public uint imageReceived;

			public double fps;

			public double bandwidth;

			public uint reserved8;

			public uint reserved9;

			public uint reserved10;

			public uint reserved11;

			public uint reserved12;

			public uint reserved13;

			public uint reserved14;

			public uint reserved15;
		}

		/// <summary>
		/// Created in the constructor and set to null by Dispose; the setters and statistics calls
		/// return false once it is null.
		/// </summary>
		private Melnonex.LConv.CLC_StreamSource m_grabbSource = null;

		private ImageRotateEnum m_RotationAngle;

		/// <summary>
		/// Replaced in the constructor by camera.getType(). getStatisticsInfo only reads statistics
		/// for 0, 1 and 3, so the 255 default or any other value leaves the result untouched.
		/// </summary>
		private int m_nCameraType = 255;

		private Melnonex.LConv.CLC_Camera cam = null;

		private bool m_grabbStart = false;

		/// <summary>
		/// Tells Stop whether onGrabbing was attached and must now be detached. The loop-thread and
		/// cache modes set it, and user mode clears it.
		/// </summary>
		private bool m_UsingLoopThreadHandle = true;

		/// <summary>
		/// While true, onGrabbing forwards frames to m_grabbThread instead of raising ImageGrabbed
		/// itself, unless an unmanaged handler is registered.
		/// </summary>
		private bool m_UsingCacheThread = false;

		private GrabbingThread m_grabbThread = null;

		/// <summary>
		/// Static, so Start in loop-thread mode and Stop serialize against each other across every
		/// Stream instance, not just within one camera.
		/// </summary>
		private static readonly object lockAttach = new object();

		private EventHandler<EventArgs> GrabStarted_I = null;

		private EventHandler<EventArgs> GrabStoped_I = null;

		private StreamStatisticsInfo m_oStreamStatsInfo = new StreamStatisticsInfo();

		private ST_GIGEStreamStatisticsInfo m_oGigeInfo = new ST_GIGEStreamStatisticsInfo();

		private ST_U3VStreamStatisticsInfo m_oU3VInfo = new ST_U3VStreamStatisticsInfo();

		private ST_PCIEStreamStatisticsInfo m_oPCIEInfo = new ST_PCIEStreamStatisticsInfo();

		/// <summary>
		/// When set, this takes priority over every other delivery path in onGrabbing.
		/// </summary>
		private GrabbedDelegate m_ImageGrabDelegate = null;

		/// <summary>
		/// Passed back unchanged as the first argument of m_ImageGrabDelegate.
		/// </summary>
		private IntPtr m_pUmanagedParam = IntPtr.Zero;

		/// <summary>
		/// Reports the local start flag, whereas IsGrabbing asks the native source.
		/// </summary>
		public virtual bool IsStart
		{
			get
			{
				return this.m_grabbStart;
			}
		}

		private bool IsGrabbing
		{
			get
			{
				return this.IsGrab();
			}
		}

		private bool IsOpen
		{
			get
			{
				return this.IsConnected();
			}
		}

		/// <summary>
		/// Add and remove swap the handler list with a compare-exchange loop. If another thread
		/// replaced GrabStarted_I between the read and the exchange, CompareExchange returns the
		/// newer value and the combine is retried on it, so no concurrent subscription is lost.
		/// </summary>
		public event EventHandler<EventArgs> GrabStarted
		{
			add
			{
				EventHandler<EventArgs> eventHandler = this.GrabStarted_I;
				EventHandler<EventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)System.Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.GrabStarted_I, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<EventArgs> eventHandler = this.GrabStarted_I;
				EventHandler<EventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)System.Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.GrabStarted_I, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// Same lock-free retry loop as GrabStarted, applied to GrabStoped_I.
		/// </summary>
		public event EventHandler<EventArgs> GrabStoped
		{
			add
			{
				EventHandler<EventArgs> eventHandler = this.GrabStoped_I;
				EventHandler<EventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)System.Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.GrabStoped_I, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<EventArgs> eventHandler = this.GrabStoped_I;
				EventHandler<EventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)System.Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.GrabStoped_I, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// Both probes return false rather than throw when their native object is missing.
		/// </summary>
		private bool IsGrab()
		{
			bool result = false;
			if (this.m_grabbSource != null)
			{
				result = this.m_grabbSource.isGrabbing();
			}
			return result;
		}

		private bool IsConnected()
		{
			bool result = false;
			if (this.cam != null)
			{
				result = this.cam.isConnected();
			}
			return result;
		}

		/// <summary>
		/// The stream source is created here with 0 as its second argument and is owned by this
		/// object until Dispose. The camera type is captured once and later decides the statistics
		/// layout.
		/// </summary>
		public Stream(Melnonex.LConv.CLC_Camera camera)
		{
			this.m_grabbSource = new Melnonex.LConv.CLC_StreamSource(camera, 0);
			this.m_nCameraType = camera.getType();
			this.cam = camera;
		}

		/// <summary>
		/// Cache mode routes frames from onGrabbing to a GrabbingThread, created on first use,
		/// whose ImageGrabbed is relayed through OnImageGrabbed. Unlike the loop-thread path, this
		/// runs without lockAttach and relies on Start's m_grabbStart check.
		/// </summary>
		private bool GrabbedByCache(long maxImaged, Melnonex.LConv.GrabStrategy strategy)
		{
			if (this.m_grabbThread == null)
			{
				this.m_grabbThread = new GrabbingThread();
			}
			if (!this.m_grabbThread.IsStart)
			{
				this.m_grabbThread.Start();
				this.m_grabbThread.ImageGrabbed += new EventHandler<GrabbedEventArgs>(this.OnImageGrabbed);
			}
			// Set before attaching, so a frame arriving right after startGrabbing is already
			// routed to the thread.
			this.m_UsingCacheThread = true;
			this.m_grabbSource.attachGrabbing(new Melnonex.LConv.GrabbingDelegate(this.onGrabbing));
			bool result;
			// Convert.ToUInt32 throws OverflowException for a negative or too-large maxImaged
			// rather than wrapping it.
			if (this.m_grabbSource.startGrabbing(System.Convert.ToUInt32(maxImaged), strategy))
			{
				// Stop reads this flag to detach the onGrabbing callback attached above.
				this.m_UsingLoopThreadHandle = true;
				this.m_grabbStart = true;
				if (this.GrabStarted_I != null)
				{
					this.GrabStarted_I(this, System.EventArgs.Empty);
				}
				result = true;
			}
			else
			{
				// On failure the callback is detached and the cache flag is cleared, but the
				// worker thread keeps running and stays subscribed.
				this.m_grabbSource.detachGrabbing(new Melnonex.LConv.GrabbingDelegate(this.onGrabbing));
				this.m_UsingCacheThread = false;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Loop-thread mode: the native source calls onGrabbing for each frame. The work runs under
		/// lockAttach and re-checks m_grabbStart, so two threads calling Start together cannot both
		/// attach and start.
		/// </summary>
		private bool GrabbedByLoopThread(long maxImaged, Melnonex.LConv.GrabStrategy strategy)
		{
			object lockObject = null;
			bool lockTaken = false;
			bool result;
			try
			{
				System.Threading.Monitor.Enter(lockObject = Stream.lockAttach, ref lockTaken);
				if (!this.m_grabbStart)
				{
					// The callback is attached before startGrabbing and detached again if starting
					// fails, so a failed Start leaves nothing attached.
					this.m_grabbSource.attachGrabbing(new Melnonex.LConv.GrabbingDelegate(this.onGrabbing));
					bool started = this.m_grabbSource.startGrabbing(System.Convert.ToUInt32(maxImaged), strategy);
					if (!started)
					{
						this.m_grabbSource.detachGrabbing(new Melnonex.LConv.GrabbingDelegate(this.onGrabbing));
					}
					if (started)
					{
						this.m_UsingLoopThreadHandle = true;
						this.m_UsingCacheThread = false;
						this.m_grabbStart = true;
						if (this.GrabStarted_I != null)
						{
							this.GrabStarted_I(this, System.EventArgs.Empty);
						}
						result = true;
						return result;
					}
				}
				result = false;
				return result;
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(lockObject);
				}
			}
		}

		/// <summary>
		/// User mode attaches no callback, so frames must be pulled with WaitForOneFrame or
		/// WaitForOneShot. Clearing m_UsingLoopThreadHandle keeps Stop from detaching a callback
		/// that was never attached.
		/// </summary>
		private bool GrabbedByUser(long maxImaged, Melnonex.LConv.GrabStrategy strategy)
		{
			bool result;
			if (this.m_grabbSource.startGrabbing(System.Convert.ToUInt32(maxImaged), strategy))
			{
				this.m_UsingLoopThreadHandle = false;
				this.m_UsingCacheThread = false;
				this.m_grabbStart = true;
				if (this.GrabStarted_I != null)
				{
					this.GrabStarted_I(this, System.EventArgs.Empty);
				}
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Defaults are maxImages 0, the sequential strategy and the stream-grabber loop; the
		/// overloads below fill in whichever of these they omit.
		/// </summary>
		public virtual bool Start()
		{
			return this.Start(0L, GrabStrategyEnum.grabStrartegySequential, GrabLoop.ProvidedByStreamGrabber);
		}

		public virtual bool Start(long maxImages)
		{
			return this.Start(maxImages, GrabStrategyEnum.grabStrartegySequential, GrabLoop.ProvidedByStreamGrabber);
		}

		public virtual bool Start(GrabStrategyEnum strategy, GrabLoop grabLoopType)
		{
			return this.Start(0L, strategy, grabLoopType);
		}

		/// <summary>
		/// GrabStrategyEnum is cast straight to the native GrabStrategy, so the two enums must keep
		/// matching numeric values. An unknown GrabLoop returns false without touching the source.
		/// </summary>
		public virtual bool Start(long maxImages, GrabStrategyEnum strategy, GrabLoop grabLoopType)
		{
			bool result;
			// Already started: this returns false instead of starting a second time, so Stop must
			// be called first.
			if (this.m_grabbStart)
			{
				result = false;
			}
			else
			{
				GrabLoop grabLoop = grabLoopType;
				switch (grabLoop)
				{
				case GrabLoop.ProvidedByStreamGrabber:
					result = this.GrabbedByLoopThread(maxImages, (Melnonex.LConv.GrabStrategy)strategy);
					break;
				case GrabLoop.ProvidedByUser:
					result = this.GrabbedByUser(maxImages, (Melnonex.LConv.GrabStrategy)strategy);
					break;
				case GrabLoop.ProvidedByGrabberCache:
					result = this.GrabbedByCache(maxImages, (Melnonex.LConv.GrabStrategy)strategy);
					break;
				default:
					result = false;
					break;
				}
			}
			return result;
		}

		public virtual bool Start(GrabLoop grabLoopType)
		{
			return this.Start(0L, GrabStrategyEnum.grabStrartegySequential, grabLoopType);
		}

		/// <summary>
		/// Pulls one frame and hands the native frame itself to FrameRawData without copying pixels
		/// here; this method disposes a frame only when it is invalid.
		/// </summary>
		public virtual bool WaitForOneFrame(out IFrameRawData data, int timeoutMs)
		{
			data = null;
			// With Catcher.bThrowExcption set, a closed device or a source that is not grabbing
			// throws. Otherwise these checks are skipped and only the local start flag below
			// decides.
			if (Catcher.bThrowExcption && !this.IsOpen)
			{
				throw new MyException(ErrString.DeviceNotOpen);
			}
			if (Catcher.bThrowExcption && !this.IsGrabbing)
			{
				throw new MyException(ErrString.StreamNotOpen);
			}
			if (!this.m_grabbStart)
			{
				return false;
			}
			Melnonex.LConv.CLC_Frame cLC_Frame = null;
			// timeoutMs is cast unchecked to uint, so -1 becomes 4294967295. With throwing
			// disabled, a timeout, a null frame and an invalid frame all return false with data
			// left null.
			if (!this.m_grabbSource.getFrame(out cLC_Frame, (uint)timeoutMs))
			{
				if (Catcher.bThrowExcption)
				{
					throw new MyException(ErrString.GetFrameTimeout);
				}
				return false;
			}
			else if (cLC_Frame == null)
			{
				if (Catcher.bThrowExcption)
				{
					throw new MyException(ErrString.FrameNull);
				}
				return false;
			}
			else if (!cLC_Frame.valid())
			{
				cLC_Frame.Dispose();
				if (Catcher.bThrowExcption)
				{
					throw new MyException(ErrString.FrameUnValid);
				}
				return false;
			}
			else
			{
				data = new FrameRawData(cLC_Frame);
				return true;
			}
		}

		/// <summary>
		/// Rotates a one-byte-per-pixel image by a quarter or half turn into a new array. Indexing
		/// assumes rows of exactly srcRaw_Width bytes with no row padding.
		/// </summary>
		public virtual byte[] imageRotate(ImageRotateEnum m_RotationAngle, int srcRaw_Height, int srcRaw_Width, int srcImageSize, byte[] srcFrame, out int dstRaw_Height, out int dstRaw_Width)
		{
			// Size is the height rounded up to a multiple of 4, times the bytes per row. For 480
			// rows of 640 bytes (307200) this is 480*640 = 307200; for 3 rows of 5 bytes it is 4*5
			// = 20, leaving 5 unwritten zero bytes at the end.
			int dstImageSize = (srcRaw_Height + 3) / 4 * 4 * (srcImageSize / srcRaw_Height);
			byte[] dstFrame = new byte[dstImageSize];
			if (m_RotationAngle == ImageRotateEnum.rotation90Degrees)
			{
				dstRaw_Height = srcRaw_Width;
				dstRaw_Width = srcRaw_Height;
				for (int i = 0; i < srcRaw_Height; i++)
				{
					for (int j = 0; j < srcRaw_Width; j++)
					{
						// Quarter turn clockwise: source row i becomes destination column
						// srcRaw_Height-1-i, and destination rows are srcRaw_Height bytes wide.
						// With 2 rows of 3, the top-left pixel lands at index 1, the end of the
						// first row.
						dstFrame[j * srcRaw_Height + srcRaw_Height - 1 - i] = srcFrame[i * srcRaw_Width + j];
					}
				}
			}
			else if (m_RotationAngle == ImageRotateEnum.rotation180Degrees)
			{
				dstRaw_Height = srcRaw_Height;
				dstRaw_Width = srcRaw_Width;
				for (int k = 0; k < srcRaw_Height; k++)
				{
					for (int l = 0; l < srcRaw_Width; l++)
					{
						// Half turn reverses the whole buffer. With 2 rows of 3, index 0 maps to
						// (2-0)*3-0-1 = 5 and index 5 maps to (2-1)*3-2-1 = 0.
						dstFrame[(srcRaw_Height - k) * srcRaw_Width - l - 1] = srcFrame[k * srcRaw_Width + l];
					}
				}
			}
			else if (m_RotationAngle == ImageRotateEnum.rotation270Degrees)
			{
				dstRaw_Height = srcRaw_Width;
				dstRaw_Width = srcRaw_Height;
				for (int m = 0; m < srcRaw_Height; m++)
				{
					for (int n = 0; n < srcRaw_Width; n++)
					{
						// Quarter turn counter-clockwise: source column n becomes destination row
						// srcRaw_Width-1-n. With 2 rows of 3, the top-left pixel lands at
						// (3-1)*2+0 = 4, the start of the last row.
						dstFrame[(srcRaw_Width - 1 - n) * srcRaw_Height + m] = srcFrame[m * srcRaw_Width + n];
					}
				}
			}
			else
			{
				// Any other angle returns the zero-filled buffer with both output sizes set to 0.
				dstRaw_Height = 0;
				dstRaw_Width = 0;
			}
			return dstFrame;
		}

		/// <summary>
		/// Works like WaitForOneFrame, but copies pixels and chunk data into managed objects,
		/// optionally rotates Mono8 images, and disposes the native frame before returning true.
		/// </summary>
		public virtual unsafe bool WaitForOneShot(out IGrabbedRawData data, int timeoutMs)
		{
			data = null;
			if (Catcher.bThrowExcption && !this.IsOpen)
			{
				throw new MyException(ErrString.DeviceNotOpen);
			}
			if (Catcher.bThrowExcption && !this.IsGrabbing)
			{
				throw new MyException(ErrString.StreamNotOpen);
			}
			if (!this.m_grabbStart)
			{
				return false;
			}
			Melnonex.LConv.CLC_Frame cLC_Frame = null;
			if (!this.m_grabbSource.getFrame(out cLC_Frame, (uint)timeoutMs))
			{
				if (Catcher.bThrowExcption)
				{
					throw new MyException(ErrString.GetFrameTimeout);
				}
				return false;
			}
			else if (cLC_Frame == null)
			{
				if (Catcher.bThrowExcption)
				{
					throw new MyException(ErrString.FrameNull);
				}
				return false;
			}
			else if (!cLC_Frame.valid())
			{
				cLC_Frame.Dispose();
				if (Catcher.bThrowExcption)
				{
					throw new MyException(ErrString.FrameUnValid);
				}
				return false;
			}
			else
			{
				int imageSize = (int)cLC_Frame.getImageSize();
				byte[] imageBytes = new byte[imageSize];
				System.IntPtr image = cLC_Frame.getImage();
				// Pixels are copied into a managed array so that the native frame can be disposed
				// before returning.
				System.Runtime.InteropServices.Marshal.Copy(image, imageBytes, 0, imageSize);
				ChunkData chunkData = new ChunkData();
				uint chunkCount = cLC_Frame.getChunkCount();
				// Each chunk's id is written through a pointer to a stack local and its parameter
				// names into a fresh list, then stored in chunkData under its index.
				for (uint chunkIndex = 0u; chunkIndex < chunkCount; chunkIndex += 1u)
				{
					List<string> paramNames = new List<string>();
					uint chunkId;
					cLC_Frame.getChunkDataByIndex(chunkIndex, &chunkId, ref paramNames);
					chunkData.SetChunkData(chunkIndex, chunkId, paramNames);
				}
				GvspPixelFormatType imagePixelFormat = (GvspPixelFormatType)cLC_Frame.getImagePixelFormat();
				// Rotation applies only when an angle is set and the format is Mono8, which
				// matches imageRotate's one-byte-per-pixel indexing. Width and height come back
				// swapped for quarter turns.
				if (m_RotationAngle > ImageRotateEnum.noRotation && imagePixelFormat == GvspPixelFormatType.gvspPixelMono8)
				{
					try
					{
						int dstRaw_Height = 0;
						int dstRaw_Width = 0;
						int srcRaw_Height = System.Convert.ToInt32(cLC_Frame.getImageHeight());
						int srcRaw_Width = System.Convert.ToInt32(cLC_Frame.getImageWidth());
						int srcImageSize = System.Convert.ToInt32(cLC_Frame.getImageSize());
						byte[] rotatedBytes = this.imageRotate(this.m_RotationAngle, srcRaw_Height, srcRaw_Width, srcImageSize, imageBytes, out dstRaw_Height, out dstRaw_Width);
						data = new GrabbedRawData(rotatedBytes, dstRaw_Width, dstRaw_Height, imagePixelFormat, System.Convert.ToInt64(cLC_Frame.getBlockId()), System.Convert.ToInt64(cLC_Frame.getImageTimeStamp()), cLC_Frame.getImagePaddingX(), cLC_Frame.getImagePaddingY(), cLC_Frame.getImageRecvFrameTime(), chunkData);
					}
					catch
					{
					}
				}
				else
				{
					data = new GrabbedRawData(imageBytes, System.Convert.ToInt32(cLC_Frame.getImageWidth()), System.Convert.ToInt32(cLC_Frame.getImageHeight()), (GvspPixelFormatType)cLC_Frame.getImagePixelFormat(), System.Convert.ToInt64(cLC_Frame.getBlockId()), System.Convert.ToInt64(cLC_Frame.getImageTimeStamp()), cLC_Frame.getImagePaddingX(), cLC_Frame.getImagePaddingY(), cLC_Frame.getImageRecvFrameTime(), chunkData);
				}
				cLC_Frame.Dispose();
				return true;
			}
		}

		/// <summary>
		/// Under lockAttach, this detaches onGrabbing when a callback mode attached it, then stops
		/// the source. The flags are cleared and GrabStoped is raised only if stopGrabbing
		/// succeeds; the method returns false when not started.
		/// </summary>
		public virtual bool Stop()
		{
			object lockObject = null;
			bool lockTaken = false;
			bool result;
			try
			{
				System.Threading.Monitor.Enter(lockObject = Stream.lockAttach, ref lockTaken);
				if (this.m_grabbStart)
				{
					if (this.m_UsingLoopThreadHandle)
					{
						this.m_grabbSource.detachGrabbing(new Melnonex.LConv.GrabbingDelegate(this.onGrabbing));
					}
					if (this.m_grabbSource.stopGrabbing())
					{
						this.m_grabbStart = false;
						this.m_UsingCacheThread = false;
						this.m_UsingLoopThreadHandle = false;
						if (this.GrabStoped_I != null)
						{
							this.GrabStoped_I(this, System.EventArgs.Empty);
						}
						result = true;
						return result;
					}
				}
				result = false;
				return result;
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(lockObject);
				}
			}
		}

		/// <summary>
		/// Registers an unmanaged callback in place of the managed events. Once set, onGrabbing
		/// calls it with pParam and the raw image pointer, size, width and height instead of using
		/// ImageGrabbed or the cache thread. Conversion failures are reported through Catcher.Show
		/// rather than thrown.
		/// </summary>
		public virtual void AddGrabbedHandler(IntPtr pHandle, IntPtr pParam)
		{
			try
			{
				GrabbedDelegate grabbedDelegate = (GrabbedDelegate)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pHandle, typeof(GrabbedDelegate));
				if (grabbedDelegate != null)
				{
					this.m_ImageGrabDelegate = new GrabbedDelegate(grabbedDelegate.Invoke);
				}
				this.m_pUmanagedParam = pParam;
			}
			catch (System.Exception ex)
			{
				Catcher.Show(ex);
			}
		}

		/// <summary>
		/// Null until a cache-mode Start first creates the thread.
		/// </summary>
		public virtual IGrabbingThread GrabbingThread
		{
			get
			{
				return this.m_grabbThread;
			}
		}

		/// <summary>
		/// Pointer version of the array rotation. It allocates dstImageSize bytes with
		/// AllocHGlobal, fills them with the same index mapping and returns the block, which the
		/// caller must release with FreeHGlobal. dstImageSize must be at least
		/// srcRaw_Height*srcRaw_Width bytes, because that many bytes are written.
		/// </summary>
		public unsafe virtual IntPtr imageRotate(ImageRotateEnum m_RotationAngle, int dstImageSize, int srcRaw_Height, int srcRaw_Width, IntPtr srcFrame, out int dstRaw_Height, out int dstRaw_Width)
		{
			IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(dstImageSize);
			byte* ptr = (byte*)(void*)intPtr;
			byte* ptr2 = (byte*)(void*)srcFrame;
			if (m_RotationAngle == ImageRotateEnum.rotation90Degrees)
			{
				dstRaw_Height = srcRaw_Width;
				dstRaw_Width = srcRaw_Height;
				for (int i = 0; i < srcRaw_Height; i++)
				{
					for (int j = 0; j < srcRaw_Width; j++)
					{
						*(ptr + (j * srcRaw_Height + srcRaw_Height - 1 - i)) = ptr2[i * srcRaw_Width + j];
					}
				}
			}
			else if (m_RotationAngle == ImageRotateEnum.rotation180Degrees)
			{
				dstRaw_Height = srcRaw_Height;
				dstRaw_Width = srcRaw_Width;
				for (int k = 0; k < srcRaw_Height; k++)
				{
					for (int l = 0; l < srcRaw_Width; l++)
					{
						*(ptr + ((srcRaw_Height - k) * srcRaw_Width - l - 1)) = ptr2[k * srcRaw_Width + l];
					}
				}
			}
			else if (m_RotationAngle == ImageRotateEnum.rotation270Degrees)
			{
				dstRaw_Height = srcRaw_Width;
				dstRaw_Width = srcRaw_Height;
				for (int m = 0; m < srcRaw_Height; m++)
				{
					for (int n = 0; n < srcRaw_Width; n++)
					{
						*(ptr + ((srcRaw_Width - 1 - n) * srcRaw_Height + m)) = ptr2[m * srcRaw_Width + n];
					}
				}
			}
			else
			{
				dstRaw_Height = 0;
				dstRaw_Width = 0;
			}
			return intPtr;
		}

		/// <summary>
		/// Native callback for each frame in loop-thread and cache modes. It picks one target in
		/// priority order: the unmanaged handler, the cache thread, then ImageGrabbed subscribers;
		/// with none of them the frame is only disposed. Exceptions from any target go to
		/// Catcher.Show, and the frame is disposed in finally whichever branch ran.
		/// </summary>
		private unsafe void onGrabbing(ref Melnonex.LConv.CLC_Frame frame)
		{
			// The handlers are read once, so a concurrent remove cannot leave the call below null.
			EventHandler<GrabbedEventArgs> imageGrabbed = this.ImageGrabbed_I;
			try
			{
				if (this.m_ImageGrabDelegate != null)
				{
					this.m_ImageGrabDelegate(this.m_pUmanagedParam, frame.getImage(), (int)frame.getImageSize(), (int)frame.getImageWidth(), (int)frame.getImageHeight());
				}
				else if (this.m_UsingCacheThread && this.m_grabbThread != null)
				{
					this.m_grabbThread.Schedule(ref frame);
				}
				else if (imageGrabbed != null)
				{
					// Chunk metadata is collected only for the event path; the unmanaged handler
					// gets the bare image pointer.
					ChunkData chunkData = new ChunkData();
					uint chunkCount = frame.getChunkCount();
					for (uint chunkIndex = 0u; chunkIndex < chunkCount; chunkIndex += 1u)
					{
						List<string> paramNames = new List<string>();
						uint chunkId;
						frame.getChunkDataByIndex(chunkIndex, &chunkId, ref paramNames);
						chunkData.SetChunkData(chunkIndex, chunkId, paramNames);
					}
					IntPtr intPtr = IntPtr.Zero;
					GvspPixelFormatType imagePixelFormat = (GvspPixelFormatType)frame.getImagePixelFormat();
					if (this.m_RotationAngle > ImageRotateEnum.noRotation && imagePixelFormat == GvspPixelFormatType.gvspPixelMono8)
					{
						try
						{
							int dstRaw_Height = 0;
							int dstRaw_Width = 0;
							int srcRaw_Height = System.Convert.ToInt32(frame.getImageHeight());
							int srcRaw_Width = System.Convert.ToInt32(frame.getImageWidth());
							int srcImageSize = System.Convert.ToInt32(frame.getImageSize());
							// Uses the same padded size formula as the array rotation: height
							// rounded up to a multiple of 4, times bytes per row.
							int dstImageSize = (srcRaw_Height + 3) / 4 * 4 * (srcImageSize / srcRaw_Height);
							try
							{
								// Handlers run synchronously inside this call with data pointing
								// at the rotated block, which is freed in finally as soon as they
								// return.
								intPtr = imageRotate(this.m_RotationAngle, dstImageSize, srcRaw_Height, srcRaw_Width, frame.getImage(), out dstRaw_Height, out dstRaw_Width);
								imageGrabbed(this, new GrabbedEventArgs(new GrabbedRawData(intPtr, dstImageSize, dstRaw_Width, dstRaw_Height, imagePixelFormat, System.Convert.ToInt64(frame.getBlockId()), System.Convert.ToInt64(frame.getImageTimeStamp()), frame.getImagePaddingX(), frame.getImagePaddingY(), frame.getImageRecvFrameTime(), chunkData)));
							}
							finally
							{
								System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr);
							}
						}
						catch
						{
						}
					}
					else
					{
						// Unrotated frames are passed straight from the native image pointer, and
						// the frame is disposed after the handlers return.
						imageGrabbed(this, new GrabbedEventArgs(new GrabbedRawData(frame.getImage(), System.Convert.ToInt32(frame.getImageSize()), System.Convert.ToInt32(frame.getImageWidth()), System.Convert.ToInt32(frame.getImageHeight()), (GvspPixelFormatType)frame.getImagePixelFormat(), System.Convert.ToInt64(frame.getBlockId()), System.Convert.ToInt64(frame.getImageTimeStamp()), frame.getImagePaddingX(), frame.getImagePaddingY(), frame.getImageRecvFrameTime(), chunkData)));
					}
				}
			}
			catch (System.Exception e)
			{
				Catcher.Show(e);
			}
			finally
			{
				frame.Dispose();
			}
		}

		/// <summary>
		/// Backing list for ImageGrabbed; onGrabbing and OnImageGrabbed read it into a local before
		/// invoking it.
		/// </summary>
		private EventHandler<GrabbedEventArgs> ImageGrabbed_I = null;

		/// <summary>
		/// Same lock-free compare-exchange retry loop as GrabStarted, applied to ImageGrabbed_I.
		/// </summary>
		public event EventHandler<GrabbedEventArgs> ImageGrabbed
		{
			add
			{
				EventHandler<GrabbedEventArgs> eventHandler = this.ImageGrabbed_I;
				EventHandler<GrabbedEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<GrabbedEventArgs> value2 = (EventHandler<GrabbedEventArgs>)System.Delegate.Combine(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<GrabbedEventArgs>>(ref this.ImageGrabbed_I, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<GrabbedEventArgs> eventHandler = this.ImageGrabbed_I;
				EventHandler<GrabbedEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<GrabbedEventArgs> value2 = (EventHandler<GrabbedEventArgs>)System.Delegate.Remove(eventHandler2, value);
					eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<GrabbedEventArgs>>(ref this.ImageGrabbed_I, value2, eventHandler2);
				}
				while ((object)eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// Relays frames from the cache thread to ImageGrabbed subscribers, with this Stream rather
		/// than the thread as sender.
		/// </summary>
		private void OnImageGrabbed(object sender, GrabbedEventArgs e)
		{
			EventHandler<GrabbedEventArgs> imageGrabbed = this.ImageGrabbed_I;
			if (imageGrabbed != null)
			{
				imageGrabbed(this, e);
			}
		}

		/// <summary>
		/// The buffer count, like the three packet settings below, is meant to be set before
		/// grabbing. With throwing enabled, a closed device or a running stream throws; otherwise
		/// the call goes straight to the native source. Convert.ToUInt32 throws for a negative
		/// value, and a disposed stream returns false.
		/// </summary>
		public virtual bool SetBufferCount(int nCount)
		{
			if (Catcher.bThrowExcption && !this.IsOpen)
			{
				throw new MyException(ErrString.DeviceNotOpen);
			}
			if (Catcher.bThrowExcption && this.IsGrabbing)
			{
				throw new MyException(ErrString.StreamAlreadyOpen);
			}
			return this.m_grabbSource != null && this.m_grabbSource.setBufferCount(System.Convert.ToUInt32(nCount));
		}

		public virtual bool setInterPacketTimeout(int nTimeout)
		{
			if (Catcher.bThrowExcption && !this.IsOpen)
			{
				throw new MyException(ErrString.DeviceNotOpen);
			}
			if (Catcher.bThrowExcption && this.IsGrabbing)
			{
				throw new MyException(ErrString.StreamAlreadyOpen);
			}
			return this.m_grabbSource != null && this.m_grabbSource.setInterPacketTimeout(System.Convert.ToUInt32(nTimeout));
		}

		public virtual bool setSingleResendMaxPacketNum(int nMaxPacketNum)
		{
			if (Catcher.bThrowExcption && !this.IsOpen)
			{
				throw new MyException(ErrString.DeviceNotOpen);
			}
			if (Catcher.bThrowExcption && this.IsGrabbing)
			{
				throw new MyException(ErrString.StreamAlreadyOpen);
			}
			return this.m_grabbSource != null && this.m_grabbSource.setSingleResendMaxPacketNum(System.Convert.ToUInt32(nMaxPacketNum));
		}

		public virtual bool setMaxLostPacketNum(int nMaxLostPacketNum)
		{
			if (Catcher.bThrowExcption && !this.IsOpen)
			{
				throw new MyException(ErrString.DeviceNotOpen);
			}
			if (Catcher.bThrowExcption && this.IsGrabbing)
			{
				throw new MyException(ErrString.StreamAlreadyOpen);
			}
			return this.m_grabbSource != null && this.m_grabbSource.setMaxLostPacketNum(System.Convert.ToUInt32(nMaxLostPacketNum));
		}

		/// <summary>
		/// Fills the shared m_oStreamStatsInfo from the native block whose layout matches the
		/// camera type, copying image count, bandwidth, fps, lost-packet blocks and image errors.
		/// If the native call fails or the type is not 0, 1 or 3, the previously stored values are
		/// returned unchanged.
		/// </summary>
		public virtual IStreamStatisticsInfo getStatisticsInfo()
		{
			bool succeeded = false;
			if (Catcher.bThrowExcption && !this.IsOpen)
			{
				throw new MyException(ErrString.DeviceNotOpen);
			}
			if (this.m_grabbSource != null)
			{
				IntPtr intPtr = IntPtr.Zero;
				if (this.m_nCameraType == 0)
				{
					// The native call writes into an unmanaged buffer sized for the layout, and
					// PtrToStructure then copies it into the struct field.
					intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(this.m_oGigeInfo));
					succeeded = this.m_grabbSource.getStatisticsInfo(intPtr);
					if (succeeded)
					{
						this.m_oGigeInfo = (ST_GIGEStreamStatisticsInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(intPtr, typeof(ST_GIGEStreamStatisticsInfo));
						this.m_oStreamStatsInfo.ImageReceived = this.m_oGigeInfo.imageReceived;
						this.m_oStreamStatsInfo.Bandwidth = this.m_oGigeInfo.bandwidth;
						this.m_oStreamStatsInfo.Fps = this.m_oGigeInfo.fps;
						this.m_oStreamStatsInfo.LostPacketBlock = this.m_oGigeInfo.lostPacketBlock;
						this.m_oStreamStatsInfo.ImageError = this.m_oGigeInfo.imageError;
					}
				}
				else if (this.m_nCameraType == 1)
				{
					intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(this.m_oU3VInfo));
					succeeded = this.m_grabbSource.getStatisticsInfo(intPtr);
					if (succeeded)
					{
						this.m_oU3VInfo = (ST_U3VStreamStatisticsInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(intPtr, typeof(ST_U3VStreamStatisticsInfo));
						this.m_oStreamStatsInfo.ImageReceived = this.m_oU3VInfo.imageReceived;
						this.m_oStreamStatsInfo.Bandwidth = this.m_oU3VInfo.bandwidth;
						this.m_oStreamStatsInfo.Fps = this.m_oU3VInfo.fps;
						this.m_oStreamStatsInfo.LostPacketBlock = this.m_oU3VInfo.lostPacketBlock;
						this.m_oStreamStatsInfo.ImageError = this.m_oU3VInfo.imageError;
					}
				}
				else if (this.m_nCameraType == 3)
				{
					intPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(this.m_oPCIEInfo));
					succeeded = this.m_grabbSource.getStatisticsInfo(intPtr);
					if (succeeded)
					{
						this.m_oPCIEInfo = (ST_PCIEStreamStatisticsInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(intPtr, typeof(ST_PCIEStreamStatisticsInfo));
						this.m_oStreamStatsInfo.ImageReceived = this.m_oPCIEInfo.imageReceived;
						this.m_oStreamStatsInfo.Bandwidth = this.m_oPCIEInfo.bandwidth;
						this.m_oStreamStatsInfo.Fps = this.m_oPCIEInfo.fps;
						this.m_oStreamStatsInfo.LostPacketBlock = this.m_oPCIEInfo.lostPacketBlock;
						this.m_oStreamStatsInfo.ImageError = this.m_oPCIEInfo.imageError;
					}
				}
				// Freed here for each type that allocated; for an unsupported type nothing was
				// allocated.
				if (intPtr != IntPtr.Zero)
				{
					System.Runtime.InteropServices.Marshal.FreeHGlobal(intPtr);
				}
			}
			return this.m_oStreamStatsInfo;
		}

		public virtual bool resetStatisticsInfo()
		{
			if (Catcher.bThrowExcption && !this.IsOpen)
			{
				throw new MyException(ErrString.DeviceNotOpen);
			}
			return this.m_grabbSource != null && this.m_grabbSource.resetStatisticsInfo();
		}

		public virtual bool clearFrameBuffer()
		{
			if (Catcher.bThrowExcption && !this.IsOpen)
			{
				throw new MyException(ErrString.DeviceNotOpen);
			}
			return this.m_grabbSource != null && this.m_grabbSource.clearFrameBuffer();
		}

		/// <summary>
		/// Stops grabbing, then the cache thread, then disposes the native source and nulls it.
		/// After this, calls guarded by the null check return false.
		/// </summary>
		public virtual void Dispose()
		{
			if (this.m_grabbStart)
			{
				this.Stop();
			}
			if (this.m_grabbThread != null && this.m_grabbThread.IsStart)
			{
				this.m_grabbThread.Stop();
			}
			if (this.m_grabbSource != null)
			{
				this.m_grabbSource.Dispose();
				this.m_grabbSource = null;
			}
		}

		/// <summary>
		/// Only stores the angle. It takes effect on the next Mono8 frame read by WaitForOneShot or
		/// raised on onGrabbing's own ImageGrabbed path; WaitForOneFrame and the unmanaged handler
		/// get unrotated images.
		/// </summary>
		public virtual bool SetImageRotate(ImageRotateEnum Angle)
		{
			this.m_RotationAngle = Angle;
			return true;
		}
	}
}

/*
 * Stitches several camera images into one canvas, packaged as a VisionPro tool with up to thirty
 * image slots and one checkerboard calibration tool per slot. The expected order of calls is
 * SnapCalibImages, then Calibration, then runs. SnapCalibImages copies the current inputs,
 * converted to grey, into the calibration tools. Calibration calibrates each used tool and maps
 * every image's corners into image 0's pixel grid to find the canvas offset (_minX, _minY) and
 * size. InternalRun checks the inputs and works out their channel count, then passes the images,
 * calibration tools, geometry and the calibrated flag to the ImagesStitch_Process object, whose
 * result becomes Result. Changing ImageCount clears the calibrated flag, and the record methods
 * expose inputs, calibration images and the stitched output.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ImageProcessing;

namespace ELLEVEL
{
	/// <summary>
	/// Default terminals cover only the first eight slots (InputImage1 to InputImage8) and publish
	/// Result.OutputImage as "StitchedImage". Slots 9 to 30 are reachable only through their
	/// properties. The Editor attribute ties the tool to the ImagesStitchEditV2 control.
	/// </summary>
	[Serializable]
	[CogDefaultToolOutputTerminal(0, "StitchedImage", "Result.OutputImage")]
	[CogDefaultToolInputTerminal(0, "InputImage1", "InputImage1")]
	[CogDefaultToolInputTerminal(1, "InputImage2", "InputImage2")]
	[CogDefaultToolInputTerminal(2, "InputImage3", "InputImage3")]
	[CogDefaultToolInputTerminal(3, "InputImage4", "InputImage4")]
	[CogDefaultToolInputTerminal(4, "InputImage5", "InputImage5")]
	[CogDefaultToolInputTerminal(5, "InputImage6", "InputImage6")]
	[CogDefaultToolInputTerminal(6, "InputImage7", "InputImage7")]
	[CogDefaultToolInputTerminal(7, "InputImage8", "InputImage8")]
	[DesignerCategory("")]
	[Editor(typeof(ImagesStitchEditV2), typeof(Control))]
	public class ImagesStitchTool : CogToolBase
	{
		/// <summary>
		/// Index i holds InputImage(i+1), so indexes run 0 to 29. Only the first ImageCount entries
		/// are checked and stitched. The default constructor fills every entry with an empty grey
		/// image, while init_inputImage only allocates the array and leaves its entries null.
		/// </summary>
		[CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
		private ICogImage[] _inputImages;

		/// <summary>
		/// Slot capacity: it sizes both the image array and the calibration tool array, and every
		/// Length check in this class compares against it. Changing it also needs matching
		/// InputImageN properties, Sf constants and record blocks.
		/// </summary>
		private int maxImageCount = 30;

		/// <summary>
		/// Number of leading slots taken into calibration and stitching. CheckInputImages and
		/// Calibration both require at least 2. Writes through ImageCount clear _isCalibed, but
		/// SnapCalibImages writes this field directly.
		/// </summary>
		private int _imageCount;

		/// <summary>
		/// Set true only at the end of a completed Calibration and handed to the process on each
		/// run so it knows whether the geometry fields describe the current setup.
		/// </summary>
		private bool _isCalibed;

		/// <summary>
		/// Left edge of the canvas in image 0's pixel coordinates. Calibration starts it at 0 and
		/// only lowers it, so it stays zero or negative; a negative value means some image reaches
		/// left of image 0.
		/// </summary>
		private double _minX;

		/// <summary>
		/// Top edge of the canvas in image 0's pixel coordinates, zero or negative by the same rule
		/// as _minX.
		/// </summary>
		private double _minY;

		/// <summary>
		/// Canvas width in pixels, computed in Calibration as (int)(maxX - _minX + 1.5). It stays 0
		/// until Calibration runs or a copy brings a value over.
		/// </summary>
		private int _stitchedWidth;

		private int _stitchedHeight;

		/// <summary>
		/// Replaced as a whole by each InternalRun, and read by InternalCreateLastRunRecord for the
		/// output image.
		/// </summary>
		private ImagesStitch_Results _result = new ImagesStitch_Results();

		/// <summary>
		/// Calibration tool i belongs to input slot i. SnapCalibImages fills their calibration
		/// images, Calibration calibrates the first ImageCount of them, and InternalRun passes the
		/// whole array to the process.
		/// </summary>
		private CogCalibCheckerboardTool[] _calibTools;

		/// <summary>
		/// Does the actual stitching. InternalRun creates a new one if this is null.
		/// </summary>
		private ImagesStitch_Process _operator = new ImagesStitch_Process();

		/// <summary>
		/// Change flags handed to OnChanged. Each is a single bit: slot 1 is 32 (2^5), and each
		/// slot doubles it up to slot 30 at 2^34. The record, result and operator flags take 2^35
		/// to 2^38.
		/// </summary>
		public const long SfInputImage1 = 32;

		public const long SfInputImage2 = 64;

		public const long SfInputImage3 = 128;

		public const long SfInputImage4 = 256;

		public const long SfInputImage5 = 512;

		public const long SfInputImage6 = 1024;

		public const long SfInputImage7 = 2048;

		public const long SfInputImage8 = 4096;

		public const long SfInputImage9 = 8192;

		public const long SfInputImage10 = 16384;

		public const long SfInputImage11 = 32768;

		public const long SfInputImage12 = 65536;

		public const long SfInputImage13 = 131072;

		public const long SfInputImage14 = 262144;

		public const long SfInputImage15 = 524288;

		public const long SfInputImage16 = 1048576;

		public const long SfInputImage17 = 2097152;

		public const long SfInputImage18 = 4194304;

		public const long SfInputImage19 = 8388608;

		public const long SfInputImage20 = 16777216;

		public const long SfInputImage21 = 33554432;

		public const long SfInputImage22 = 67108864;

		public const long SfInputImage23 = 134217728;

		public const long SfInputImage24 = 268435456;

		public const long SfInputImage25 = 536870912;

		public const long SfInputImage26 = 1073741824;

		/// <summary>
		/// From slot 27 on, the values pass the int range (2147483648 = 2^31), so they need the L
		/// suffix and must stay long wherever they are combined.
		/// </summary>
		public const long SfInputImage27 = 2147483648L;

		public const long SfInputImage28 = 4294967296L;

		public const long SfInputImage29 = 8589934592L;

		public const long SfInputImage30 = 17179869184L;

		public const long SfCurrentRunRecordEnable = 34359738368L;

		public const long SfLastRunRecordEnable = 68719476736L;

		public const long SfResult = 137438953472L;

		public const long SfOperator = 274877906944L;

		/// <summary>
		/// First bit after this class's own flags (2^39), left for a derived class to number its
		/// own flags from.
		/// </summary>
		protected const long SfNextSf = 549755813888L;

		/// <summary>
		/// Typed view over the base's integer LastRunRecordEnable_. InternalCreateLastRunRecord
		/// reads only bit 1 of it, which adds the output image.
		/// </summary>
		public ImagesStitch_LastRunRecordConstants LastRunRecordEnable
		{
			get
			{
				return (ImagesStitch_LastRunRecordConstants)base.LastRunRecordEnable_;
			}
			set
			{
				base.LastRunRecordEnable_ = (int)value;
				OnChanged(SfLastRunRecordEnable);
			}
		}

		/// <summary>
		/// Typed view over the base's CurrentRecordEnable_. InternalCreateCurrentRecord tests it to
		/// choose which input and calibration images go into the current record. The constructor
		/// sets it to 127.
		/// </summary>
		public ImagesStitch_CurrentRunRecordConstants CurrentRunRecordEnable
		{
			get
			{
				return (ImagesStitch_CurrentRunRecordConstants)base.CurrentRecordEnable_;
			}
			set
			{
				base.CurrentRecordEnable_ = (int)value;
				OnChanged(SfCurrentRunRecordEnable);
			}
		}

		/// <summary>
		/// All thirty InputImageN properties share one pattern. The getter returns null instead of
		/// throwing when the array is missing or too short. The setter allocates the array if
		/// needed, stores the value only when it differs from what is there, and raises OnChanged.
		/// </summary>
		public ICogImage InputImage1
		{
			get
			{
				if (_inputImages != null && _inputImages.Length != 0)
				{
					return _inputImages[0];
				}
				return null;
			}
			set
			{
                // After this call the array is non-null, so reading its Length below cannot fail
                // on a null array.
                init_inputImage();

                // 确保数组已初始化

                if (_inputImages.Length != 0)
                {
                    // An empty slot, or a slot whose image Equals reports as different, takes the
                    // new value. Assigning null over a stored image also counts as a change,
                    // because a non-null object's Equals(null) returns false.
                    if (_inputImages[0] == null || !_inputImages[0].Equals(value))
                    {
                        _inputImages[0] = value;
                        // 33 is SfInputImage1 (32) plus bit 1. Every later setter uses its own
                        // flag plus 1 in the same way, for example 65 = 64 + 1 for slot 2.
                        OnChanged(33L);
                    }
                }
            }
		}

		public ICogImage InputImage2
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 1)
				{
					return _inputImages[1];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 1 && (_inputImages[1] == null || !_inputImages[1].Equals(value)))
				{
					_inputImages[1] = value;
					// 65 = SfInputImage2 (64) + 1, following the same flag-plus-one pattern as
					// slot 1.
					OnChanged(65L);
				}
			}
		}

		public ICogImage InputImage3
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 2)
				{
					return _inputImages[2];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 2 && (_inputImages[2] == null || !_inputImages[2].Equals(value)))
				{
					_inputImages[2] = value;
					OnChanged(129L);
				}
			}
		}

		public ICogImage InputImage4
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 3)
				{
					return _inputImages[3];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 3 && (_inputImages[3] == null || !_inputImages[3].Equals(value)))
				{
					_inputImages[3] = value;
					OnChanged(257L);
				}
			}
		}

		public ICogImage InputImage5
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 4)
				{
					return _inputImages[4];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 4 && (_inputImages[4] == null || !_inputImages[4].Equals(value)))
				{
					_inputImages[4] = value;
					OnChanged(513L);
				}
			}
		}

		public ICogImage InputImage6
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 5)
				{
					return _inputImages[5];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 5 && (_inputImages[5] == null || !_inputImages[5].Equals(value)))
				{
					_inputImages[5] = value;
					OnChanged(1025L);
				}
			}
		}

		public ICogImage InputImage7
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 6)
				{
					return _inputImages[6];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 6 && (_inputImages[6] == null || !_inputImages[6].Equals(value)))
				{
					_inputImages[6] = value;
					OnChanged(2049L);
				}
			}
		}

		public ICogImage InputImage8
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 7)
				{
					return _inputImages[7];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 7 && (_inputImages[7] == null || !_inputImages[7].Equals(value)))
				{
					_inputImages[7] = value;
					OnChanged(4097L);
				}
			}
		}

		public ICogImage InputImage9
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 8)
				{
					return _inputImages[8];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 8 && (_inputImages[8] == null || !_inputImages[8].Equals(value)))
				{
					_inputImages[8] = value;
					// 8193 = SfInputImage9 (8192) + 1.
					OnChanged(8193L);
				}
			}
		}

		public ICogImage InputImage10
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 9)
				{
					return _inputImages[9];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 9 && (_inputImages[9] == null || !_inputImages[9].Equals(value)))
				{
					_inputImages[9] = value;
					OnChanged(16385L);
				}
			}
		}

		public ICogImage InputImage11
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 10)
				{
					return _inputImages[10];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 10 && (_inputImages[10] == null || !_inputImages[10].Equals(value)))
				{
					_inputImages[10] = value;
					OnChanged(32769L);
				}
			}
		}

		public ICogImage InputImage12
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 11)
				{
					return _inputImages[11];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 11 && (_inputImages[11] == null || !_inputImages[11].Equals(value)))
				{
					_inputImages[11] = value;
					OnChanged(65537L);
				}
			}
		}

		public ICogImage InputImage13
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 12)
				{
					return _inputImages[12];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 12 && (_inputImages[12] == null || !_inputImages[12].Equals(value)))
				{
					_inputImages[12] = value;
					OnChanged(131073L);
				}
			}
		}

		public ICogImage InputImage14
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 13)
				{
					return _inputImages[13];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 13 && (_inputImages[13] == null || !_inputImages[13].Equals(value)))
				{
					_inputImages[13] = value;
					OnChanged(262145L);
				}
			}
		}

		public ICogImage InputImage15
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 14)
				{
					return _inputImages[14];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 14 && (_inputImages[14] == null || !_inputImages[14].Equals(value)))
				{
					_inputImages[14] = value;
					OnChanged(524289L);
				}
			}
		}

		public ICogImage InputImage16
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 15)
				{
					return _inputImages[15];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 15 && (_inputImages[15] == null || !_inputImages[15].Equals(value)))
				{
					_inputImages[15] = value;
					OnChanged(1048577L);
				}
			}
		}

		public ICogImage InputImage17
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 16)
				{
					return _inputImages[16];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 16 && (_inputImages[16] == null || !_inputImages[16].Equals(value)))
				{
					_inputImages[16] = value;
					OnChanged(2097153L);
				}
			}
		}

		public ICogImage InputImage18
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 17)
				{
					return _inputImages[17];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 17 && (_inputImages[17] == null || !_inputImages[17].Equals(value)))
				{
					_inputImages[17] = value;
					OnChanged(4194305L);
				}
			}
		}

		public ICogImage InputImage19
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 18)
				{
					return _inputImages[18];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 18 && (_inputImages[18] == null || !_inputImages[18].Equals(value)))
				{
					_inputImages[18] = value;
					OnChanged(8388609L);
				}
			}
		}

		public ICogImage InputImage20
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 19)
				{
					return _inputImages[19];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 19 && (_inputImages[19] == null || !_inputImages[19].Equals(value)))
				{
					_inputImages[19] = value;
					OnChanged(16777217L);
				}
			}
		}

		public ICogImage InputImage21
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 20)
				{
					return _inputImages[20];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 20 && (_inputImages[20] == null || !_inputImages[20].Equals(value)))
				{
					_inputImages[20] = value;
					OnChanged(33554433L);
				}
			}
		}

		public ICogImage InputImage22
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 21)
				{
					return _inputImages[21];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 21 && (_inputImages[21] == null || !_inputImages[21].Equals(value)))
				{
					_inputImages[21] = value;
					OnChanged(67108865L);
				}
			}
		}

		public ICogImage InputImage23
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 22)
				{
					return _inputImages[22];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 22 && (_inputImages[22] == null || !_inputImages[22].Equals(value)))
				{
					_inputImages[22] = value;
					OnChanged(134217729L);
				}
			}
		}

		public ICogImage InputImage24
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 23)
				{
					return _inputImages[23];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 23 && (_inputImages[23] == null || !_inputImages[23].Equals(value)))
				{
					_inputImages[23] = value;
					OnChanged(268435457L);
				}
			}
		}

		public ICogImage InputImage25
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 24)
				{
					return _inputImages[24];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 24 && (_inputImages[24] == null || !_inputImages[24].Equals(value)))
				{
					_inputImages[24] = value;
					OnChanged(536870913L);
				}
			}
		}

		public ICogImage InputImage26
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 25)
				{
					return _inputImages[25];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 25 && (_inputImages[25] == null || !_inputImages[25].Equals(value)))
				{
					_inputImages[25] = value;
					OnChanged(1073741825L);
				}
			}
		}

		public ICogImage InputImage27
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 26)
				{
					return _inputImages[26];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 26 && (_inputImages[26] == null || !_inputImages[26].Equals(value)))
				{
					_inputImages[26] = value;
					// 2147483649 = SfInputImage27 (2^31) + 1. This is the first value past the int
					// range, so it is a long literal.
					OnChanged(2147483649L);
				}
			}
		}

		public ICogImage InputImage28
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 27)
				{
					return _inputImages[27];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 27 && (_inputImages[27] == null || !_inputImages[27].Equals(value)))
				{
					_inputImages[27] = value;
					OnChanged(4294967297L);
				}
			}
		}

		public ICogImage InputImage29
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 28)
				{
					return _inputImages[28];
				}
				return null;
			}
			set
			{
				init_inputImage();
				if (_inputImages.Length > 28 && (_inputImages[28] == null || !_inputImages[28].Equals(value)))
				{
					_inputImages[28] = value;
					OnChanged(8589934593L);
				}
			}
		}

		public ICogImage InputImage30
		{
			get
			{
				if (_inputImages != null && _inputImages.Length > 29)
				{
					return _inputImages[29];
				}
				return null;
			}
			set
			{
                init_inputImage();
                if (_inputImages.Length > 29 && (_inputImages[29] == null || !_inputImages[29].Equals(value)))
                {
                    _inputImages[29] = value;
                    // 17179869185 = SfInputImage30 (2^34) + 1, the highest image flag.
                    OnChanged(17179869185L);
                }
            }
		}

		/// <summary>
		/// The setter compares the old and new counts and clears _isCalibed only on a real change.
		/// For example, 4 to 4 keeps the calibration, while 4 to 5 clears it, and Calibration must
		/// run again. It raises no OnChanged.
		/// </summary>
		public int ImageCount
		{
			get
			{
				return _imageCount;
			}
			set
			{
				int imageCount = _imageCount;
				_imageCount = value;
				if (imageCount != _imageCount)
				{
					_isCalibed = false;
				}
			}
		}

		/// <summary>
		/// Writing this flag computes nothing. The geometry fields keep whatever values the last
		/// Calibration or copy left.
		/// </summary>
		public bool IsCalibed
		{
			get
			{
				return _isCalibed;
			}
			set
			{
				_isCalibed = value;
			}
		}


		/// <summary>
		/// Only Calibration and the copy constructor assign the backing fields of these two
		/// properties.
		/// </summary>
		public int StitchedWidth => _stitchedWidth;

		public int StitchedHeight => _stitchedHeight;

		/// <summary>
		/// Replaces the result and raises SfResult only when Equals reports a different object.
		/// InternalRun assigns each run's result through this setter.
		/// </summary>
		public ImagesStitch_Results Result
		{
			get
			{
				return _result;
			}
			set
			{
				if (_result == null || !_result.Equals(value))
				{
					_result = value;
					OnChanged(SfResult);
				}
			}
		}

		/// <summary>
		/// Replaces the operator and raises SfOperator only when Equals reports a different object.
		/// </summary>
		public ImagesStitch_Process Operator
		{
			get
			{
				return _operator;
			}
			set
			{
				if (_operator == null || !_operator.Equals(value))
				{
					_operator = value;
					OnChanged(SfOperator);
				}
			}
		}

		/// <summary>
		/// Every slot starts as an empty CogImage8Grey, so getters return non-null and
		/// CheckImageChannels sees grey (1) in each. The count starts at 4, uncalibrated. All
		/// thirty calibration tools are built in linear mode.
		/// </summary>
		public ImagesStitchTool()
		{
			CurrentRecordEnable_ = 127;

			LastRunRecordEnable_ = 1;
			_inputImages = new ICogImage[maxImageCount];
			for (int i = 0; i < maxImageCount; i++)
			{
				_inputImages[i] = new CogImage8Grey();
			}
			_imageCount = 4;
			_isCalibed = false;
			InitializeCalibTools();
			_operator = new ImagesStitch_Process();
		}

		/// <summary>
		/// Input images are copied with their pixels. The calibration array is a new array that
		/// holds the source's own tool objects. Scalars and geometry are copied, and result and
		/// operator are cloned through ICloneable. If a source array has a length other than 30,
		/// the matching field here stays null.
		/// </summary>
		public ImagesStitchTool(ImagesStitchTool otherTool)
			: base(otherTool)
		{
			if (otherTool._inputImages != null && otherTool._inputImages.Length == maxImageCount)
			{
				_inputImages = new ICogImage[maxImageCount];
				for (int i = 0; i < maxImageCount; i++)
				{
					// A null slot in the source stays null in the copy.
					if (otherTool._inputImages[i] != null)
					{
						_inputImages[i] = otherTool._inputImages[i].CopyBase(CogImageCopyModeConstants.CopyPixels);
					}
				}
			}
			if (otherTool._calibTools != null && otherTool._calibTools.Length == maxImageCount)
			{
				_calibTools = new CogCalibCheckerboardTool[maxImageCount];
				for (int j = 0; j < maxImageCount; j++)
				{
					// Each entry is the same tool instance as in the source, so calibrating
					// through either tool changes what both see.
					_calibTools[j] = otherTool._calibTools[j];
				}
			}
			_isCalibed = otherTool._isCalibed;
			_imageCount = otherTool._imageCount;
			_minX = otherTool._minX;
			_minY = otherTool._minY;
			_stitchedWidth = otherTool._stitchedWidth;
			_stitchedHeight = otherTool._stitchedHeight;
			if (otherTool._result != null)
			{
				_result = (ImagesStitch_Results)((ICloneable)otherTool._result).Clone();
			}
			if (otherTool._operator != null)
			{
				_operator = (ImagesStitch_Process)((ICloneable)otherTool._operator).Clone();
			}
		}

		/// <summary>
		/// The body is empty. Field initializers still run, so _result, _operator and maxImageCount
		/// get their initial values before base(info, context).
		/// </summary>
		private ImagesStitchTool(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Goes through the copy constructor, so a clone has its own pixel copies of the inputs but
		/// shares the calibration tools.
		/// </summary>
		protected override object Clone()
		{
			return new ImagesStitchTool(this);
		}

		/// <summary>
		/// Adds nothing if the image array is missing or is not 30 long. Each input slot that
		/// passes its enable test and holds a non-null image adds a sub-record. The calibration
		/// section then needs a 30-entry tool array, and each calibration record needs both the
		/// tool and its CalibrationImage to be non-null.
		/// </summary>
		protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
		{
            if (_inputImages == null || _inputImages.Length != maxImageCount)
			{
				return;
			}

            // Name and key come from nameof, so renaming InputImage1 or SfInputImage1 changes the
            // strings that anything reading the record must match.
            if (((int)CurrentRunRecordEnable & 1) > 0 && _inputImages[0] != null)
            {
                CogRecord InputImageRecord1 = new CogRecord(
                   nameof(InputImage1),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[0],
                   nameof(SfInputImage1)
                );
                newRecord.SubRecords.Add(InputImageRecord1);
            }

            if (((int)CurrentRunRecordEnable & 2) > 0 && _inputImages[1] != null)
            {
                CogRecord InputImageRecord2 = new CogRecord(
                   nameof(InputImage2),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[1],
                   nameof(SfInputImage2)
                );
                newRecord.SubRecords.Add(InputImageRecord2);
            }

            if (((int)CurrentRunRecordEnable & 3) > 0 && _inputImages[2] != null)
            {
                CogRecord InputImageRecord3 = new CogRecord(
                   nameof(InputImage3),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[2],
                   nameof(SfInputImage3)
                );
                newRecord.SubRecords.Add(InputImageRecord3);
            }

            if (((int)CurrentRunRecordEnable & 4) > 0 && _inputImages[3] != null)
            {
                CogRecord InputImageRecord4 = new CogRecord(
                   nameof(InputImage4),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[3],
                   nameof(SfInputImage4)
                );
                newRecord.SubRecords.Add(InputImageRecord4);
            }

            if (((int)CurrentRunRecordEnable & 5) > 0 && _inputImages[4] != null)
            {
                CogRecord InputImageRecord5 = new CogRecord(
                   nameof(InputImage5),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[4],
                   nameof(SfInputImage5)
                );
                newRecord.SubRecords.Add(InputImageRecord5);
            }

            if (((int)CurrentRunRecordEnable & 6) > 0 && _inputImages[5] != null)
            {
                CogRecord InputImageRecord6 = new CogRecord(
                   nameof(InputImage6),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[5],
                   nameof(SfInputImage6)
                );
                newRecord.SubRecords.Add(InputImageRecord6);
            }

            if (((int)CurrentRunRecordEnable & 7) > 0 && _inputImages[6] != null)
            {
                CogRecord InputImageRecord7 = new CogRecord(
                   nameof(InputImage7),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[6],
                   nameof(SfInputImage7)
                );
                newRecord.SubRecords.Add(InputImageRecord7);
            }

            if (((int)CurrentRunRecordEnable & 8) > 0 && _inputImages[7] != null)
            {
                CogRecord InputImageRecord8 = new CogRecord(
                   nameof(InputImage8),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[7],
                   nameof(SfInputImage8)
                );
                newRecord.SubRecords.Add(InputImageRecord8);
            }

            if (((int)CurrentRunRecordEnable & 9) > 0 && _inputImages[8] != null)
            {
                CogRecord InputImageRecord9 = new CogRecord(
                   nameof(InputImage9),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[8],
                   nameof(SfInputImage9)
                );
                newRecord.SubRecords.Add(InputImageRecord9);
            }

            if (((int)CurrentRunRecordEnable & 16) > 0 && _inputImages[9] != null)
            {
                CogRecord InputImageRecord10 = new CogRecord(
                   nameof(InputImage10),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[9],
                   nameof(SfInputImage10)
                );
                newRecord.SubRecords.Add(InputImageRecord10);
            }

            if (((int)CurrentRunRecordEnable & 33) > 0 && _inputImages[10] != null)
            {
                CogRecord InputImageRecord11 = new CogRecord(
                   nameof(InputImage11),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[10],
                   nameof(SfInputImage11)
                );
                newRecord.SubRecords.Add(InputImageRecord11);
            }

            if (((int)CurrentRunRecordEnable & 34) > 0 && _inputImages[11] != null)
            {
                CogRecord InputImageRecord12 = new CogRecord(
                   nameof(InputImage12),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[11],
                   nameof(SfInputImage12)
                );
                newRecord.SubRecords.Add(InputImageRecord12);
            }

            if (((int)CurrentRunRecordEnable & 35) > 0 && _inputImages[12] != null)
            {
                CogRecord InputImageRecord13 = new CogRecord(
                   nameof(InputImage13),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[12],
                   nameof(SfInputImage13)
                );
                newRecord.SubRecords.Add(InputImageRecord13);
            }

            if (((int)CurrentRunRecordEnable & 36) > 0 && _inputImages[13] != null)
            {
                CogRecord InputImageRecord14 = new CogRecord(
                   nameof(InputImage14),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[13],
                   nameof(SfInputImage14)
                );
                newRecord.SubRecords.Add(InputImageRecord14);
            }

            if (((int)CurrentRunRecordEnable & 37) > 0 && _inputImages[14] != null)
            {
                CogRecord InputImageRecord15 = new CogRecord(
                   nameof(InputImage15),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[14],
                   nameof(SfInputImage15)
                );
                newRecord.SubRecords.Add(InputImageRecord15);
            }

            if (((int)CurrentRunRecordEnable & 38) > 0 && _inputImages[15] != null)
            {
                CogRecord InputImageRecord16 = new CogRecord(
                   nameof(InputImage16),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[15],
                   nameof(SfInputImage16)
                );
                newRecord.SubRecords.Add(InputImageRecord16);
            }

            if (((int)CurrentRunRecordEnable & 39) > 0 && _inputImages[16] != null)
            {
                CogRecord InputImageRecord17 = new CogRecord(
                   nameof(InputImage17),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[16],
                   nameof(SfInputImage17)
                );
                newRecord.SubRecords.Add(InputImageRecord17);
            }

            if (((int)CurrentRunRecordEnable & 40) > 0 && _inputImages[17] != null)
            {
                CogRecord InputImageRecord18 = new CogRecord(
                   nameof(InputImage18),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[17],
                   nameof(SfInputImage18)
                );
                newRecord.SubRecords.Add(InputImageRecord18);
            }

            if (((int)CurrentRunRecordEnable & 41) > 0 && _inputImages[18] != null)
            {
                CogRecord InputImageRecord19 = new CogRecord(
                   nameof(InputImage19),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[18],
                   nameof(SfInputImage19)
                );
                newRecord.SubRecords.Add(InputImageRecord19);
            }

            if (((int)CurrentRunRecordEnable & 48) > 0 && _inputImages[19] != null)
            {
                CogRecord InputImageRecord20 = new CogRecord(
                   nameof(InputImage20),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[19],
                   nameof(SfInputImage20)
                );
                newRecord.SubRecords.Add(InputImageRecord20);
            }

            if (((int)CurrentRunRecordEnable & 49) > 0 && _inputImages[20] != null)
            {
                CogRecord InputImageRecord21 = new CogRecord(
                   nameof(InputImage21),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[20],
                   nameof(SfInputImage21)
                );
                newRecord.SubRecords.Add(InputImageRecord21);
            }

            if (((int)CurrentRunRecordEnable & 50) > 0 && _inputImages[21] != null)
            {
                CogRecord InputImageRecord22 = new CogRecord(
                   nameof(InputImage22),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[21],
                   nameof(SfInputImage22)
                );
                newRecord.SubRecords.Add(InputImageRecord22);
            }

            if (((int)CurrentRunRecordEnable & 51) > 0 && _inputImages[22] != null)
            {
                CogRecord InputImageRecord23 = new CogRecord(
                   nameof(InputImage23),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[22],
                   nameof(SfInputImage23)
                );
                newRecord.SubRecords.Add(InputImageRecord23);
            }

            if (((int)CurrentRunRecordEnable & 52) > 0 && _inputImages[23] != null)
            {
                CogRecord InputImageRecord24 = new CogRecord(
                   nameof(InputImage24),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[23],
                   nameof(SfInputImage24)
                );
                newRecord.SubRecords.Add(InputImageRecord24);
            }

            if (((int)CurrentRunRecordEnable & 53) > 0 && _inputImages[24] != null)
            {
                CogRecord InputImageRecord25 = new CogRecord(
                   nameof(InputImage25),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[24],
                   nameof(SfInputImage25)
                );
                newRecord.SubRecords.Add(InputImageRecord25);
            }

            if (((int)CurrentRunRecordEnable & 54) > 0 && _inputImages[25] != null)
            {
                CogRecord InputImageRecord26 = new CogRecord(
                   nameof(InputImage26),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[25],
                   nameof(SfInputImage26)
                );
                newRecord.SubRecords.Add(InputImageRecord26);
            }

            if (((int)CurrentRunRecordEnable & 55) > 0 && _inputImages[26] != null)
            {
                CogRecord InputImageRecord27 = new CogRecord(
                   nameof(InputImage27),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[26],
                   nameof(SfInputImage27)
                );
                newRecord.SubRecords.Add(InputImageRecord27);
            }

            if (((int)CurrentRunRecordEnable & 56) > 0 && _inputImages[27] != null)
            {
                CogRecord InputImageRecord28 = new CogRecord(
                   nameof(InputImage28),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[27],
                   nameof(SfInputImage28)
                );
                newRecord.SubRecords.Add(InputImageRecord28);
            }

            if (((int)CurrentRunRecordEnable & 57) > 0 && _inputImages[28] != null)
            {
                CogRecord InputImageRecord29 = new CogRecord(
                   nameof(InputImage29),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[28],
                   nameof(SfInputImage29)
                );
                newRecord.SubRecords.Add(InputImageRecord29);
            }

            if (((int)CurrentRunRecordEnable & 64) > 0 && _inputImages[29] != null)
            {
                CogRecord InputImageRecord30 = new CogRecord(
                   nameof(InputImage30),
                   typeof(ICogImage),
                   CogRecordUsageConstants.Input,
                   false,
                   _inputImages[29],
                   nameof(SfInputImage30)
                );
                newRecord.SubRecords.Add(InputImageRecord30);
            }

            // Input records already added stay in newRecord when this returns early; only the
            // calibration-image records are skipped.
            if (_calibTools == null || _calibTools.Length != maxImageCount)
			{
				return;
			}

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 17) > 0 && _calibTools[0] != null && _calibTools[0].Calibration.CalibrationImage != null)
            {
                CogRecord CalibToolImageRecord1 = new CogRecord(
                    "CalibToolImage1",
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[0].Calibration.CalibrationImage,
                    "CalibToolImage1"
                );
                newRecord.SubRecords.Add(CalibToolImageRecord1);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 18) > 0 && _calibTools[1] != null && _calibTools[1].Calibration.CalibrationImage != null)
            {
                // nameof yields "CogCalibCheckerboardTool", so this record is named
                // "CogCalibCheckerboardTool2".
                string name = nameof(CogCalibCheckerboardTool) + "2";
                CogRecord CalibToolImageRecord2 = new CogRecord(
                    name,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[1].Calibration.CalibrationImage,
                    name
                );
                newRecord.SubRecords.Add(CalibToolImageRecord2);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 19) > 0 && _calibTools[2] != null && _calibTools[2].Calibration.CalibrationImage != null)
            {
                string description = nameof(CogCalibCheckerboardTool) + "3";
                CogRecord CalibToolImageRecord3 = new CogRecord(
                    description,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[2].Calibration.CalibrationImage,
                    description
                );
                newRecord.SubRecords.Add(CalibToolImageRecord3);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 20) > 0 && _calibTools[3] != null && _calibTools[3].Calibration.CalibrationImage != null)
            {
                // The suffix includes a space, giving "CogCalibCheckerboardTool 4".
                string displayName = nameof(CogCalibCheckerboardTool) + " 4";
                CogRecord CalibToolImageRecord4 = new CogRecord(
                    displayName,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[3].Calibration.CalibrationImage,
                    displayName
                );
                newRecord.SubRecords.Add(CalibToolImageRecord4);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 21) > 0 && _calibTools[4] != null && _calibTools[4].Calibration.CalibrationImage != null)
            {
                string name2 = nameof(CogCalibCheckerboardTool) + "5";
                CogRecord CalibToolImageRecord5 = new CogRecord(
                    name2,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[4].Calibration.CalibrationImage,
                    name2
                );
                newRecord.SubRecords.Add(CalibToolImageRecord5);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 22) > 0 && _calibTools[5] != null && _calibTools[5].Calibration.CalibrationImage != null)
            {
                // typeof(...).Name returns the same class name as nameof, so this name is
                // "CogCalibCheckerboardTool(6)".
                string cogTypeName = typeof(CogCalibCheckerboardTool).Name + "(6)";
                CogRecord CalibToolImageRecord6 = new CogRecord(
                    cogTypeName,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[5].Calibration.CalibrationImage,
                    cogTypeName
                );
                newRecord.SubRecords.Add(CalibToolImageRecord6);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 23) > 0 && _calibTools[6] != null && _calibTools[6].Calibration.CalibrationImage != null)
            {
                string description2 = nameof(CogCalibCheckerboardTool) + " 6";
                CogRecord CalibToolImageRecord7 = new CogRecord(
                    description2,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[6].Calibration.CalibrationImage,
                    description2
                );
                newRecord.SubRecords.Add(CalibToolImageRecord7);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 24) > 0 && _calibTools[7] != null && _calibTools[7].Calibration.CalibrationImage != null)
            {
                string name3 = typeof(CogCalibCheckerboardTool).Name + "7";
                CogRecord CalibToolImageRecord8 = new CogRecord(
                    name3,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[7].Calibration.CalibrationImage,
                    name3
                );
                newRecord.SubRecords.Add(CalibToolImageRecord8);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 25) > 0 && _calibTools[8] != null && _calibTools[8].Calibration.CalibrationImage != null)
            {
                string name4 = nameof(CogCalibCheckerboardTool) + "9";
                CogRecord CalibToolImageRecord9 = new CogRecord(
                    name4,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[8].Calibration.CalibrationImage,
                    name4
                );
                newRecord.SubRecords.Add(CalibToolImageRecord9);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 32) > 0 && _calibTools[9] != null && _calibTools[9].Calibration.CalibrationImage != null)
            {
                string name5 = nameof(CogCalibCheckerboardTool) + " 10";
                CogRecord CalibToolImageRecord10 = new CogRecord(
                    name5,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[9].Calibration.CalibrationImage,
                    name5
                );
                newRecord.SubRecords.Add(CalibToolImageRecord10);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 65) > 0 && _calibTools[10] != null && _calibTools[10].Calibration.CalibrationImage != null)
            {
                string recordName = typeof(CogCalibCheckerboardTool).Name + " 11";
                CogRecord CalibToolImageRecord11 = new CogRecord(
                    recordName,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[10].Calibration.CalibrationImage,
                    recordName
                );
                newRecord.SubRecords.Add(CalibToolImageRecord11);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 66) > 0 && _calibTools[11] != null && _calibTools[11].Calibration.CalibrationImage != null)
            {
                string name6 = nameof(CogCalibCheckerboardTool) + "12";
                CogRecord CalibToolImageRecord12 = new CogRecord(
                    name6,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[11].Calibration.CalibrationImage,
                    name6
                );
                newRecord.SubRecords.Add(CalibToolImageRecord12);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 67) > 0 && _calibTools[12] != null && _calibTools[12].Calibration.CalibrationImage != null)
            {
                string description3 = nameof(CogCalibCheckerboardTool) + "13";
                CogRecord CalibToolImageRecord13 = new CogRecord(
                    description3,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[12].Calibration.CalibrationImage,
                    description3
                );
                newRecord.SubRecords.Add(CalibToolImageRecord13);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 68) > 0 && _calibTools[13] != null && _calibTools[13].Calibration.CalibrationImage != null)
            {
                string description13 = nameof(CogCalibCheckerboardTool) + "(14)";
                CogRecord CalibToolImageRecordIndex13 = new CogRecord(
                    description13,
                    typeof(ICogImage),
                    CogRecordUsageConstants.Input,
                    false,
                    _calibTools[13].Calibration.CalibrationImage,
                    description13
                );
                newRecord.SubRecords.Add(CalibToolImageRecordIndex13);
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 69) > 0)
            {
                // The remaining blocks hold the tool index in a local and apply the same null
                // checks on tool and image before building the record.
                int toolIndex = 14;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string description4 = nameof(CogCalibCheckerboardTool) + " 14";
                    CogRecord CalibToolImageRecord14 = new CogRecord(
                        description4,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        description4
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord14);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 70) > 0)
            {
                int toolIndex = 15;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string displayName2 = nameof(CogCalibCheckerboardTool) + "(15)";
                    CogRecord CalibToolImageRecord15 = new CogRecord(
                        displayName2,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        displayName2
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord15);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 71) > 0)
            {
                int toolIndex = 16;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string name7 = nameof(CogCalibCheckerboardTool) + "(16)";
                    CogRecord CalibToolImageRecord16 = new CogRecord(
                        name7,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        name7
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord16);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 72) > 0)
            {
                int toolIndex = 17;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string name8 = nameof(CogCalibCheckerboardTool) + "(17)";
                    CogRecord CalibToolImageRecord17 = new CogRecord(
                        name8,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        name8
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord17);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 73) > 0)
            {
                int toolIndex = 18;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string description5 = nameof(CogCalibCheckerboardTool) + "(18)";
                    CogRecord CalibToolImageRecord18 = new CogRecord(
                        description5,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        description5
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord18);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 80) > 0)
            {
                int toolIndex = 19;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string displayName3 = nameof(CogCalibCheckerboardTool) + "(19)";
                    CogRecord CalibToolImageRecord19 = new CogRecord(
                        displayName3,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        displayName3
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord19);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 81) > 0)
            {
                int toolIndex = 20;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string name9 = nameof(CogCalibCheckerboardTool) + "(20)";
                    CogRecord CalibToolImageRecord20 = new CogRecord(
                        name9,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        name9
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord20);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 82) > 0)
            {
                int toolIndex = 21;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string cogTypeCheck = nameof(CogCalibCheckerboardTool) + "(21)";
                    CogRecord CalibToolImageRecord21 = new CogRecord(
                        cogTypeCheck,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        cogTypeCheck
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord21);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 83) > 0)
            {
                int toolIndex = 22;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string description6 = nameof(CogCalibCheckerboardTool) + "(22)";
                    CogRecord CalibToolImageRecord22 = new CogRecord(
                        description6,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        description6
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord22);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 84) > 0)
            {
                int toolIndex = 23;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string cogCheckDescription = nameof(CogCalibCheckerboardTool) + "(23)";
                    CogRecord CalibToolImageRecord23 = new CogRecord(
                        cogCheckDescription,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        cogCheckDescription
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord23);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 85) > 0)
            {
                int toolIndex = 24;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string displayName4 = nameof(CogCalibCheckerboardTool) + "(24)";
                    CogRecord CalibToolImageRecord24 = new CogRecord(
                        displayName4,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        displayName4
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord24);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 86) > 0)
            {
                int toolIndex = 25;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string description7 = nameof(CogCalibCheckerboardTool) + "(25)";
                    CogRecord CalibToolImageRecord25 = new CogRecord(
                        description7,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        description7
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord25);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 87) > 0)
            {
                int toolIndex = 26;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string name10 = nameof(CogCalibCheckerboardTool) + "(26)";
                    CogRecord CalibToolImageRecord26 = new CogRecord(
                        name10,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        name10
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord26);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 88) > 0)
            {
                int toolIndex = 27;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string displayName5 = nameof(CogCalibCheckerboardTool) + "(27)";
                    CogRecord CalibToolImageRecord27 = new CogRecord(
                        displayName5,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        displayName5
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord27);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 89) > 0)
            {
                int toolIndex = 28;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string name11 = nameof(CogCalibCheckerboardTool) + "(28)";
                    CogRecord CalibToolImageRecord28 = new CogRecord(
                        name11,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        name11
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord28);
                }
            }

            // 创建校准工具记录
            if (((int)CurrentRunRecordEnable & 96) > 0)
            {
                int toolIndex = 29;
                if (_calibTools[toolIndex] != null && _calibTools[toolIndex].Calibration.CalibrationImage != null)
                {
                    string description8 = nameof(CogCalibCheckerboardTool) + "(29)";
                    CogRecord CalibToolImageRecord29 = new CogRecord(
                        description8,
                        typeof(ICogImage),
                        CogRecordUsageConstants.Input,
                        false,
                        _calibTools[toolIndex].Calibration.CalibrationImage,
                        description8
                    );
                    newRecord.SubRecords.Add(CalibToolImageRecord29);
                }
            }
        }

		/// <summary>
		/// Adds the stitched image as a Result-usage sub-record named and keyed "OutputImage" when
		/// bit 1 of LastRunRecordEnable is set. The constructor's value of 1 turns it on.
		/// </summary>
		protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
		{
			if (((int)LastRunRecordEnable & 1) > 0)
			{
				CogRecord subRecord = new CogRecord("OutputImage", typeof(ICogImage), CogRecordUsageConstants.Result, false, Result.OutputImage, "OutputImage");
				newRecord.SubRecords.Add(subRecord);
			}
		}

		/// <summary>
		/// CheckInputImages throws CogOperatorNoInputImageException for any bad input, before the
		/// operator runs. The run then hands all thirty slots and tools to the process, along with
		/// the count telling it how many are in use. An empty result message maps to Accept; any
		/// other text maps to Error and is passed back in message.
		/// </summary>
		protected override CogToolResultConstants InternalRun(ref string message)
		{
			// 1. 检查输入图像
			CheckInputImages();
			if (_operator == null)
			{
				_operator = new ImagesStitch_Process();
			}
            // 2. 检查图像通道数
            int channels = CheckImageChannels(_inputImages[0]);
            // 3. 执行拼接
            Result = _operator.Execute(_isCalibed, _imageCount, channels, _inputImages, _calibTools, _minX, _minY, _stitchedWidth, _stitchedHeight);
            // Raised after the Result setter, which itself raises SfResult only when the new
            // result differs.
            OnChanged(2L);
            message = Result.Message;
            if (Result.Message == "")
            {
                return CogToolResultConstants.Accept;
            }
            return CogToolResultConstants.Error;
        }

		/// <summary>
		/// Returns 3 for a 24-bit planar colour image, 1 for an 8-bit grey image, and -1 for null
		/// or any other type, since "is" is false for null. Callers treat anything but 1 or 3 as
		/// invalid.
		/// </summary>
		private int CheckImageChannels(ICogImage img)
		{
			int result = -1;
			if (img is CogImage24PlanarColor)
			{
				result = 3;
			}
			else if (img is CogImage8Grey)
			{
                result = 1;
			}
			return result;
		}

		/// <summary>
		/// Allocates only when the array is null and leaves every entry null. An existing array
		/// keeps its length, which is why each setter also checks Length.
		/// </summary>
		private void init_inputImage()
		{
            // 首次初始化整个数组
            if (_inputImages == null)
            {
                _inputImages = new ICogImage[maxImageCount];
            }
        }

		/// <summary>
		/// Requires a 30-slot array and a count of at least 2. Slots 0 and 1 must be non-null with
		/// the same channel count, either 1 or 3, and each later used slot must match. For example,
		/// with count 4 and slots grey, grey, colour, grey, the check throws at index 2.
		/// </summary>
		private void CheckInputImages()
		{
			if (_inputImages == null || _inputImages.Length != maxImageCount)
			{
				throw new CogOperatorNoInputImageException();
			}
			if (_imageCount < 2)
			{
				throw new CogOperatorNoInputImageException();
			}
            int channels = 0;
            if (_imageCount > 1)
            {
                if (_inputImages[0] == null || _inputImages[1] == null)
                {
                    throw new CogOperatorNoInputImageException();
                }
                channels = CheckImageChannels(_inputImages[0]);
                if (channels != 1 && channels != 3)
                {
                    throw new CogOperatorNoInputImageException();
                }
                if (CheckImageChannels(_inputImages[1]) != channels)
                {
                    throw new CogOperatorNoInputImageException();
                }
            }
            // Starts at 2 because slots 0 and 1 were checked above, and stops once i reaches
            // _imageCount.
            for (int i = 2; i < maxImageCount - 1; i++)
            {
                if (_imageCount <= i)
                {
                    break;
                }
                if (_inputImages[i] == null)
                {
                    throw new CogOperatorNoInputImageException();
                }
                if (CheckImageChannels(_inputImages[i]) != channels)
                {
                    throw new CogOperatorNoInputImageException();
                }
            }
        }

		/// <summary>
		/// Replaces all thirty tools with fresh ones, discarding any earlier calibration images and
		/// results. Linear mode matters because Calibration casts each computed transform to
		/// CogTransform2DLinear.
		/// </summary>
		private void InitializeCalibTools()
		{
			_calibTools = new CogCalibCheckerboardTool[maxImageCount];
			for (int i = 0; i < maxImageCount; i++)
			{
				_calibTools[i] = new CogCalibCheckerboardTool();
				_calibTools[i].Calibration.ComputationMode = CogCalibFixComputationModeConstants.Linear;
				_calibTools[i].Calibration.FiducialMark = CogCalibCheckerboardFiducialConstants.TopLeftBlack;
			}
		}

		/// <summary>
		/// With fewer than two images, it clears the flag and leaves the geometry unchanged.
		/// Otherwise it calibrates the first ImageCount tools from the images SnapCalibImages
		/// stored, then grows a bounding box in image 0's pixel space. An exception from Calibrate
		/// or the cast leaves the geometry and flag as they were, since both are written only after
		/// the loop.
		/// </summary>
		public void Calibration()
		{
			if (_imageCount < 2)
			{
				IsCalibed = false;
				return;
			}
			
			CogTransform2DLinear[] transforms = new CogTransform2DLinear[_imageCount];
			int[] widths = new int[_imageCount];
			int[] heights = new int[_imageCount];
			for (int i = 0; i < _imageCount; i++)
			{
				_calibTools[i].Calibration.Calibrate();
				// The cast needs a linear transform, which the Linear computation mode set in
				// InitializeCalibTools provides.
				transforms[i] = (CogTransform2DLinear)_calibTools[i].Calibration.GetComputedUncalibratedFromCalibratedTransform();
				widths[i] = _calibTools[i].Calibration.CalibrationImage.Width;
				heights[i] = _calibTools[i].Calibration.CalibrationImage.Height;
			}

            // The box starts as image 0's own rectangle, (0,0) to (width0,height0), because image
            // 0's pixel grid is the canvas reference.
            _minX = 0;
            double maxX = (double)widths[0] * 1.0;
			_minY = 0;
            double maxY = (double)heights[0] * 1.0;
			for (int j = 1; j < _imageCount; j++)
			{
                // Inverse of j maps pixel j to calibrated space, and transforms[0] maps that to pixel
                // 0. The product places image j's pixels in image 0's coordinates.
                CogTransform2DLinear transform = transforms[0] * transforms[j].Invert();

                // Mapping only the four corners is enough: a linear transform turns the image
                // rectangle into a parallelogram whose extremes lie at those corners.
                double x1 = 0, y1 = 0; // 左上
                transform.MapPoint(0, 0, out x1, out y1);
                double x2 = 0, y2 = 0; // 右上
                transform.MapPoint(widths[j], 0, out x2, out y2);
                double x3 = 0, y3 = 0; // 左下
                transform.MapPoint(0, heights[j], out x3, out y3);
                double x4 = 0, y4 = 0; // 右下
                transform.MapPoint(widths[j], heights[j], out x4, out y4);

                // Every mapped corner can widen the box in any direction, including past image 0's
                // left or top edge, which makes _minX or _minY negative.
                if (x1 < _minX) _minX = x1;
                if (x1 > maxX) maxX = x1;
                if (y1 < _minY) _minY = y1;
                if (y1 > maxY) maxY = y1;

                if (x2 < _minX) _minX = x2;
                if (x2 > maxX) maxX = x2;
                if (y2 < _minY) _minY = y2;
                if (y2 > maxY) maxY = y2;

                if (x3 < _minX) _minX = x3;
                if (x3 > maxX) maxX = x3;
                if (y3 < _minY) _minY = y3;
                if (y3 > maxY) maxY = y3;

                if (x4 < _minX) _minX = x4;
                if (x4 > maxX) maxX = x4;
                if (y4 < _minY) _minY = y4;
                if (y4 > maxY) maxY = y4;
            }
            // For example, image 0 of 640×480 plus one image whose corners map to x 600..1240 and
            // y -10..470 gives minX 0, maxX 1240, minY -10, maxY 480. That yields width (int)(1240
            // + 1.5) = 1241 and height (int)(490 + 1.5) = 491. The added 1.5 rounds the span and
            // adds one pixel for the inclusive edge.
            _stitchedWidth = (int)(maxX - _minX + 1.5);
			_stitchedHeight = (int)(maxY - _minY + 1.5);

			// Set last, so the flag turns true only after all geometry fields hold the new values.
			_isCalibed = true;
		}

		/// <summary>
		/// Must run before Calibration, since it supplies the images the calibration tools
		/// calibrate from. It rebuilds the tools if their array is missing or wrongly sized. If
		/// there is no image array, it sets the count to 0 and throws. Otherwise it converts each
		/// of the first number inputs to intensity and stores a pixel copy as that slot's
		/// calibration image.
		/// </summary>
		public void SnapCalibImages(int number)
		{
            if (_calibTools == null || _calibTools.Length != maxImageCount)
			{
				InitializeCalibTools();
			}
			if (_inputImages == null)
			{
				_imageCount = 0;
				throw new Exception("No Camera Image Input");
			}
			// Assigning the field bypasses the ImageCount setter, so _isCalibed is not cleared
			// here; call Calibration afterwards to refresh the geometry.
			_imageCount = number;
            
			// One converter serves every slot. Each output is copied with its pixels before the
			// next Run, so each tool keeps its own image.
			CogImageConvertTool cogImageConvertTool = new CogImageConvertTool();
			cogImageConvertTool.RunParams.RunMode = CogImageConvertRunModeConstants.Intensity;
			for (int i = 0; i < maxImageCount; i++)
			{
				if (number <= i)
				{
					break;
				}
				// Throws when the array has no slot i. For example, a 4-slot array with number 5
				// fails at i = 4, after slots 0 to 3 are already stored.
				if (_inputImages.Length < i + 1)
				{
					throw new Exception("Insufficient Camera Image Input");
				}
				cogImageConvertTool.InputImage = _inputImages[i];
				cogImageConvertTool.Run();
				_calibTools[i].Calibration.CalibrationImage = cogImageConvertTool.OutputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
			}
			// Raised once, with bit 1, after all calibration images are stored.
			OnChanged(1L);
		}
    }
}

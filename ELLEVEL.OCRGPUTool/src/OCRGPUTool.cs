/*
 * Runs OCR as a VisionPro tool, with the work done on a background task that the tool's run call
 * wakes and then waits on. InternalRun sets _isRunning and signals an AutoResetEvent. The worker
 * loop started by each constructor calls _operator.Execute on InputImage and Region, stores
 * Result, copies the image into _OutputImage and clears _isRunning. InternalRun spins until the
 * flag clears and reports Accept only when Result.Message is null. Dispose stops the loop by
 * setting _needEndLoop and signalling the event.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using Cognex.VisionPro.ImageProcessing;
using System.Security;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;


namespace ELLEVEL
{
	[Editor(typeof(ocrtoolgpuV2), typeof(Control)), CogDefaultToolInputTerminal(0, "InputImage", "InputImage"), CogDefaultToolInputTerminal(1, "Region", "Region"), CogDefaultToolOutputTerminal(1, "Result", "Result.OCRBoxs"), CogDefaultToolOutputTerminal(0, "Result", "Result.OCRLabels"), DesignerCategory("")]
	[Serializable]
	public class OCRGPUTool : CogToolBase
	{
		public new OCRLastRunRecordConstants LastRunRecordEnable
		{
			get
			{
				return (OCRLastRunRecordConstants)LastRunRecordEnable_;
			}
			set
			{
				LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
			}
		}
		public new OCRCurrentRunRecordConstants CurrentRunRecordEnable
		{
			get
			{
				return (OCRCurrentRunRecordConstants)CurrentRecordEnable_;
			}
			set
			{
				CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
		}

		/// <summary>
		/// Record defaults: 3 sets bits 1 and 2, so current records hold the input image and the
		/// region; 1 makes last-run records hold the output image. Every constructor starts its own
		/// worker loop.
		/// </summary>
		public OCRGPUTool()
		{
			CurrentRecordEnable_ = 3;
			LastRunRecordEnable_ = 1;
			_CogRectangle = new CogRectangle();
			_CogRectangle.SelectedSpaceName = "0@*";
			_CogRectangle.Interactive = true;
			_CogRectangle.GraphicDOFEnable = CogRectangleDOFConstants.All;
			ExecuteTask();
		}

		/// <summary>
		/// Copies image pixels, the rectangle shape, and cloned results and operator, so the copy
		/// shares none of these with the source.
		/// </summary>
		public OCRGPUTool(OCRGPUTool otherTool) : base(otherTool)
		{
			if(otherTool._InputImage != null)
				_InputImage = otherTool._InputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
			if(otherTool._CogRectangle != null)
				_CogRectangle = otherTool._CogRectangle.Copy(CogCopyShapeConstants.All);
			if(otherTool._Result != null)
				_Result = (OCRToolResults)((ICloneable)otherTool._Result).Clone();
			if(otherTool._operator != null)
				_operator = (OCR)((ICloneable)otherTool._operator).Clone();
			ExecuteTask();
		}

		/// <summary>
		/// Tasks are not serialized, so a deserialized tool needs a fresh worker loop like the
		/// other constructors.
		/// </summary>
		public OCRGPUTool(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			ExecuteTask();
		}

		protected override object Clone()
		{
			return new OCRGPUTool(this);
		}

		public ICogImage InputImage
		{
			get
			{
				return _InputImage;
			}
			set
			{
				// A null current value always takes the new value and raises the change, even when
				// the new value is also null.
				if(_InputImage == null || !_InputImage.Equals(value))
				{
					_InputImage = value;
					OnChanged(SfInputImage | 1L);
				}
			}
		}

		public CogRectangle Region
		{
			get
			{
				return _CogRectangle;
			}
			set
			{
				if(_CogRectangle == null || !_CogRectangle.Equals(value))
				{
					_CogRectangle = value;
					OnChanged(SfRegion | 1L);
				}
			}
		}

		public OCRToolResults Result
		{
			get
			{
				return this._Result;
			}
			set
			{
				if(_Result == null || !_Result.Equals(value))
				{
					_Result = value;
					OnChanged(SfResult);
				}
			}
		}

		public OCR Operator
		{
			get
			{
				return _operator;
			}
			set
			{
				if(_operator == null || !_operator.Equals(value))
				{
					_operator = value;
					this.OnChanged(SfOperator);
				}
			}
		}
		#region run handler
		protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
		{
			// The region record is nested under the image record, so the outer bit 1 gates both: a
			// value of 2 alone adds no records.
			if(((int)CurrentRunRecordEnable & 1) > 0)
			{
				CogRecord imageRecord = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Result, false, _InputImage, null);
				newRecord.SubRecords.Add(imageRecord);
				if(((int)CurrentRunRecordEnable & 2) > 0 && _InputImage != null)
					imageRecord.SubRecords.Add(new CogRecord("Region", typeof(CogRectangle), CogRecordUsageConstants.Input, true, _CogRectangle, null));
			}
		}

		protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
		{
			if(((int)LastRunRecordEnable & 1) > 0)
			{
				CogRecord imageRecord = new CogRecord("OutputImage", typeof(ICogImage), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, _OutputImage, null);
				newRecord.SubRecords.Add(imageRecord);
				// Boxes are added as OCRBox0, OCRBox1 and so on only when the operator asks for
				// them; labels follow the same pattern under OCRlabel names.
				if (_operator.IsDisplayROIRegion && _Result != null)
				{
					if (_Result.OCRBoxs != null)
					{
						for (int u = 0; u < _Result.OCRBoxs.Count; u++)
						{
							imageRecord.SubRecords.Add(new CogRecord("OCRBox" + u.ToString(), typeof(CogRectangle), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, _Result.OCRBoxs[u], null));
						}
					}
                }
				if (_operator.IsDisplayLabel && _Result != null)
				{
                    if (_Result.OCRLabels != null)
                    {
                        for (int o = 0; o < _Result.OCRLabels.Count; o++)
                        {
                            imageRecord.SubRecords.Add(new CogRecord("OCRlabel" + o.ToString(), typeof(CogRectangle), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, _Result.OCRLabels[o], null));
                        }
                    }
                }
            }
		}

		/// <summary>
		/// The flag is set before signalling, so the worker's clear at the end of its pass cannot
		/// be lost.
		/// </summary>
		protected override CogToolResultConstants InternalRun(ref string message)
		{
			_isRunning = true;
			_autoResetEvent.Set();
			while (_isRunning)
			{
				// 等待線程完成
			}
			OnChanged(2L);
			message = Result.Message;
			// Any non-null message, from the null-image check or a caught exception, turns the run
			// into Error.
			return message == null ? CogToolResultConstants.Accept : CogToolResultConstants.Error;
		}

		/// <summary>
		/// Each call starts one loop that handles one pass per signal until _needEndLoop is set.
		/// </summary>
		public void ExecuteTask()
		{
			Task.Run(() =>
			{
				while (!_needEndLoop)
				{
					_autoResetEvent.WaitOne();
                    // Dispose signals the event to wake this wait, and this check makes the loop
                    // return without running OCR.
                    if (_needEndLoop)
                        return;
                    try
					{
					    if (_InputImage == null)
						{
							// The text goes into the existing result object, which InternalRun
							// then reads as an error.
							_Result.Message = "Input image is null. Cannot compute thresholding.";
						}
						else
						{
							Result = _operator.Execute(InputImage, Region);
							// The output image is copied after OCR succeeds, so the last-run
							// record shows the pixels this pass processed.
							_OutputImage = InputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
                        }
				    }
					catch (OCRToolException ex)
					{
						_Result.Message = ex.msg;
					}
					catch (Exception ex)
					{
						_Result.Message = ex.Message;
					}
					finally
					{
						// This must run on every path, or InternalRun would spin forever.
						_isRunning = false;
					}
				}
			});
		}

		/// <summary>
		/// Setting the flags before Set lets the woken worker see _needEndLoop and return.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
            _needEndLoop = true;
            _isRunning = false;
			_autoResetEvent.Set();
        }
		#endregion

		#region private variable

		[CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
		private ICogImage _InputImage;

		private ICogImage _OutputImage;

		private CogRectangle _CogRectangle;

		/// <summary>
		/// Created up front so the error paths have a result whose Message can be set before any
		/// successful run.
		/// </summary>
		private OCRToolResults _Result = new OCRToolResults();

		private OCR _operator = new OCR();

		/// <summary>
		/// Change-flag bits are distinct powers of two, so they can be ORed together in OnChanged;
		/// SfNextSf is the next unused bit.
		/// </summary>
		public const long SfInputImage = 32L;

		public const long SfRegion = 64L;

		public const long SfResult = 256L;

		public const long SfOCRBoxs = 512L;

		public const long SfOperator = 1024L;

		public const long SfCurrentRunRecordEnable = 2048L;

		public const long SfLastRunRecordEnable = 4096L;

		protected const long SfNextSf = 8192L;
        /// <summary>
        /// An auto-reset event releases one wait per Set and then resets, so each run triggers one
        /// pass; it starts unset so the worker waits for the first run.
        /// </summary>
        private AutoResetEvent _autoResetEvent = new AutoResetEvent(initialState: false);
        /// <summary>
        /// Volatile so the thread spinning in InternalRun sees the worker's write.
        /// </summary>
        private volatile bool _isRunning = false;
        private bool _needEndLoop = false;
        #endregion
    }

	/// <summary>
	/// Message returns msg, so the parameterless constructor yields a null message.
	/// </summary>
	internal class OCRToolException : CogException
    {
        public string msg;

        public OCRToolException()
		{
		}

		public OCRToolException(string srcMsg)
		{
			msg = srcMsg;
		}

		private OCRToolException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override string Message
        {
			get { return msg; }
        }
	}
}

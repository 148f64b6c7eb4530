/*
 * Holds the settings of the DLSetPin atom and edits its list of pin rows: adding, removing,
 * renaming, copying, reordering and selecting rows and pins. Each change raises PinRowChanged with
 * a mode naming what happened. A new row gets a unique "RowN" name and a first pin index one past
 * the highest in use. AutoFitImage then lays it out in pixel space over the calibrated image, or
 * over the input image when NeedCalibration is off, and TransformRow moves it into the PMAlign
 * space. DoSerialize and DoDeserialize write and read the settings as XML attributes, plus child
 * elements for references, rows, ROIs and the atom's executors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin
{
	/// <summary>
	/// Settings owned by one AtomDLSetPin, whose services and executors it reads; CurrentRow and
	/// CurrentPin hold the selection state that the row and selection methods keep in step with the
	/// Selected flags.
	/// </summary>
	public class AtomDLSetPinSetting : AtomInputSettingBase
	{
		private const string SegServiceMode = "ServiceMode";

		private const string SegImage = "InputImage";

		private const string SegNeedCalibration = "NeedCalibration";

		private const string SegCalibrationFileName = "CalibrationFileName";

		private const string SegCalibrationOutputSpaceName = "CalibrationSpaceName";

		private const string SegNeedPMAlign = "NeedPMAlign";

		private const string SegPMAlignSpaceName = "PMAlignSpaceName";

		private const string SegSearchMode = "SearchMode";

		private const string SegPins = "Pins";

		private const string SegROIInPixelSpace = "ROIInPixelSpace";

		private const string SegROIInPMAlignSpace = "ROIInPMAlignSpace";

		private const string SegModelPath = "ModelPath";

		private const string SegCPUThreadsCount = "CPUThreadsCount";

		private const string SegScoreThreshold = "ScoreTHreshold";

		private const string SegNeedCreateROIGraphic = "NeedCreateROIGraphic";

		private const string SegLabelGraphicMode = "LabelGraphicMode";

		private const string SegServiceExecutor = "ServiceExecutor";

		private const string SegCalibExecutor = "CalibExecutor";

		private const string SegPMAlignExecutor = "PMAlignExecutor";

		private const string SegSearchExecutor = "SearchExecutor";

		private const int DefaultPinCount = 4;

		/// <summary>
		/// Pin last chosen by SelectPin; cleared when its row is removed, when another row is
		/// selected, or by ClearSelection.
		/// </summary>
		private PinParameter _currentPin;

		/// <summary>
		/// Row holding the selection; AddRow, RemoveRow, SelectRow and SelectPin move it,
		/// ClearSelection nulls it.
		/// </summary>
		private PinParameterRow _currentRow;

		/// <summary>
		/// Defaults to "Calibration" for new settings, but DoDeserialize falls back to an empty
		/// string when the attribute is absent.
		/// </summary>
		public string CalibOutputSpaceName { get; set; } = "Calibration";


		/// <summary>
		/// Space that row ROIs are stored in; AddRow, CopyRow and UpdatePinCount all pass it on.
		/// </summary>
		public string PMAlignSpaceName { get; set; } = string.Empty;


		/// <summary>
		/// New settings start in DeepLearning mode, while a loaded setting without the attribute
		/// gets Normal.
		/// </summary>
		public SearchPinMode SearchMode { get; set; } = SearchPinMode.DeepLearning;


		public AtomDLSetPin Atom { get; }

		public DLSetPinServiceMode ServiceMode { get; set; }

		/// <summary>
		/// Reference resolved by GetInputImage; replaced by a fresh item read from XML in
		/// DoDeserialize.
		/// </summary>
		public RefItem<object> InputImage { get; set; }

		public RefRectAffine DLSearchROIInPixelSpace { get; set; }

		public VPRectAffine DLSearchROIInPMAlignSpace { get; set; }

		public string CalibrationFileName { get; set; }

		public bool NeedCalibration { get; set; }

		public bool NeedPMAlign { get; set; }

		public string ModelPath { get; set; }

		public int CPUThreadsCount { get; set; } = 4;


		public double ScoreThreshold { get; set; } = 0.6;


		/// <summary>
		/// Row order is the serialized order and the order MoveUpRow and MoveDownRow change. Every
		/// row method finds rows by Name, so if two rows share a name they all act on the first
		/// one.
		/// </summary>
		public List<PinParameterRow> Rows { get; set; } = new List<PinParameterRow>();


		/// <summary>
		/// Raised after each change; ClearSelection may pass a null row when no pin was selected.
		/// </summary>
		public event PinRowChangedDelegate PinRowChanged;

		/// <summary>
		/// Reference item saved as the ModelPath child element, separate from the ModelPath string
		/// attribute.
		/// </summary>
		public RefItem<string> ModelFilePath { get; set; }

		public bool NeedCreateROIGraphic { get; set; }

		public PinLabelMode LabelGraphicMode { get; set; } = PinLabelMode.HeadTail;


		public PinParameter CurrentPin
		{
			get
			{
				return _currentPin;
			}
			set
			{
				_currentPin = value;
			}
		}

		public PinParameterRow CurrentRow
		{
			get
			{
				return _currentRow;
			}
			set
			{
				_currentRow = value;
			}
		}

		/// <summary>
		/// Both reference items are created through this setting, and the pixel-space ROI is tagged
		/// with the "Pixel" space name.
		/// </summary>
		public AtomDLSetPinSetting(AtomDLSetPin atom)
			: base()
		{
			Atom = atom;
			InputImage = CreateRefItem<object>();
			DLSearchROIInPixelSpace = new RefRectAffine(this)
			{
				SpaceName = "Pixel"
			};
			DLSearchROIInPMAlignSpace = new VPRectAffine();
			ModelFilePath = CreateRefItem<string>();
		}

		/// <summary>
		/// A DALMELIO image is returned as is; a Cog image is converted through the atom's
		/// CogService. Null comes back when the reference resolves to nothing or to any other type.
		/// </summary>
		public IImage GetInputImage()
		{
			object referencedData = GetReferencedData<object>(InputImage);
			if (referencedData == null)
			{
				return null;
			}
			if (referencedData is IVPImage result)
			{
				return result;
			}
			if (Atom.CogService.IsICogImage(referencedData.GetType()))
			{
				return Atom.CogService.ObjectToICogImage(referencedData);
			}
			return null;
		}

		/// <summary>
		/// Returns the calibration executor's output whatever NeedCalibration says.
		/// </summary>
		public IImage GetImageForProcess()
		{
			return Atom.CalibrationExecutor.CalibratedImage;
		}

		/// <summary>
		/// The name and first index are worked out before the row is added, so the new row does not
		/// count against itself. With pins up to index 8 and only Row2 present, it becomes Row1
		/// with four pins starting at 9. CurrentPin is cleared so the selection points only at the
		/// new row.
		/// </summary>
		public void AddRow()
		{
			PinParameterRow pinParameterRow = new PinParameterRow(Atom.SearchPinExecutor, NewRowName(), NewFirstPinIndex())
			{
				Count = 4
			};
			UpdateRow(pinParameterRow, PMAlignSpaceName);
			Rows.Add(pinParameterRow);
			CurrentRow = pinParameterRow;
			CurrentPin = null;
			this.PinRowChanged?.Invoke(pinParameterRow, PinRowChangeMode.Added);
		}

		/// <summary>
		/// The row that slides into the removed slot becomes current, else the last row, else none.
		/// Removing B from A,B,C selects C; removing C selects B. The event carries the caller's
		/// row object.
		/// </summary>
		public void RemoveRow(PinParameterRow row)
		{
			if (row == null)
			{
				return;
			}
			PinParameterRow pinParameterRow = Rows.FirstOrDefault((PinParameterRow x) => x.Name == row.Name);
			if (pinParameterRow != null)
			{
				int index = Rows.IndexOf(pinParameterRow);
				if (CurrentPin != null && CurrentPin.Row.Name == pinParameterRow.Name)
				{
					CurrentPin = null;
				}
				Rows.Remove(pinParameterRow);
				if (Rows.Count > index)
				{
					CurrentRow = Rows[index];
				}
				else if (Rows.Count > 0)
				{
					CurrentRow = Rows[Rows.Count - 1];
				}
				else
				{
					CurrentRow = null;
				}
				this.PinRowChanged?.Invoke(row, PinRowChangeMode.Removed);
			}
		}

		/// <summary>
		/// Fails on a null row, a missing row, or a name held by any row, including the row's own
		/// current name.
		/// </summary>
		public bool RenameRow(PinParameterRow row, string newName)
		{
			if (row == null)
			{
				return false;
			}
			if (Rows.Any((PinParameterRow x) => x.Name == newName))
			{
				return false;
			}
			PinParameterRow pinParameterRow = Rows.FirstOrDefault((PinParameterRow x) => x.Name == row.Name);
			if (pinParameterRow != null)
			{
				pinParameterRow.Name = newName;
				this.PinRowChanged?.Invoke(pinParameterRow, PinRowChangeMode.Renamed);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The copy is appended with a fresh name and first index, and its pins are renamed to
		/// match. CurrentRow stays as it was.
		/// </summary>
		public void CopyRow(PinParameterRow row)
		{
			if (row == null)
			{
				return;
			}
			PinParameterRow pinParameterRow = Rows.FirstOrDefault((PinParameterRow x) => x.Name == row.Name);
			if (pinParameterRow != null)
			{
				PinParameterRow pinParameterRow2 = pinParameterRow.Copy();
				pinParameterRow2.Name = NewRowName();
				pinParameterRow2.FirstPinIndex = NewFirstPinIndex();
				pinParameterRow2.UpdatePinNames();
				// The shift is 2% of the image width; width stays 0, giving no shift, when the
				// image is of neither known type.
				double imageWidth = 0.0;
				IImage image = null;
				if (NeedCalibration)
				{
					image = Atom.CalibrationExecutor.CalibratedImage;
				}
				else
				{
					image = GetInputImage();
				}
				if (image is IVPImage iVPImage)
				{
					imageWidth = iVPImage.Width;
					_ = iVPImage.Height;
				}
				else if (image is IICogImage iICogImage)
				{
					imageWidth = iICogImage.Width;
					_ = iICogImage.Height;
				}
				// Transforming (0,0) as well and taking the difference cancels the translation, so
				// only scale and rotation act on the offset. For width 1000 under an identity
				// transform, (20,20) gives a length of about 28.28, which is added to both X and Y
				// of every pin.
				VPTransform transform = Atom.DLSetPinService.GetTransform(image, Atom.DLSetPinService.PixelSpaceName, PMAlignSpaceName);
				transform.Transform(imageWidth * 0.02, imageWidth * 0.02, out var trnsfrmX, out var trnsfrmY);
				transform.Transform(0.0, 0.0, out var trnsfrmX2, out var trnsfrmY2);
				double offsetDistance = Math.Sqrt((trnsfrmX - trnsfrmX2) * (trnsfrmX - trnsfrmX2) + (trnsfrmY - trnsfrmY2) * (trnsfrmY - trnsfrmY2));
				foreach (PinParameter pin in pinParameterRow2.Pins)
				{
					pin.ROI.CenterX += offsetDistance;
					pin.ROI.CenterY += offsetDistance;
				}
				Rows.Add(pinParameterRow2);
				this.PinRowChanged?.Invoke(pinParameterRow2, PinRowChangeMode.Added);
			}
		}

		/// <summary>
		/// Nothing happens when the row is already first or is not found; the event fires only on
		/// an actual move.
		/// </summary>
		public void MoveUpRow(PinParameterRow row)
		{
			if (row == null)
			{
				return;
			}
			PinParameterRow pinParameterRow = Rows.FirstOrDefault((PinParameterRow x) => x.Name == row.Name);
			if (pinParameterRow != null)
			{
				int index = Rows.IndexOf(pinParameterRow);
				if (index > 0)
				{
					Rows.RemoveAt(index);
					Rows.Insert(index - 1, pinParameterRow);
					this.PinRowChanged?.Invoke(pinParameterRow, PinRowChangeMode.MoveUp);
				}
			}
		}

		/// <summary>
		/// Nothing happens when the row is already last or is not found.
		/// </summary>
		public void MoveDownRow(PinParameterRow row)
		{
			if (row == null)
			{
				return;
			}
			PinParameterRow pinParameterRow = Rows.FirstOrDefault((PinParameterRow x) => x.Name == row.Name);
			if (pinParameterRow != null)
			{
				int index = Rows.IndexOf(pinParameterRow);
				if (index < Rows.Count - 1)
				{
					Rows.RemoveAt(index);
					Rows.Insert(index + 1, pinParameterRow);
					this.PinRowChanged?.Invoke(pinParameterRow, PinRowChangeMode.MoveDown);
				}
			}
		}

		/// <summary>
		/// Pins are matched by Name across all rows. Every row is deselected first and only the
		/// matching pin's row is reselected. If no pin matches, all flags are cleared, but
		/// CurrentPin and CurrentRow keep their old values. The event reports the row of the
		/// caller's pin object.
		/// </summary>
		public void SelectPin(PinParameter selection)
		{
			if (selection == null)
			{
				return;
			}
			foreach (PinParameterRow row in Rows)
			{
				row.Selected = false;
				foreach (PinParameter pin in row.Pins)
				{
					if (pin.Name == selection.Name)
					{
						pin.Row.Selected = true;
						pin.Selected = true;
						CurrentPin = pin;
						CurrentRow = pin.Row;
					}
					else
					{
						pin.Selected = false;
					}
				}
			}
			this.PinRowChanged?.Invoke(selection.Row, PinRowChangeMode.SelectionChanged);
		}

		/// <summary>
		/// Remembers the last selected pin it meets so the event can report that pin's row.
		/// </summary>
		public void ClearSelection()
		{
			PinParameter pinParameter = null;
			foreach (PinParameterRow row in Rows)
			{
				row.Selected = false;
				foreach (PinParameter pin in row.Pins)
				{
					if (pin.Selected)
					{
						pinParameter = pin;
					}
					pin.Selected = false;
				}
			}
			CurrentPin = null;
			CurrentRow = null;
			this.PinRowChanged?.Invoke(pinParameter?.Row, PinRowChangeMode.SelectionChanged);
		}

		/// <summary>
		/// Null, empty and rooted paths come back unchanged.
		/// </summary>
		public string GetAbsolutePath(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				return filePath;
			}
			if (System.IO.Path.IsPathRooted(filePath))
			{
				return filePath;
			}
			// Relative paths are resolved against the ZALNOVIO folder when that service is registered.
			// Otherwise they are returned unchanged.
			if (ServiceManager.Instance.GetService<IZalnovioService>() is IZalnovioService iZalnovioService)
			{
				return System.IO.Path.Combine(iZalnovioService.ZalnovioFolder, filePath);
			}
			return filePath;
		}

		/// <summary>
		/// The matching row is flagged and its pins keep their flags. Pins of every other row are
		/// deselected, and CurrentPin is cleared when its name matches one of them.
		/// </summary>
		public void SelectRow(PinParameterRow selection)
		{
			if (selection == null)
			{
				return;
			}
			foreach (PinParameterRow row in Rows)
			{
				if (row.Name == selection.Name)
				{
					row.Selected = true;
					CurrentRow = row;
					continue;
				}
				row.Selected = false;
				foreach (PinParameter pin in row.Pins)
				{
					pin.Selected = false;
					if (CurrentPin?.Name == pin.Name)
					{
						CurrentPin = null;
					}
				}
			}
			this.PinRowChanged?.Invoke(selection, PinRowChangeMode.SelectionChanged);
		}

		/// <summary>
		/// keepHeadAndTail is true, so only UpdatePins runs and existing ROIs are not laid out
		/// again.
		/// </summary>
		public void UpdatePinCount(PinParameterRow row, int count)
		{
			row.Count = count;
			UpdateRow(row, PMAlignSpaceName, keepHeadAndTail: true);
			this.PinRowChanged?.Invoke(row, PinRowChangeMode.PinChanged);
		}

		/// <summary>
		/// Always reports success; pin names are rebuilt from the new index.
		/// </summary>
		public bool UpdateFirstPinIndex(PinParameterRow row, int index)
		{
			row.FirstPinIndex = index;
			row.UpdatePinNames();
			this.PinRowChanged?.Invoke(row, PinRowChangeMode.PinChanged);
			return true;
		}

		/// <summary>
		/// Without keepHeadAndTail, the pins are laid out in pixel space and then moved into
		/// spaceName, overwriting any ROI edits.
		/// </summary>
		public void UpdateRow(PinParameterRow row, string spaceName, bool keepHeadAndTail = false)
		{
			row.UpdatePins();
			if (!keepHeadAndTail)
			{
				AutoFitImage(row, Atom.DLSetPinService.PixelSpaceName);
				TransformRow(Atom.DLSetPinService.PixelSpaceName, spaceName, ref row);
			}
		}

		/// <summary>
		/// Places the pins as equal squares in one horizontal line centred vertically. The gap is
		/// half a cell, and the line spans 10% to 90% of the width, since (3n-1)/2 cells fill 0.8
		/// of it. Any exception stops the layout silently, leaving unreached pins as they were.
		/// </summary>
		private void AutoFitImage(PinParameterRow row, string currentSpaceName)
		{
			try
			{
				IVPImage iVPImage = null;
				string targetSpaceName = "Pixel";
				IImage image = null;
				if (NeedCalibration)
				{
					image = Atom.CalibrationExecutor.CalibratedImage;
				}
				else
				{
					image = GetInputImage();
				}
				if (image is IVPImage)
				{
					targetSpaceName = "Pixel";
					iVPImage = (IVPImage)image;
				}
				else if (image is IICogImage iICogImage)
				{
					targetSpaceName = "#";
					// The converted image is used only for its size; the transform below is built
					// from the original image.
					iVPImage = iICogImage.ToVPImage();
				}
				if (iVPImage != null)
				{
					// Cog images use "#" as their pixel space name and DALMELIO images use
					// "Pixel", so the target space follows the image type.
					VPTransform transform = Atom.DLSetPinService.GetTransform(image, currentSpaceName, targetSpaceName);
					int width = iVPImage.Width;
					int height = iVPImage.Height;
					// For width 1000, height 800 and Count 4, the cell is 1600/11 ≈ 145.45. initX
					// is 100 and initY ≈ 327.27, so the centres fall at about X 172.7, 390.9,
					// 609.1, 827.3 with Y 400.
					double cellSize = width * 1.6 / (3 * row.Count - 1);
					double initX = width * 0.1;
					double initY = (height - cellSize) * 0.5;
					for (int i = 0; i < row.Pins.Count; i++)
					{
						double centerX = initX + i * cellSize * 1.5 + cellSize * 0.5;
						double centerY = initY + cellSize * 0.5;
						transform.Transform(centerX, centerY, out var trnsfrmX, out var trnsfrmY);
						row.Pins[i].ROI.CenterX = trnsfrmX;
						row.Pins[i].ROI.CenterY = trnsfrmY;
						// Sizes are scaled by the transform so the squares keep their pixel extent
						// in the target space.
						row.Pins[i].ROI.Width = cellSize * transform.ScaleX;
						row.Pins[i].ROI.Height = cellSize * transform.ScaleY;
						row.Pins[i].ROI.Rotation = 0.0;
						row.Pins[i].ROI.Skew = 0.0;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The calibrated image is always used here. When it is null, the ROIs stay in the source
		/// space values.
		/// </summary>
		private void TransformRow(string oldSpaceName, string newSpaceName, ref PinParameterRow row)
		{
			IImage image = null;
			image = Atom.CalibrationExecutor.CalibratedImage;
			if (image != null)
			{
				VPTransform transform = Atom.DLSetPinService.GetTransform(image, oldSpaceName, newSpaceName);
				foreach (PinParameter pin in row.Pins)
				{
					VPRectAffine geometry = new VPRectAffine(pin.ROI.CenterX, pin.ROI.CenterY, pin.ROI.Width, pin.ROI.Height, pin.ROI.Rotation, pin.ROI.Skew);
					VPRectAffine vPRectAffine = transform.TransformGeometry(geometry) as VPRectAffine;
					pin.ROI.CenterX = vPRectAffine.CenterX;
					pin.ROI.CenterY = vPRectAffine.CenterY;
					pin.ROI.Width = vPRectAffine.Width;
					pin.ROI.Height = vPRectAffine.Height;
					pin.ROI.Rotation = vPRectAffine.Rotation;
					pin.ROI.Skew = vPRectAffine.Skew;
				}
			}
		}

		/// <summary>
		/// Tries Row1, Row2 and so on, returning the first unused name; with Row1 and Row3 present
		/// it returns Row2.
		/// </summary>
		private string NewRowName()
		{
			string baseName = "Row";
			int index = 1;
			while (Rows.Any((PinParameterRow r) => r.Name == $"{baseName}{index}"))
			{
				index++;
			}
			return $"{baseName}{index}";
		}

		/// <summary>
		/// Every row must hold at least one pin, since Max over an empty pin list throws. Rows with
		/// pin indices up to 12 give 13.
		/// </summary>
		private int NewFirstPinIndex()
		{
			if (Rows.Count > 0)
			{
				return Rows.Max((PinParameterRow x) => x.Pins.Max((PinParameter p) => p.Index)) + 1;
			}
			return 1;
		}

		/// <summary>
		/// InitializeService runs after the reference items are restored and before the executors
		/// are read. The InputImage and ModelPath elements must exist, since their RefItem children
		/// are read without a null check.
		/// </summary>
		protected override void DoDeserialize(XElement ele)
		{
			DateTime now = DateTime.Now;
			if (InstanceLogBase.IsInfoEnable)
			{
				RunningLog.WriteInfo(VPModule.ATOM, Atom.Name, Atom.DisplayName, "DoDeserialize start");
			}
			// Missing attributes fall back to the defaults given here; ModelPath keeps its current
			// value.
			ServiceMode = XmlHelper.GetAttributeValue(ele, "ServiceMode", DLSetPinServiceMode.Cog);
			InputImage = CreateRefItem(ele.Element("InputImage").Element("RefItem"), null) as RefItem<object>;
			ModelFilePath = CreateRefItem(ele.Element("ModelPath").Element("RefItem"), null) as RefItem<string>;
			Atom.InitializeService();
			NeedCalibration = XmlHelper.GetAttributeValue(ele, "NeedCalibration", defaultValue: false);
			CalibrationFileName = XmlHelper.GetAttributeValue(ele, "CalibrationFileName", string.Empty);
			CalibOutputSpaceName = XmlHelper.GetAttributeValue(ele, "CalibrationSpaceName", string.Empty);
			NeedPMAlign = XmlHelper.GetAttributeValue(ele, "NeedPMAlign", defaultValue: false);
			PMAlignSpaceName = XmlHelper.GetAttributeValue(ele, "PMAlignSpaceName", string.Empty);
			SearchMode = XmlHelper.GetAttributeValue(ele, "SearchMode", SearchPinMode.Normal);
			ModelPath = XmlHelper.GetAttributeValue(ele, "ModelPath", ModelPath);
			CPUThreadsCount = XmlHelper.GetAttributeValue(ele, "CPUThreadsCount", 4);
			ScoreThreshold = XmlHelper.GetAttributeValue(ele, "ScoreTHreshold", 0.6);
			NeedCreateROIGraphic = XmlHelper.GetAttributeValue(ele, "NeedCreateROIGraphic", defaultValue: false);
			LabelGraphicMode = XmlHelper.GetAttributeValue(ele, "LabelGraphicMode", PinLabelMode.HeadTail);
			// Loaded rows are appended to Rows, not swapped in for its contents.
			XElement xElement = ele.Element("Pins");
			if (xElement != null && xElement.HasElements)
			{
				foreach (XElement item in xElement.Elements())
				{
					Rows.Add(new PinParameterRow(Atom.SearchPinExecutor, item));
				}
			}
			XElement xElement2 = ele.Element("ROIInPixelSpace");
			if (xElement2 != null)
			{
				DLSearchROIInPixelSpace.Deserialize(xElement2.Element("RefGeometry"));
			}
			XElement xElement3 = ele.Element("ROIInPMAlignSpace");
			if (xElement3 != null)
			{
				DLSearchROIInPMAlignSpace.Deserialize(xElement3.Element("VPGeometry"));
			}
			// Each executor is read only when its element is present, so older settings without it
			// keep the executor's current state.
			XElement xElement4 = ele.Element("CalibExecutor");
			if (xElement4 != null)
			{
				Atom.CalibrationExecutor.Deserialize(xElement4);
			}
			XElement xElement5 = ele.Element("PMAlignExecutor");
			if (xElement5 != null)
			{
				Atom.PMAlignExecutor.Deserialize(xElement5);
			}
			XElement xElement6 = ele.Element("SearchExecutor");
			if (xElement6 != null)
			{
				Atom.SearchPinExecutor.Deserialize(xElement6);
			}
			if (InstanceLogBase.IsInfoEnable)
			{
				RunningLog.WriteInfo(VPModule.ATOM, Atom.Name, Atom.DisplayName, $"DoDeserialize end. TotalMillisends = {(DateTime.Now - now).TotalMilliseconds} ms");
			}
		}

		/// <summary>
		/// Element and attribute names mirror those read by DoDeserialize, so the two must change
		/// together.
		/// </summary>
		protected override XElement DoSerialize()
		{
			DateTime now = DateTime.Now;
			if (InstanceLogBase.IsInfoEnable)
			{
				RunningLog.WriteInfo(VPModule.ATOM, Atom.Name, Atom.DisplayName, "DoSerialize start");
			}
			XElement xElement = new XElement(SegSetting);
			xElement.SetAttributeValue("ServiceMode", ServiceMode);
			xElement.SetAttributeValue("NeedCalibration", NeedCalibration);
			xElement.SetAttributeValue("CalibrationFileName", CalibrationFileName);
			xElement.SetAttributeValue("CalibrationSpaceName", CalibOutputSpaceName);
			xElement.SetAttributeValue("NeedPMAlign", NeedPMAlign);
			xElement.SetAttributeValue("PMAlignSpaceName", PMAlignSpaceName);
			xElement.SetAttributeValue("SearchMode", SearchMode);
			// ModelPath is written as an attribute and read back in DoDeserialize, alongside the
			// ModelPath element from ModelFilePath.
			xElement.SetAttributeValue("ModelPath", ModelPath);
			xElement.SetAttributeValue("CPUThreadsCount", CPUThreadsCount);
			xElement.SetAttributeValue("ScoreTHreshold", ScoreThreshold);
			xElement.SetAttributeValue("NeedCreateROIGraphic", NeedCreateROIGraphic);
			xElement.SetAttributeValue("LabelGraphicMode", LabelGraphicMode);
			// Reference items go in wrapper elements whose RefItem child DoDeserialize looks for.
			xElement.Add(new XElement("InputImage", InputImage.Serialize()));
			xElement.Add(new XElement("ModelPath", ModelFilePath.Serialize()));
			XElement xElement2 = new XElement("Pins");
			foreach (PinParameterRow row in Rows)
			{
				xElement2.Add(row.Serialize());
			}
			xElement.Add(xElement2);
			if (DLSearchROIInPixelSpace != null)
			{
				xElement.Add(new XElement("ROIInPixelSpace", DLSearchROIInPixelSpace.Serialize()));
			}
			if (DLSearchROIInPMAlignSpace != null)
			{
				xElement.Add(new XElement("ROIInPMAlignSpace", DLSearchROIInPMAlignSpace.Serialize()));
			}
			// Executors that the atom has not created are left out, and DoDeserialize then skips
			// them.
			if (Atom.CalibrationExecutor != null)
			{
				xElement.Add(new XElement("CalibExecutor", Atom.CalibrationExecutor.Serialize()));
			}
			if (Atom.PMAlignExecutor != null)
			{
				xElement.Add(new XElement("PMAlignExecutor", Atom.PMAlignExecutor.Serialize()));
			}
			if (Atom.SearchPinExecutor != null)
			{
				xElement.Add(new XElement("SearchExecutor", Atom.SearchPinExecutor.Serialize()));
			}
			if (InstanceLogBase.IsInfoEnable)
			{
				RunningLog.WriteInfo(VPModule.ATOM, Atom.Name, Atom.DisplayName, $"DoSerialize end. TotalMillisends = {(DateTime.Now - now).TotalMilliseconds} ms");
			}
			return xElement;
		}
	}
}

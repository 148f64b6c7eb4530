/*
 * Measures the distance between two geometries on an 8-bit grayscale image, using one of twelve
 * pairings of point, segment, line, circle and ellipse chosen in the settings object. Validate
 * first clears the references of every pairing that is not selected. DoRun then checks the
 * selected pairing's references and asks it to compute. CreateResultRecord hands the last run's
 * image back to that same pairing to build the result record. The settings object is built in
 * CreateSetting, and every other method goes through it.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Geometry
{
	public class AtomGeometryDistance : AtomAlgoSpecBase
	{
		/// <summary>
		/// Result items for all pairings sit in one list. The two-string entries pair a distance
		/// kind with its output name, so the same output name, such as PointInSegmentX, appears
		/// under several kinds. Only Distance has no kind and is shared by every pairing.
		/// </summary>
		public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>()
		{
			new OperatorRunResultItemInput("Distance", 0, 999, false, false),
			new OperatorRunResultItemInput("PointToPoint", "Angle", 0, 999, false, false),
			new OperatorRunResultItemInput("PointToLine", "PedalX", 0, 999, false, false),
			new OperatorRunResultItemInput("PointToLine", "PedalY", 0, 999, false, false),
			new OperatorRunResultItemInput("PointToEllipse", "PointInEllipseX", 0, 999, false, false),
			new OperatorRunResultItemInput("PointToEllipse", "PointInEllipseY", 0, 999, false, false),
			new OperatorRunResultItemInput("PointToCircle", "PointInCircleX", 0, 999, false, false),
			new OperatorRunResultItemInput("PointToCircle", "PointInCircleY", 0, 999, false, false),
			new OperatorRunResultItemInput("PointToSegment", "PointInSegmentX", 0, 999, false, false),
			new OperatorRunResultItemInput("PointToSegment", "PointInSegmentY", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToSegment","PointInSegment1X", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToSegment","PointInSegment1Y", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToSegment","PointInSegment2X", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToSegment","PointInSegment2Y", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToLine","PointInSegmentX", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToLine", "PointInSegmentY", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToLine","PointInLineX", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToLine", "PointInLineY", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToCircle","PointInSegmentX", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToCircle", "PointInSegmentY", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToCircle","PointInCircleX", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToCircle", "PointInCircleY", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToEllipse","PointInSegmentX", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToEllipse", "PointInSegmentY", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToEllipse","PedalX", 0, 999, false, false),
			new OperatorRunResultItemInput("SegmentToEllipse", "PedalY", 0, 999, false, false),
			new OperatorRunResultItemInput("LineToEllipse","PointInLineX", 0, 999, false, false),
			new OperatorRunResultItemInput("LineToEllipse", "PointInLineY", 0, 999, false, false),
			new OperatorRunResultItemInput("LineToEllipse","PedalX", 0, 999, false, false),
			new OperatorRunResultItemInput("LineToEllipse", "PedalY", 0, 999, false, false),
			new OperatorRunResultItemInput("LineToCircle","PointInLineX", 0, 999, false, false),
			new OperatorRunResultItemInput("LineToCircle", "PointInLineY", 0, 999, false, false),
			new OperatorRunResultItemInput("LineToCircle","PointInCircleX", 0, 999, false, false),
			new OperatorRunResultItemInput("LineToCircle", "PointInCircleY", 0, 999, false, false),
			new OperatorRunResultItemInput("CircleToCircle","PointInCircleX", 0, 999, false, false),
			new OperatorRunResultItemInput("CircleToCircle", "PointInCircleY", 0, 999, false, false),
			new OperatorRunResultItemInput("CircleToCircle","PointInCircle2X", 0, 999, false, false),
			new OperatorRunResultItemInput("CircleToCircle", "PointInCircle2Y", 0, 999, false, false),
		};
		protected string CONST_OUTPUT_NAME_Line = "Line";

		/// <summary>
		/// Typed alias of Setting, assigned in CreateSetting.
		/// </summary>
		private AtomSettingGeometryDistance _setting;

		public override IAtom Clone()
		{
			var result = new AtomGeometryDistance();
			this.DoClone(result);
			return result;
		}

		public override bool Validate()
		{
			// GetAllInValidSettings returns every pairing except the selected one, so only the
			// selected pairing keeps its references through base validation.
			_setting.GetAllInValidSettings().Foreach(x => x.RemoveReference());
			return base.Validate();
		}

		protected override void CreateSetting()
		{
			_setting = new AtomSettingGeometryDistance(this);
			Setting = _setting;
			// InitSetting creates the twelve pairing settings; they must exist before
			// SetDefaultOutputItems, Validate or DoRun reach them.
			_setting.InitSetting(this);
		}

		protected override void SetDefaultOutputItems()
		{
			base.SetDefaultOutputItems();
			InitOperatorRunResultConfigItems();
			// GetCurrentGeometrySetting returns null for a type outside its twelve cases, so this
			// call relies on SelectedGeometryDistanceType holding one of them.
			_setting.GetCurrentGeometrySetting().Active();
		}


		protected override AtomStatus DoRun()
		{
			base.DoRun();
			var img = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
			// Set before the checks, so CreateResultRecord reflects this run even when it fails.
			LastInputImage = img; 
			if (img == null)
			{
				SetErrorInfo("0x00430080", "");
				return AtomStatus.Fail;
			}
			// Other pixel types fail with the same error code as a missing image.
			if (img is VPImage8Gray img8)
			{
				var geoSetting = _setting.GetCurrentGeometrySetting();
				// References are checked before the timer starts, so SegInnerTimeUsed covers only
				// GetDistance, in milliseconds.
				geoSetting.CheckOutReference();
				var start = DateTime.Now;
				geoSetting.GetDistance(img8);
				CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - start).TotalMilliseconds);
				return AtomStatus.Success;
			}

			SetErrorInfo("0x00430080", "");
			return AtomStatus.Fail;

		}

		public override VPRecord CreateCurrentRecord()
		{
			var img = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
			var record = new VPRecord() { Name = CURRENT_RECORD_NAME };
			record.SetImage(img);

			return record;
		}

		public override VPRecord CreateResultRecord()
		{
			// Reads the image kept by the last DoRun. If that image is null or not 8-bit
			// grayscale, the method returns a plain record carrying it instead of the pairing's
			// record.
			var img = LastInputImage;
			if (img is VPImage8Gray img8)
			{
				return _setting.GetCurrentGeometrySetting().CreateResultRecord(img8);
			}

			var record = new VPRecord() { Name = RESULT_RECORD_NAME };
			record.SetImage(img);

			return record;
		}

		protected override IALTool CreateTool()
		{
			// No tool is created; the distance is computed by the selected pairing setting in
			// DoRun.
			return null;
		}
	}
}

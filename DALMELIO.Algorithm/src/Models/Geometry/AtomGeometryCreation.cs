/*
 * Runs a geometry-creation step on an 8-bit grayscale image. The settings object holds one
 * sub-setting per geometry kind, and the one picked by SelectedGemoetryTyp does the creation,
 * builds the result record and is activated when default outputs are set. CreateSetting must run
 * before the other methods, since they all go through _setting. DoRun stores its input image in
 * LastInputImage, and CreateResultRecord later reads it, so a result record shows the last run
 * rather than the current reference.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Core.Image;


namespace DALMELIO.Algorithm.Models.Geometry
{
	public class AtomGeometryCreation : AtomAlgoSpecBase
	{
		/// <summary>
		/// Result items for every geometry kind are declared in one flat list, whichever kind is
		/// selected, and each uses the same numeric arguments 0 and 999.
		/// </summary>
		public override System.Collections.Generic.List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new System.Collections.Generic.List<OperatorRunResultItemInput>()
		{
			new OperatorRunResultItemInput("PointX", 0, 999, false, false),
			new OperatorRunResultItemInput("PointY", 0, 999, false, false),
			new OperatorRunResultItemInput("LineSegmentAngle", 0, 999, false, false),
			new OperatorRunResultItemInput("LineSegmentCenterX", 0, 999, false, false),
			new OperatorRunResultItemInput("LineSegmentCenterY", 0, 999, false, false),
			new OperatorRunResultItemInput("LineSegmentPoint1X", 0, 999, false, false),
			new OperatorRunResultItemInput("LineSegmentPoint1Y", 0, 999, false, false),
			new OperatorRunResultItemInput("LineSegmentLength", 0, 999, false, false),
			new OperatorRunResultItemInput("LineSegmentPoint0X", 0, 999, false, false),
			new OperatorRunResultItemInput("LineSegmentPoint0Y", 0, 999, false, false),
			new OperatorRunResultItemInput("StraightLineAngle", 0, 999, false, false),
			new OperatorRunResultItemInput("StraightLinePointX", 0, 999, false, false),
			new OperatorRunResultItemInput("StraightLinePointY", 0, 999, false, false),
			new OperatorRunResultItemInput("CircleArea", 0, 999, false, false),
			new OperatorRunResultItemInput("CircleCenterX", 0, 999, false, false),
			new OperatorRunResultItemInput("CircleCenterY", 0, 999, false, false),
			new OperatorRunResultItemInput("CirclePerimeter", 0, 999, false, false),
			new OperatorRunResultItemInput("CircleRadius", 0, 999, false, false),
			new OperatorRunResultItemInput("EllipseAngle", 0, 999, false, false),
			new OperatorRunResultItemInput("EllipseCenterX", 0, 999, false, false),
			new OperatorRunResultItemInput("EllipseCenterY", 0, 999, false, false),
		};

		/// <summary>
		/// Typed view of Setting; both refer to the same object once CreateSetting has run.
		/// </summary>
		private AtomSettingGeometryCreation _setting;
		
		public override IAtom Clone(){
			var result = new AtomGeometryCreation();
			this.DoClone(result);
			return result;
		}

		protected override void SetDefaultOutputItems()
		{
			base.SetDefaultOutputItems();

			InitOperatorRunResultConfigItems();
			// Only the sub-setting for the current geometry kind is activated here; the
			// SelectedGemoetryTyp setter activates another one when the kind changes.
			_setting.GetCurrenteometrySetting().Active();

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
			// Uses the image stored by the last DoRun, not the live reference, so a record built
			// before any run, or after a run with a missing or non-grayscale image, falls through
			// to the plain record below.
			var img = LastInputImage;
			if (img is VPImage8Gray img8)
			{
				return _setting.GetCurrenteometrySetting().CreateResultRecord(img8);
			}

			var record = new VPRecord() { Name = RESULT_RECORD_NAME };
			record.SetImage(img);

			return record;


		}

		protected override void CreateSetting()
		{
			// The settings object is built with this atom, assigned to Setting, and then
			// InitSetting creates its five sub-settings; SetDefaultOutputItems, Validate and DoRun
			// dereference them, so this must come first.
			_setting = new AtomSettingGeometryCreation(this);
			Setting = _setting;
			_setting.InitSetting(this);
		}


		public override bool Validate()
		{
			// Detaches the references of the four sub-settings that are not selected and keeps
			// only the selected one's, so inputs linked by an inactive kind are dropped before
			// base validation. For example, Circle keeps CircleSetting and clears the straight
			// line, segment, ellipse and point settings; each of the five enum members has a case.
			switch (_setting.SelectedGemoetryTyp)
			{
				case GeometryType.Line:
					_setting.LineSegmentSetting.RemoveReference();
					_setting.CircleSetting.RemoveReference();
					_setting.EllipseSetting.RemoveReference();
					_setting.PointSetting.RemoveReference();
					break;
				case GeometryType.Segment:
					_setting.StraightLineSetting.RemoveReference();
					_setting.CircleSetting.RemoveReference();
					_setting.EllipseSetting.RemoveReference();
					_setting.PointSetting.RemoveReference();
					break;

				case GeometryType.Circle:
					_setting.StraightLineSetting.RemoveReference();
					_setting.LineSegmentSetting.RemoveReference();
					_setting.EllipseSetting.RemoveReference();
					_setting.PointSetting.RemoveReference();
					break;

				case GeometryType.Ellipse:
					_setting.StraightLineSetting.RemoveReference();
					_setting.LineSegmentSetting.RemoveReference();
					_setting.CircleSetting.RemoveReference();
					_setting.PointSetting.RemoveReference();
					break;
				case GeometryType.Point:
					_setting.StraightLineSetting.RemoveReference();
					_setting.LineSegmentSetting.RemoveReference();
					_setting.CircleSetting.RemoveReference();
					_setting.EllipseSetting.RemoveReference();
					break;
			}

			return base.Validate();

		}


		
		protected override IALTool CreateTool()
		{
			// No tool object is made; the geometry work is done by the selected sub-setting in
			// DoRun.
			return null;
		}
		protected override AtomStatus DoRun()
		{
			base.DoRun();

			var img = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
			// Stored before the checks, so after a failed run LastInputImage is null or of another
			// pixel type.
			LastInputImage = img; 
			if (img == null)
			{
				SetErrorInfo("0x00430080", "");
				return AtomStatus.Fail;
			}
			// Only 8-bit grayscale images are processed; any other type fails with the same error
			// code as a missing image.
			if (img is VPImage8Gray img8)
			{
				var geometrySetting = _setting.GetCurrenteometrySetting();
				// Wall-clock time around Create alone, in milliseconds, is reported under
				// SegInnerTimeUsed.
				var start = DateTime.Now;
				geometrySetting.Create(img8);
				CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - start).TotalMilliseconds);
				return AtomStatus.Success;
			}

			SetErrorInfo("0x00430080", "");
			return AtomStatus.Fail;
		}
	}
}

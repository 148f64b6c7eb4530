/*
 * Wraps a caliper-based line finder as a run step that finds one line in a grey image. It
 * publishes the line, the fitted segment, its midpoint, the edge points used in the fit and the
 * angle in degrees. Each run takes the step's image, recalculates the caliper count and edge
 * scorer from the setting and the image's coordinate transform, runs the tool, and derives the
 * outputs from the segment's start-to-end direction. The result-graphics method rebuilds display
 * items from the last run and reads the stored angle back, so it depends on a run having written
 * that output. The interactive methods edit the tool's expected segment and its coordinate space,
 * then ask the display to remove and redraw graphics, while the setting class owns the tool and
 * saves it with the user options as XML.
 */
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Display;
using System;
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Infrastructure.Utilities;
using System.Xml.Linq;
using System.Collections;
using System.Windows;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
	public class InnerAtom_FindLine : InnerAtomBase
	{
		#region data
		public const string CreatorName = "FindLine";
		public const string OUTPUT_LINE = "Line";
		public const string OUTPUT_LINE_SEGMENT = "LineSegment";
		public const string OUTPUT_POINTS = "Points";
		public const string OUTPUT_MID_POINT = "MidPoint";
		public const string OUTPUT_ANGLE = "Angle";
		/// <summary>
		/// Same object as Setting, kept with its concrete type so the option flags and ErrorText
		/// can be used without casting; assigned in CreateSetting.
		/// </summary>
		InnerAtomSetting_FindLine _setting;

		/// <summary>
		/// The tool belongs to the setting, so replacing Setting also replaces the tool this
		/// property returns.
		/// </summary>
		public CogFindLineTool CogTool { get => (Setting as InnerAtomSetting_FindLine).CogTool as CogFindLineTool; }
		#endregion
		public override IAtom Clone()
		{
			InnerAtom_FindLine atom = new InnerAtom_FindLine();
			DoClone(atom);
			return atom;
		}

		protected override void CreateSetting()
		{
			_setting = new InnerAtomSetting_FindLine(this);
			Setting = _setting;
		}

		protected override void SetDefaultOutputItems()
		{
			base.SetDefaultOutputItems();
			// The declared types must match what DoRunCogTool writes: the angle is a double in
			// degrees, and the midpoint and edge points are WPF Points.
			AddOutputItem(OUTPUT_LINE, true, typeof(CogLine));
			AddOutputItem(OUTPUT_MID_POINT, true, typeof(Point));
			AddOutputItem(OUTPUT_POINTS, true, typeof(IList<Point>));
			AddOutputItem(OUTPUT_LINE_SEGMENT, true, typeof(CogLineSegment));
			AddOutputItem(OUTPUT_ANGLE, true, typeof(double));
		}
		protected override AtomStatus DoRun()
		{
			base.DoRun();
			return (AtomStatus)RunCogTool();
		}

		protected override int DoRunCogTool()
		{
			// Cleared first so a successful run leaves no message from an earlier failure.
			_setting.ErrorText = string.Empty;
			//算法
			var input = GetToolImage() as CogImage8Grey;
			// If the step's image is missing or is not 8-bit grey, the tool keeps whatever input
			// image it already had.
			if (input != null)
				CogTool.InputImage = input;

			// Must come before Run so the caliper count and scorer reflect the current setting and
			// image.
			UpdateParameter();

			((CogToolBase)CogTool).Run();
			// Any result other than Accept ends the run as an error before any output is written,
			// so the outputs keep their previous values.
			if (CogTool.RunStatus.Result != CogToolResultConstants.Accept)
			{
				System.Console.WriteLine(TranslateHelper.Translate("InnerAtom.Errors.CogToolError"));
				_setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.CogToolError");
				return (int)AtomStatus.Err;
			}

			var line = CogTool.Results.GetLineSegment();
			if (line == null)
			{
				_setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Line.IsNull");
				return (int)AtomStatus.Err;
			}

			// The angle runs from the segment's start to its end, and Atan2 returns radians in
			// (-π, π]; for example, start (0,0) and end (10,10) give dx 10 and dy 10, which is π/4
			// and is written out as 45 degrees.
			var dx = line.EndX - line.StartX;
			var dy = line.EndY - line.StartY;
			double radian = 0;

			var capture = dx;
			radian = Math.Atan2(dy, capture);
			var lineResult = CogTool.Results.GetLine();
			// The infinite line's rotation is overwritten with the segment's direction so the Line
			// output points the same way as LineSegment.
			lineResult.Rotation = radian;
			ChangeOutputValueByName(OUTPUT_ANGLE, radian * 180 / Math.PI);

			ChangeOutputValueByName(OUTPUT_LINE, lineResult);
			ChangeOutputValueByName(OUTPUT_LINE_SEGMENT, line);
			ChangeOutputValueByName(OUTPUT_MID_POINT, new Point(line.MidpointX, line.MidpointY));

			IList<Point> points = new List<Point>();
			// Only results flagged Used go into Points, so an edge found but left out of the fit
			// is missing here, while the result graphics mark every found edge.
			foreach (CogFindLineResult result in CogTool.Results)
			{
				if (result.Used)
				{
					points.Add(new Point(result.X, result.Y));
				}
			}
			ChangeOutputValueByName(OUTPUT_POINTS, points);

			return (int)AtomStatus.Ok;
		}

		public override List<GraphicInfo> GetInteractiveGraphics()
		{

			try
			{
				// Without an input image, null is returned; if an exception is thrown, an empty
				// list is returned and the message is stored in ErrorText.
				if (CogTool.InputImage == null)
				{
					return null;
				}

				// The caliper count is lowered to 2 for the editing graphics; the next run
				// replaces it through CalculateNumCalipers when an image is available.
				CogTool.RunParams.NumCalipers = 2;
				return GetWholeInteractiveGraphcis();
			}
			catch (Exception ex)
			{
				_setting.ErrorText = ex.Message;
			}
			return new List<GraphicInfo>();
		}

		public List<GraphicInfo> GetWholeInteractiveGraphcis()
		{

			if (CogTool.InputImage == null)
			{
				return null;
			}

			// Built from the tool's current record by the base helper; every item is made editable
			// and deselected, and all of them are returned as one entry with no output name.
			CogGraphicInteractiveCollection gs = GetResultGraphicsFromRecord(CogTool.CreateCurrentRecord());

			foreach (ICogGraphicInteractive item in gs)
			{
				item.Interactive = true;
				item.Selected = false;
			}

			var graphicInfo = new GraphicInfo();
			graphicInfo.InnerAtomID = Id;
			graphicInfo.Output = string.Empty;
			graphicInfo.IsInteractive = true;
			graphicInfo.Graphics = gs;
			graphicInfo.NeedNotify = true;
			return new List<GraphicInfo>() { graphicInfo };
		}

		public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
		{
			var graphics = new List<GraphicInfo>();
			if (tool == null)
			{
				tool = CogTool;
			}

			// Nothing is drawn before a run has produced results or after a run that was not
			// accepted; an empty list is returned.
			if (CogTool.Results == null)
			{
				return graphics;
			}

			if (CogTool.RunStatus.Result != CogToolResultConstants.Accept)
			{
				return graphics;
			}

			CogGraphicInteractiveCollection graphicCollection = new();
			GraphicInfo graphicInfo = null;

			if (_setting.ShowLine)
			{
				var lineResult = CogTool.Results.GetLine();
				if (lineResult != null)
				{
					// The last run's angle in degrees is converted back to radians so the drawn
					// line carries the segment's direction.
					var angle = OutputItems.GetValueByName(OUTPUT_ANGLE);
					lineResult.Rotation = (double)angle * Math.PI / 180;
					lineResult.Adornment = CogLineAdornmentConstants.CoordinateAxes;
					lineResult.Interactive = true;
					lineResult.GraphicDOFEnable = CogLineDOFConstants.None;
					graphicCollection.Add(lineResult);

					graphicInfo = new GraphicInfo();
					graphicInfo.InnerAtomID = Id;
					graphicInfo.Output = OUTPUT_LINE;
					graphicInfo.IsInteractive = false;
					graphicInfo.Graphics = graphicCollection;
					graphicInfo.NeedNotify = true;
					graphics.Add(graphicInfo);
				}
			}

			// Fetched once and shared by the segment entry and the midpoint marker.
			var lineSegment = CogTool.Results.GetLineSegment();

			if (_setting.ShowSegment && lineSegment != null)
			{
				lineSegment.EndPointAdornment = CogLineSegmentAdornmentConstants.Arrowhead;
				lineSegment.Interactive = true;
				lineSegment.GraphicDOFEnable = CogLineSegmentDOFConstants.None;
				lineSegment.LineWidthInScreenPixels = 2;
				lineSegment.SelectedLineWidthInScreenPixels = 2;
				graphicCollection = new();
				graphicCollection.Add(lineSegment);
				graphicInfo = new GraphicInfo();
				graphicInfo.InnerAtomID = Id;
				graphicInfo.Output = OUTPUT_LINE_SEGMENT;
				graphicInfo.IsInteractive = false;
				graphicInfo.Graphics = graphicCollection;
				graphicInfo.NeedNotify = true;
				graphicInfo.Color = CogColorConstants.DarkGreen;
				graphicInfo.SelectedColor = CogColorConstants.DarkGreen;
				graphics.Add(graphicInfo);
			}

			// The midpoint marker is drawn whenever a segment exists, whatever ShowLine and
			// ShowSegment say.
			var midPoint = new CogPointMarker();
			if (midPoint != null && lineSegment != null)
			{
				midPoint.X = lineSegment.MidpointX;
				midPoint.Y = lineSegment.MidpointY;
				midPoint.Interactive = true;
				midPoint.GraphicDOFEnable = CogPointMarkerDOFConstants.None;
				midPoint.GraphicType = CogPointMarkerGraphicTypeConstants.Cross;
				midPoint.LineWidthInScreenPixels = 1;
				midPoint.SelectedLineWidthInScreenPixels = 1;
				graphicCollection = new CogGraphicInteractiveCollection();
				graphicCollection.Add(midPoint);
				graphicInfo = new GraphicInfo();
				graphicInfo.InnerAtomID = Id;
				graphicInfo.Output = OUTPUT_MID_POINT;
				graphicInfo.IsInteractive = false;
				graphicInfo.Graphics = graphicCollection;
				graphicInfo.NeedNotify = true;
				graphicInfo.Color = CogColorConstants.Green;
				graphicInfo.SelectedColor = CogColorConstants.Green;
				graphics.Add(graphicInfo);
			}

			// A fresh collection, so the points entry holds only markers; it is added even when no
			// edge was found, and then it is empty.
			graphicCollection = new CogGraphicInteractiveCollection();

			foreach (CogFindLineResult result in CogTool.Results)
			{
				// Marks every caliper that found an edge, including those not used in the fit.
				if (result.Found == true)
				{
					var marker = new CogPointMarker();
					marker.X = result.X;
					marker.Y = result.Y;
					marker.Interactive = true;
					marker.LineWidthInScreenPixels = 1;
					marker.SelectedLineWidthInScreenPixels = 1;
					marker.GraphicDOFEnable = CogPointMarkerDOFConstants.None;
					marker.GraphicType = CogPointMarkerGraphicTypeConstants.Plus;
					graphicCollection.Add(marker);
				}
			}

			graphicInfo = new GraphicInfo();
			graphicInfo.InnerAtomID = Id;
			graphicInfo.Output = OUTPUT_POINTS;
			graphicInfo.IsInteractive = false;
			graphicInfo.Graphics = graphicCollection;
			graphicInfo.NeedNotify = true;
			graphicInfo.Color = CogColorConstants.DarkGreen;
			graphicInfo.SelectedColor = CogColorConstants.DarkGreen;
			graphics.Add(graphicInfo);

			return graphics;
		}

		protected override string GetHighLightOutputName(string selectedOutputName)
		{
			// Selecting the angle highlights the line if it is shown, otherwise the segment,
			// otherwise whatever the base chooses.
			if (selectedOutputName == OUTPUT_ANGLE)
			{
				if (_setting.ShowLine)
				{
					return OUTPUT_LINE;
				}

				if (_setting.ShowSegment)
				{
					return OUTPUT_LINE_SEGMENT;
				}

				return base.GetHighLightOutputName(selectedOutputName);
			}

			return base.GetHighLightOutputName(selectedOutputName);
		}

		public override void UpdateInteractiveGraphicSelectedSpaceName()
		{
			//用下一次交互图形的UsingSpace去更新Output再去交给UI生成图形，否则数据都会错误
			var transform2DLinear = CogTool.InputImage.GetTransform(_setting.UsingSpaceName, CogTool.RunParams.ExpectedLineSegment.SelectedSpaceName) as CogTransform2DLinear;
			var line = CogTool.RunParams.ExpectedLineSegment;
			var mappedRectangle = line.MapLinear(transform2DLinear, CogCopyShapeConstants.GeometryOnly);

			line.StartX = mappedRectangle.StartX;
			line.StartY = mappedRectangle.StartY;
			line.EndX = mappedRectangle.EndX;
			line.EndY = mappedRectangle.EndY;

			CogTool.RunParams.ExpectedLineSegment.SelectedSpaceName = _setting.UsingSpaceName;
			// Old graphics are removed before the rebuilt set is pushed, and the rebuild also
			// resets the caliper count to 2.
			TriggerToRemoveGraphic(this, true);
			var graphicInfos = GetInteractiveGraphics();
			TriggerToUpdateGraphic(this, graphicInfos);
		}

		public override void UpdateSpaceNameToTool()
		{
			CogTool.RunParams.ExpectedLineSegment.SelectedSpaceName = _setting.UsingSpaceName;
		}

		void UpdateParameter()
		{
			CalculateNumCalipers();

			CogTool.RunParams.CaliperRunParams.Edge0Polarity = _setting.Polarity;

			// Clearing before adding keeps exactly one position scorer across repeated runs;
			// LineMode.First selects the Neg variant and any other mode selects the plain one.
			CogTool.RunParams.CaliperRunParams.SingleEdgeScorers.Clear();
			if (_setting.LineMode == LineMode.First)
			{
				var scorer = new CogCaliperScorerPositionNeg();
				scorer.Enabled = true;
				CogTool.RunParams.CaliperRunParams.SingleEdgeScorers.Add(scorer);
			}
			else
			{
				var scorer = new CogCaliperScorerPosition();
				scorer.Enabled = true;
				CogTool.RunParams.CaliperRunParams.SingleEdgeScorers.Add(scorer);
			}
		}

		public void CalculateNumCalipers()
		{
			// With no image, the caliper settings stay as they were.
			var image = GetToolImage();
			if (image == null)
			{
				return;
			}
			// The image centre and points 20 pixels to the right of and below it are mapped from
			// pixel space into UsingSpaceName, so distance1 and distance2 are the length of 20
			// pixels in that space.
			var imageToWorldSpaceInfo = image.GetTransform(_setting.UsingSpaceName, "#");
			imageToWorldSpaceInfo.MapPoint(image.Width / 2d, image.Height / 2d, out double originX, out double originY);
			imageToWorldSpaceInfo.MapPoint(image.Width / 2d + 20, image.Height / 2d, out double firstX, out double firstY);
			imageToWorldSpaceInfo.MapPoint(image.Width / 2d, image.Height / 2d + 20, out double secondX, out double secondY);
			var distance1 = CogMath.DistancePointPoint(originX, originY, firstX, firstY, out double _);
			var distance2 = CogMath.DistancePointPoint(originX, originY, secondX, secondY, out double _);
			// distance*10 is a quarter of the average 20-pixel length, about 5 pixels; with an
			// identity transform both distances are 20, distance*10 is 5, and a segment 100 long
			// gives 20 calipers.
			var distance = (distance1 + distance2) / 2 / 10 / 2;
			var numCaliper = (int)(CogTool.RunParams.ExpectedLineSegment.Length / (distance * 10));
			double projectionLength;
			// The count is clamped to 6..50: a segment 500 long would give 100 and becomes 50, and
			// one 20 long would give 4 and becomes 6.
			if (numCaliper > 50)
			{
				numCaliper = 50;
				projectionLength = CogTool.RunParams.ExpectedLineSegment.Length / 50;
			}
			else if (numCaliper < 6)
			{
				numCaliper = 6;
				projectionLength = CogTool.RunParams.ExpectedLineSegment.Length / 6 * 1.2;
			}
			else
			{
				projectionLength = CogTool.RunParams.ExpectedLineSegment.Length / numCaliper * 1.05;
			}
			var transfrom2DLinear = image.GetTransform(".", _setting.UsingSpaceName) as CogTransform2DLinear;
			transfrom2DLinear.MapVector(projectionLength, 0, out double projectionX, out double projectionY);
			projectionLength = CogMath.DistancePointPoint(projectionX, projectionY, 0, 0, out _);
			CogTool.RunParams.NumCalipers = numCaliper;
			// A quarter of the calipers, rounded down by integer division, may be left out of the
			// fit: 20 gives 5, 6 gives 1 and 50 gives 12.
			CogTool.RunParams.NumToIgnore = numCaliper / 4;
			// These values are fixed on every run and overwrite any values edited in the tool.
			CogTool.RunParams.CaliperRunParams.ContrastThreshold = 8;
			CogTool.RunParams.CaliperRunParams.FilterHalfSizeInPixels = 2;
			CogTool.RunParams.ExpectedLineSegment.SelectedSpaceName = _setting.UsingSpaceName;
		}

		public override void UpdateInteractiveGraphicWhenGraphicChanged(GraphicInfo graphicInfo)
		{
			// The full interactive set is redrawn only if every line segment in the changed info
			// has an Arrowhead end; any other end adornment returns without a redraw.
			foreach (var item in graphicInfo.Graphics)
			{
				if (item is CogLineSegment && (item as CogLineSegment).EndPointAdornment != CogLineSegmentAdornmentConstants.Arrowhead)
				{
					return;
				}
			}

			TriggerToUpdateGraphic(this, GetWholeInteractiveGraphcis());
		}

		public override void UpdatInteractiveGraphicWhenIdocRunningStopped(GraphicInfo graphicInfo)
		{
			if (graphicInfo == null || graphicInfo.Graphics.Count == 0)
			{
				return;
			}


			// Redrawing through GetInteractiveGraphics also resets the caliper count to 2.
			TriggerToUpdateGraphic(this, GetInteractiveGraphics());
		}



		public override void InteractiveGraphicFitToImage()
		{
			try
			{
				var tool = CogTool;

				if (tool.InputImage == null)
				{
					return;
				}

				tool.RunParams.ExpectedLineSegment.SelectedSpaceName = _setting.UsingSpaceName;

				// The segment is fitted into the image first; the caliper box is then sized from
				// the image dimensions.
				tool.RunParams.ExpectedLineSegment.FitToImage(tool.InputImage, 0.5, 0.5);

				var transform2DLinear = tool.InputImage.GetTransform(_setting.UsingSpaceName, "#") as CogTransform2DLinear;

				// Sized in pixels, with search length a fifth of the height and projection length
				// a thirtieth of the width; a 1000 wide, 600 high image gives 120 and about 33.3
				// before mapping into UsingSpaceName.
				var rectangle = new CogRectangleAffine();
				rectangle.SideXLength = tool.InputImage.Height / 5d;
				rectangle.SideYLength = tool.InputImage.Width / 30d;

				rectangle = rectangle.MapLinear(transform2DLinear, CogCopyShapeConstants.All);
				tool.RunParams.CaliperProjectionLength = rectangle.SideYLength;
				tool.RunParams.CaliperSearchLength = rectangle.SideXLength;

				// Marks the region as placed; the flag is saved with the setting.
				_setting.NeedFitROI = false;
				TriggerToRemoveGraphic(this, true);
				TriggerToUpdateGraphic(this, GetInteractiveGraphics());
			}
			catch (Exception ex)
			{
				// Failures are reported only through ErrorText, and whatever was already changed
				// stays changed.
				_setting.ErrorText = ex.Message;
			}
		}
		public override void MoveInteractiveGraphicToCenterOfImage()
		{
			var tool = CogTool;

			if (tool.InputImage == null)
			{
				return;
			}

			var oldStartX = tool.RunParams.ExpectedLineSegment.StartX;
			var oldStartY = tool.RunParams.ExpectedLineSegment.StartY;
			var oldEndX = tool.RunParams.ExpectedLineSegment.EndX;
			var oldEndY = tool.RunParams.ExpectedLineSegment.EndY;
			var oldMidX = (oldStartX + oldEndX) * 0.5;
			var oldMidY = (oldStartY + oldEndY) * 0.5;

			// FitToImage is used only to find the centred midpoint; its endpoints are discarded
			// below, so the original length and direction are kept.
			tool.RunParams.ExpectedLineSegment.FitToImage(tool.InputImage, 0.5, 0.5);

			var newStartX = tool.RunParams.ExpectedLineSegment.StartX;
			var newStartY = tool.RunParams.ExpectedLineSegment.StartY;
			var newEndX = tool.RunParams.ExpectedLineSegment.EndX;
			var newEndY = tool.RunParams.ExpectedLineSegment.EndY;
			var newMidX = (newStartX + newEndX) * 0.5;
			var newMidY = (newStartY + newEndY) * 0.5;

			// For example, old midpoint (10, 10) and fitted midpoint (320, 240) shift every
			// endpoint by (310, 230).
			var moveDistanceX = newMidX - oldMidX;
			var moveDistanceY = newMidY - oldMidY;

			tool.RunParams.ExpectedLineSegment.StartX = oldStartX + moveDistanceX;
			tool.RunParams.ExpectedLineSegment.StartY = oldStartY + moveDistanceY;
			tool.RunParams.ExpectedLineSegment.EndX = oldEndX + moveDistanceX;
			tool.RunParams.ExpectedLineSegment.EndY = oldEndY + moveDistanceY;

			// Unlike InteractiveGraphicFitToImage, no redraw is triggered here.
			_setting.NeedFitROI = false;
		}



		public override bool GetSettingValidState()
		{
			return true;
		}
	}


	/// <summary>
	/// Holds the user options and the tool, and is saved as a Setting element with FindLine
	/// attributes and a Tool child.
	/// </summary>
	public class InnerAtomSetting_FindLine : InnerAtomInputSettingBase
	{
		public CogCaliperPolarityConstants Polarity { get; set; } = CogCaliperPolarityConstants.DontCare;
		public LineMode LineMode { get; set; } = LineMode.First;
		public bool IsConfiguratedValidly { get; set; }
		internal bool NeedFitROI { get; set; } = true;

		public bool ShowLine { get; set; } = true;
		public bool ShowSegment { get; set; } = true;

		public InnerAtomSetting_FindLine(InnerAtomBase atom) : base(atom)
		{
			// Each setting owns its own tool instance.
			CogTool = new CogFindLineTool();

		}

		protected override void DoDeserialize(XElement ele)
		{
			var findLineEle = ele.Element("FindLine");
			// Each missing attribute falls back to the same default its property starts with.
			ImageDataKey = XmlHelper.GetAttributeValue(findLineEle, "ImageDataKey", string.Empty);
			Polarity = XmlHelper.GetAttributeValue(findLineEle, "Polarity", CogCaliperPolarityConstants.DontCare);
			LineMode = XmlHelper.GetAttributeValue(findLineEle, "LineMode", LineMode.First);
			IsConfiguratedValidly = XmlHelper.GetAttributeValue(findLineEle, "IsConfiguratedValidly", false);
			NeedFitROI = XmlHelper.GetAttributeValue(findLineEle, "NeedFitROI", true);
			ShowLine = XmlHelper.GetAttributeValue(findLineEle, "ShowLine", true);
			ShowSegment = XmlHelper.GetAttributeValue(findLineEle, "ShowSegment", true);

			// Without a Tool element, the tool created in the constructor keeps its defaults.
			var toolEle = ele.Element("Tool");
			if (toolEle != null)
				SetCogToolContentFromXML(toolEle);
		}

		protected override XElement DoSerialize()
		{
			// Element and attribute names must match those read in DoDeserialize for a
			// save-and-load round trip.
			var settingXE = new XElement("Setting");

			var findLineEle = new XElement("FindLine");
			findLineEle.SetAttributeValue("ImageDataKey", ImageDataKey);
			findLineEle.SetAttributeValue("Polarity", Polarity);
			findLineEle.SetAttributeValue("LineMode", LineMode);
			findLineEle.SetAttributeValue("IsConfiguratedValidly", IsConfiguratedValidly);
			findLineEle.SetAttributeValue("NeedFitROI", NeedFitROI);
			findLineEle.SetAttributeValue("ShowLine", ShowLine);
			findLineEle.SetAttributeValue("ShowSegment", ShowSegment);

			var toolEle = GetCogToolXMLContent();
			settingXE.Add(findLineEle);
			settingXE.Add(toolEle);

			return settingXE;
		}
	}
}

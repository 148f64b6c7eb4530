/*
 * Runs a CogFindCircleTool on the atom's image and publishes the found circle and its center as
 * outputs. It also builds the interactive and result graphics for display. The tool lives in the
 * setting object made by CreateSetting, and CogTool reads it from there, so CreateSetting must run
 * before any member that uses CogTool. Before each run, UpdateParameter derives the caliper count
 * and sizes from the expected arc's length in the setting's coordinate space, and picks an edge
 * scorer from LineMode. The interactive helpers keep the arc's SelectedSpaceName equal to
 * UsingSpaceName, refit or recenter it, and report changes through TriggerToRemoveGraphic and
 * TriggerToUpdateGraphic.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using System;
using System.Collections.Generic;
using System.Windows;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public class InnerAtom_FindCircle : InnerAtomBase
    {
        #region Static Fields

        /// <summary>
        /// 创建器名称
        /// </summary>
        public const string CreatorName = "FindCircle";

        /// <summary>
        /// 圆心输出
        /// </summary>
        public const string OUTPUT_CENTER = "Center";

        /// <summary>
        /// 圆输出
        /// </summary>
        public const string OUTPUT_CIRCLE = "Circle";

        #endregion

        #region Fields

        /// <summary>
        /// 设置数据
        /// </summary>
        private InnerAtomSetting_FindCircle _setting;

        #endregion

        #region Properties

        /// <summary>
        /// 内部的cog工具
        /// </summary>
        public CogFindCircleTool CogTool
        {
            // The "as" cast yields null if the setting holds a tool of another type.
            get { return _setting.CogTool as CogFindCircleTool; }
        }

        #endregion

        #region Public Methods

        protected override void CreateSetting()
        {
            _setting = new InnerAtomSetting_FindCircle(this);
            Setting = _setting;
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // Center is published as a WPF point built from the circle's center, and Circle as the
            // CogCircle itself.
            AddOutputItem(OUTPUT_CENTER, true, typeof (System.Windows.Point));
            AddOutputItem(OUTPUT_CIRCLE, true, typeof (CogCircle));
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            // The copy starts as a fresh atom, and DoClone then transfers this atom's state into
            // it.
            var atom = new InnerAtom_FindCircle();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            // DoRunCogTool returns AtomStatus values cast to int, so this cast restores the enum.
            return (AtomStatus)RunCogTool();
        }

        protected override int DoRunCogTool()
        {
            // The text is cleared so that a message from an earlier failed run does not remain
            // after a success.
            _setting.ErrorText = "";
            var tool = CogTool;

            //拿到真正的输入图片
            if (GetToolImage() is CogImage8Grey image)
            {
                // Only an 8-bit grey image replaces the input, and any other image leaves the
                // previous InputImage in place.
                CogTool.InputImage = image;
            }

            // Parameters are recomputed before every run, because the caliper layout depends on
            // the current image and arc.
            UpdateParameter();
            tool.Run();
            // Any result other than Accept, a warning included, counts as a failure.
            if (tool.RunStatus.Result != CogToolResultConstants.Accept)
            {
                Console.WriteLine(TranslateHelper.Translate("InnerAtom.Errors.CogToolError"));
                _setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.CogToolError");
                return (int)AtomStatus.Failed;
            }

            var circle = tool.Results.GetCircle();
            // An accepted run can still return no circle, and that case fails with its own
            // message.
            if (null != circle)
            {
                ChangeOutputValueByName(OUTPUT_CENTER, new System.Windows.Point(circle.CenterX, circle.CenterY));
                ChangeOutputValueByName(OUTPUT_CIRCLE, circle);
                return (int)AtomStatus.Successful;
            }

            _setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Circle.IsNull");
            return (int)AtomStatus.Failed;
        }

        public override List<GraphicInfo> GetInteractiveGraphics()
        {
            if (null == CogTool.InputImage)
            {
                return null;
            }

            // Three calipers are set only for the interactive view, and the next run replaces them
            // through CalculateNumCalipers.
            CogTool.RunParams.NumCalipers = 3;
            return GetWholeInteractiveGraphcis();
        }

        public List<GraphicInfo> GetWholeInteractiveGraphcis()
        {
            var tool = CogTool;

            if (null == tool.InputImage)
            {
                return null;
            }

            // Graphics come from the tool's current record. Each one is made interactive and
            // deselected so the user can edit it.
            CogGraphicInteractiveCollection itrtiveCollection = GetResultGraphicsFromRecord(tool.CreateCurrentRecord());

            foreach (ICogGraphicInteractive gi in itrtiveCollection)
            {
                gi.Interactive = true;
                gi.Selected = false;
            }

            var graphicInfo = new GraphicInfo();
            graphicInfo.InnerAtomID = Id;
            graphicInfo.Output = string.Empty;
            graphicInfo.IsInteractive = true;
            graphicInfo.Graphics = itrtiveCollection;
            graphicInfo.NeedNotify = true;
            return new List<GraphicInfo>() {graphicInfo};
        }

        /// <summary>
        /// 获取图形
        /// </summary>
        /// <returns></returns>
        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            // Null is returned when the last run was not accepted, has no results, or found no
            // circle.
            if (CogTool.RunStatus.Result != CogToolResultConstants.Accept)
            {
                return null;
            }

            var t = CogTool;
            var graphicList = new List<GraphicInfo>();
            if (null == tool)
            {
                tool = t;
            }
            if (null == t.Results)
            {
                return null;
            }

            var cir = t.Results.GetCircle();
            if (null == cir)
            {
                return null;
            }
            // The circle is selectable but has no degrees of freedom, so it cannot be dragged. Two
            // entries are returned: the circle under OUTPUT_CIRCLE and a crosshair at its center
            // under OUTPUT_CENTER.
            cir.Interactive = true;
            cir.GraphicDOFEnable = CogCircleDOFConstants.None;

            var graphics = new CogGraphicInteractiveCollection();
            graphics.Add(cir);
            var graphicInfo = new GraphicInfo();
            graphicInfo.InnerAtomID = Id;
            graphicInfo.Output = OUTPUT_CIRCLE;
            graphicInfo.IsInteractive = false;
            graphicInfo.Graphics = graphics;
            graphicInfo.NeedNotify = true;
            graphicList.Add(graphicInfo);

            var point = new CogPointMarker();
            point.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
            point.X = cir.CenterX;
            point.Y = cir.CenterY;
            point.SelectedSpaceName = cir.SelectedSpaceName;
            point.Interactive = true;
            point.GraphicDOFEnable = CogPointMarkerDOFConstants.None;
            graphics = new CogGraphicInteractiveCollection();
            graphics.Add(point);
            graphicInfo = new GraphicInfo();
            graphicInfo.InnerAtomID = Id;
            graphicInfo.Output = OUTPUT_CENTER;
            graphicInfo.IsInteractive = false;
            graphicInfo.Graphics = graphics;
            graphicInfo.NeedNotify = true;
            graphicList.Add(graphicInfo);
            return graphicList;
        }

        /// <summary>
        /// 更新交互图形的选择空间
        /// </summary>
        public override void UpdateInteractiveGraphicSelectedSpaceName()
        {
            var tool = CogTool;

            // The transform must be taken before SelectedSpaceName is overwritten, because it maps
            // from the arc's old space into UsingSpaceName.
            var t2d = tool.InputImage.GetTransform(_setting.UsingSpaceName, tool.RunParams.ExpectedCircularArc.SelectedSpaceName) as CogTransform2DLinear;
            var arc = tool.RunParams.ExpectedCircularArc;
            tool.RunParams.ExpectedCircularArc.SelectedSpaceName = _setting.UsingSpaceName;
            var ellipticalArc = arc.MapLinear(t2d, CogCopyShapeConstants.GeometryOnly);
            var angleStart = t2d.MapAngle(tool.RunParams.ExpectedCircularArc.AngleStart);

            arc.CenterX = ellipticalArc.CenterX;
            arc.CenterY = ellipticalArc.CenterY;
            // A linear map may turn the circle into an ellipse, so the two radii are averaged. For
            // example, radii of 10 and 12 give a radius of 11.
            arc.Radius = (ellipticalArc.RadiusX + ellipticalArc.RadiusY) / 2;
            arc.AngleStart = angleStart;
            arc.AngleSpan = ellipticalArc.AngleSpan;
            // Old graphics are removed first, then rebuilt from the re-expressed arc.
            TriggerToRemoveGraphic(this, true);
            var graphics = GetInteractiveGraphics();
            TriggerToUpdateGraphic(this, graphics);
        }

        /// <summary>
        /// 更新选择空间
        /// </summary>
        public override void UpdateSpaceNameToTool()
        {
            // Only the arc's space name changes here, and its coordinates are not converted.
            CogTool.RunParams.ExpectedCircularArc.SelectedSpaceName = _setting.UsingSpaceName;
        }


        /// <summary>
        /// Clearing the single-edge scorers before adding one keeps them from piling up over
        /// repeated runs. LineMode.First adds CogCaliperScorerPositionNeg, and every other mode
        /// adds CogCaliperScorerPosition.
        /// </summary>
        private void UpdateParameter()
        {
            var tool = CogTool;

            CalculateNumCalipers();

            tool.RunParams.CaliperRunParams.Edge0Polarity = _setting.Polarity;
            //设置边缘模式
            tool.RunParams.CaliperRunParams.SingleEdgeScorers.Clear();

            if (_setting.LineMode == LineMode.First)
            {
                var positionNeg = new CogCaliperScorerPositionNeg();
                positionNeg.Enabled = true;
                tool.RunParams.CaliperRunParams.SingleEdgeScorers.Add(positionNeg);
            }
            else
            {
                var position = new CogCaliperScorerPosition();
                position.Enabled = true;
                tool.RunParams.CaliperRunParams.SingleEdgeScorers.Add(position);
            }
        }

        /// <summary>
        /// Points 20 pixels apart along x and y are mapped into UsingSpaceName, so
        /// (length1+length2)/40 is the size of one pixel there. The count is then about one caliper
        /// per 10 pixels of arc, clamped to 6..50. With no scaling and an arc of 300, the count is
        /// 30 and the projection length is 300/30*1.05=10.5. An arc of 1000 gives 100, clamped to
        /// 50, with projection 20. An arc of 40 gives 4, raised to 6, with projection 40/6*1.2=8.
        /// </summary>
        private void CalculateNumCalipers()
        {
            var tool = CogTool;

            var image = GetToolImage();
            var imageToWantedSpace = image.GetTransform(_setting.UsingSpaceName, "#");
            imageToWantedSpace.MapPoint(image.Width/2d, image.Height/2d, out var x0, out var y0);
            imageToWantedSpace.MapPoint(image.Width/2d + 20d, image.Height/2d, out var x1, out var y1);
            imageToWantedSpace.MapPoint(image.Width/2d, image.Height/2d + 20d, out var x2, out var y2);

            var length1 = CogMath.DistancePointPoint(x0, y0, x1, y1, out var angle);
            var length2 = CogMath.DistancePointPoint(x0, y0, x2, y2, out angle);
            var targetLength = (length1 + length2)/40;

            //圆弧的长度
            var calipers = (int)(tool.RunParams.ExpectedCircularArc.ArcLength/(targetLength*10));
            double caliperProjectionLength;
            if (calipers > 50)
            {
                calipers = 50;
                caliperProjectionLength = tool.RunParams.ExpectedCircularArc.ArcLength/50.0;
            }
            else if (calipers < 6)
            {
                calipers = 6;
                caliperProjectionLength = tool.RunParams.ExpectedCircularArc.ArcLength/6.0*1.2;
            }
            else
            {
                caliperProjectionLength = tool.RunParams.ExpectedCircularArc.ArcLength/calipers*1.05;
            }

            var t2d = image.GetTransform(".", _setting.UsingSpaceName) as CogTransform2DLinear;
            // The projection length is converted from UsingSpaceName into the "." space by mapping
            // it as a vector and taking that vector's length.
            t2d.MapVector(caliperProjectionLength, 0, out var lastMappedX, out var lastMappedY);
            caliperProjectionLength = CogMath.DistancePointPoint(lastMappedX, lastMappedY, 0, 0, out var d);
            //设置ROI的相关属性
            tool.RunParams.NumCalipers = calipers;
            // Integer division ignores a quarter of the calipers, rounded down: 30 gives 7, 6
            // gives 1 and 50 gives 12.
            tool.RunParams.NumToIgnore = calipers/4;
            tool.RunParams.CaliperProjectionLength = caliperProjectionLength;
            tool.RunParams.CaliperRunParams.ContrastThreshold = 8;
            tool.RunParams.CaliperRunParams.FilterHalfSizeInPixels = 2;
            tool.RunParams.ExpectedCircularArc.SelectedSpaceName = _setting.UsingSpaceName;
        }


        /// <summary>
        /// When the changed graphics include a circular arc, nothing is rebuilt. Otherwise the full
        /// interactive set is regenerated without forcing the caliper count to 3.
        /// </summary>
        public override void UpdateInteractiveGraphicWhenGraphicChanged(GraphicInfo graphicInfo)
        {
            foreach (var graphic in graphicInfo.Graphics)
            {
                if (graphic is CogCircularArc)
                {
                    return;
                }
            }

            TriggerToUpdateGraphic(this, GetWholeInteractiveGraphcis());
        }

        /// <summary>
        /// idoc状态停止时更新交互图像
        /// </summary>
        public override void UpdatInteractiveGraphicWhenIdocRunningStopped(GraphicInfo graphicInfo)
        {
            // Null or empty graphic sets are ignored.
            if (null == graphicInfo || graphicInfo.Graphics.Count == 0)
            {
                return;
            }

            TriggerToUpdateGraphic(this, GetInteractiveGraphics());
        }

        /// <summary>
        ///  交互图适配图像
        /// </summary>
        public override void InteractiveGraphicFitToImage()
        {
            var tool = CogTool;
            if (null == tool.InputImage)
            {
                return;
            }

            tool.RunParams.ExpectedCircularArc.SelectedSpaceName = _setting.UsingSpaceName;
            // The arc is fitted centrally to the image. A rectangle of Height/5 by Width/30 pixels
            // is then mapped into UsingSpaceName, and its sides become the search and projection
            // lengths. A 1600x1200 image gives 240 by about 53.3 pixels before mapping.
            tool.RunParams.ExpectedCircularArc.FitToImage(tool.InputImage, 0.5, 0.5);
            var t2d = tool.InputImage.GetTransform(_setting.UsingSpaceName, "#") as CogTransform2DLinear;

            var rect = new CogRectangleAffine();
            rect.SideXLength = tool.InputImage.Height/5.0;
            rect.SideYLength = tool.InputImage.Width/30.0;
            rect = rect.MapLinear(t2d, CogCopyShapeConstants.All) as CogRectangleAffine;
            tool.RunParams.CaliperProjectionLength = rect.SideYLength;
            tool.RunParams.CaliperSearchLength = rect.SideXLength;

            // The flag is cleared so that the fit is recorded as done.
            _setting.NeedFitROI = false;
            TriggerToRemoveGraphic(this, true);
            TriggerToUpdateGraphic(this, GetInteractiveGraphics());
        }

        public override void MoveInteractiveGraphicToCenterOfImage()
        {
            var tool = CogTool;

            if (null == tool.InputImage)
            {
                return;
            }

            // Radius and angles are saved because FitToImage also changes them, and here it is
            // used only to move the center.
            var r = tool.RunParams.ExpectedCircularArc.Radius;
            var s = tool.RunParams.ExpectedCircularArc.AngleStart;
            var sp = tool.RunParams.ExpectedCircularArc.AngleSpan;
            tool.RunParams.ExpectedCircularArc.FitToImage(tool.InputImage, 0.5, 0.5);
            tool.RunParams.ExpectedCircularArc.Radius = r;
            tool.RunParams.ExpectedCircularArc.AngleStart = s;
            tool.RunParams.ExpectedCircularArc.AngleSpan = sp;
            _setting.NeedFitROI = false;
        }

        public override bool GetSettingValidState()
        {
            // The result is true whatever IsConfiguratedValidly holds.
            return true;
        }

        #endregion
    }
}

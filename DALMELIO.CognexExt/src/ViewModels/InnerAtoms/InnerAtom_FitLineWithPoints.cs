/*
 * Fits a line through two Point values produced by earlier steps and publishes it as a CogLine,
 * its angle in degrees and the midpoint of the two points. DoRunCogTool resolves the two reference
 * IDs from the setting through ManagerBlongTo, feeds them as the only two points of a
 * CogFitLineTool, and writes the three outputs; on failure it leaves the outputs null and sets
 * ErrorText. GetResultGraphics turns the outputs and the referenced points into display groups,
 * while GetPointsGraphics shows only the referenced points. The setting class keeps the two
 * reference IDs and the image key and writes them to a FitLineWithPoints XML element.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.ImageProcessing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using Cognex.VisionPro.Caliper;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    /// <summary>
    /// Atom behind the fit-line-with-points step; its CogTool is created with the atom and reused
    /// on every run.
    /// </summary>
    class InnerAtom_FitLineWithPoints : InnerAtomBase
    {
        /// <summary>
        /// Hides the base Setting with a typed view; it gives null if the base setting is of
        /// another type.
        /// </summary>
        public new InnerAtomSetting_FitLineWithPoints Setting => base.Setting as InnerAtomSetting_FitLineWithPoints;
        /// <summary>
        /// 拷贝方法
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            // The new atom gets a fresh CogFitLineTool from its property initializer, not this
            // atom's tool.
            var atom = new InnerAtom_FitLineWithPoints();
            base.DoClone(atom);
            return atom;
        }

        /// <summary>
        /// 运行方法
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus DoRun()
        {
            // The int from RunCogTool is cast straight to AtomStatus with no mapping in between.
            base.DoRun();

            return (AtomStatus)RunCogTool();
        }

        /// <summary>
        /// 运行工具
        /// </summary>
        /// <returns></returns>
        protected override int DoRunCogTool()
        {

            // Outputs are cleared first, so a failed or early-returning run leaves null outputs
            // instead of the previous run's results.
            Setting.ErrorText = "";
            ChangeOutputValueByName(OUTPUT_LINE, null);
            ChangeOutputValueByName(OUTPUT_ANGLE, null);
            ChangeOutputValueByName(OUTPUT_MIDDLE_POINT, null);

            // Stays 3 only when every step below passes; any failure sets 4, and the final value
            // is returned.
            int reFlag = 3;
            Point point1 = new Point();
            Point point2 = new Point();
            try
            {
                //获取输入值
                var oPoint1 = ManagerBlongTo.GetInnerRefAtomData(Setting.Point1)?.DataItem?.Value;
                var oPoint2 = ManagerBlongTo.GetInnerRefAtomData(Setting.Point2)?.DataItem?.Value;
                // When either lookup or its value is null, the run stops with 4 before the tool is
                // touched; the check order means Point1's error is reported first.
                if (oPoint1 == null)
                {
                    Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Point1.IsNull");
                    reFlag = 4;
                    return reFlag;
                }
                if (oPoint2 == null)
                {
                    Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Point2.IsNull");
                    reFlag = 4;
                    return reFlag;
                }
                // A value that is not a Point throws InvalidCastException here, and the catch
                // below turns it into error text and 4.
                point1 = (Point)oPoint1;
                point2 = (Point)oPoint2;
                //如果输入值是合法的
                if (3 == reFlag)
                {
                    //执行FitLineTool
                    CogFitLineTool tool = CogTool;
                    tool.InputImage = GetToolImage();
                    // NumPoints is set before SetPoint so that indices 0 and 1 exist; with exactly
                    // two points, the fitted line passes through both.
                    tool.RunParams.NumPoints = 2;
                    tool.RunParams.SetPoint(0, point1.X, point1.Y);
                    tool.RunParams.SetPoint(1, point2.X, point2.Y);
                    tool.Run();
                    //如果执行合法
                    if (tool.RunStatus.Result == CogToolResultConstants.Accept)
                    {
                        //获取运算结果
                        CogFitLineResult result = tool.Result;
                        //如果运算结果合法
                        if (result.GetLine() != null)
                        {
                            //获取结果值
                            CogLine line = result.GetLine();
                            // Dash style marks the fitted line; GetResultGraphics later sets
                            // further display options on the line read back from the output.
                            line.LineStyle = CogGraphicLineStyleConstants.Dash;
                            ChangeOutputValueByName(OUTPUT_LINE, line);
                            // Rotation is in radians and is stored in degrees: a rotation of π/2
                            // is stored as 90.
                            ChangeOutputValueByName(OUTPUT_ANGLE, line.Rotation * 180 / Math.PI);
                            // Average of the two input points: (0,0) and (10,4) give (5,2).
                            ChangeOutputValueByName(OUTPUT_MIDDLE_POINT, new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2));
                        }
                        //如果运算结果不合法
                        else
                        {
                            Setting.ErrorText = TranslateHelper.Translate("InnerAtom.Errors.Line.IsNull");
                            reFlag = 4;
                        }
                    }
                    //如果执行不合法
                    else
                    {
                        // A rejected tool run sets 4, with ErrorText still empty from the start of
                        // the method.
                        reFlag = 4;
                    }
                }

            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, becomes the error text.
                Setting.ErrorText = ex.ToString();
                reFlag = 4;
            }

            if (reFlag == 3)
            {
                //清空错误信息
                Setting.ErrorText = "";
            }
            return reFlag;
        }

        public override GraphicStatus OtherIdocSelectedGraphicChanged(InnerAtomBase atom, string outputName)
        {
            // Selecting another atom's graphic never changes anything in this atom.
            return GraphicStatus.DoNothing;
        }

        /// <summary>
        /// 获取结果图形
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            var gs = new List<GraphicInfo>();
            //获取写在输出区域里面的图形
            //直线图形
            CogGraphicInteractiveCollection gic_line = new CogGraphicInteractiveCollection();
            // With no Line output the method returns an empty list, so the midpoint and reference
            // markers are not shown either.
            if (OutputItems.GetValueByName(OUTPUT_LINE) != null)
            {
                CogLine line = OutputItems.GetValueByName(OUTPUT_LINE) as CogLine;
                // "." places the line in the image's selected space; Interactive with DOF None
                // lets it be selected but not dragged.
                line.SelectedSpaceName = ".";
                line.Interactive = true;
                line.Adornment = CogLineAdornmentConstants.Cross;
                line.GraphicDOFEnable = CogLineDOFConstants.None;
                gic_line.Add(line);
            }
            else
            {
                return new List<GraphicInfo>();
            }
            GraphicInfo gi_graphics1 = new GraphicInfo();
            gi_graphics1.InnerAtomID = Id;
            gi_graphics1.Output = OUTPUT_LINE;
            gi_graphics1.IsInteractive = false;
            gi_graphics1.Graphics = gic_line;
            gi_graphics1.NeedNotify = true;
            gi_graphics1.Color = gi_graphics1.SelectedColor = CogColorConstants.Green;
            gs.Add(gi_graphics1);
            //中间坐标点
            CogGraphicInteractiveCollection gic_mid = new CogGraphicInteractiveCollection();
            if (OutputItems.GetValueByName(OUTPUT_MIDDLE_POINT) != null)
            {
                Point point = (Point)OutputItems.GetValueByName(OUTPUT_MIDDLE_POINT);
                CogPointMarker cpm = new CogPointMarker();
                cpm.X = point.X;
                cpm.Y = point.Y;
                cpm.SelectedSpaceName = ".";
                cpm.Interactive = true;
                cpm.GraphicDOFEnable = CogPointMarkerDOFConstants.None;
                cpm.GraphicType = CogPointMarkerGraphicTypeConstants.Cross;
                gic_mid.Add(cpm);
            }

            // This group is added even when it is empty, so once a line exists the list always
            // holds three entries.
            GraphicInfo gi_graphics2 = new GraphicInfo();
            gi_graphics2.InnerAtomID = Id;
            gi_graphics2.Output = OUTPUT_MIDDLE_POINT;
            gi_graphics2.IsInteractive = false;
            gi_graphics2.Graphics = gic_mid;
            gi_graphics2.NeedNotify = true;
            gi_graphics2.Color = gi_graphics2.SelectedColor = CogColorConstants.Green;
            gs.Add(gi_graphics2);

            //点
            CogGraphicInteractiveCollection gic_point = GetPoints();
            GraphicInfo gi_graphics3 = new GraphicInfo();
            gi_graphics3.InnerAtomID = Id;
            // The reference markers carry the MidPoint output name, the same as the group above.
            gi_graphics3.Output = OUTPUT_MIDDLE_POINT;
            gi_graphics3.IsInteractive = false;
            gi_graphics3.Graphics = gic_point;
            gi_graphics3.NeedNotify = true;
            gi_graphics3.Color = gi_graphics3.SelectedColor = CogColorConstants.Green;
            gs.Add(gi_graphics3);

            //返回值
            return gs;
        }


        /// <summary>
        /// Each reference is looked up separately; an unset ID, a missing value or a non-Point
        /// value is skipped, so the collection holds zero, one or two markers.
        /// </summary>
        public CogGraphicInteractiveCollection GetPoints()
        {
            CogGraphicInteractiveCollection gic_Point = new CogGraphicInteractiveCollection();

            //参考点1
            if (Setting.Point1 != null)
            {
                var oPoint1 = ManagerBlongTo.GetInnerRefAtomData(Setting.Point1)?.DataItem?.Value;
                if (oPoint1 != null && oPoint1 is Point p1)
                {
                    CogPointMarker cpm1 = new CogPointMarker();
                    cpm1.X = p1.X;
                    cpm1.Y = p1.Y;
                    cpm1.LineWidthInScreenPixels = 3;
                    cpm1.GraphicType = CogPointMarkerGraphicTypeConstants.Position;
                    gic_Point.Add(cpm1);

                }
            }

            //参考点2
            if (Setting.Point2 != null)
            {
                var oPoint2 = ManagerBlongTo.GetInnerRefAtomData(Setting.Point2)?.DataItem?.Value;
                if (oPoint2 != null && oPoint2 is Point p2)
                {
                    CogPointMarker cpm2 = new CogPointMarker();
                    cpm2.X = p2.X;
                    cpm2.Y = p2.Y;
                    cpm2.LineWidthInScreenPixels = 3;
                    cpm2.GraphicType = CogPointMarkerGraphicTypeConstants.Position;
                    gic_Point.Add(cpm2);
                }
            }

            return gic_Point;
        }

        public List<GraphicInfo> GetPointsGraphics()
        {
            var gs = new List<GraphicInfo>();
            var gic_Point = GetPoints();

            //返回图形
            GraphicInfo gi_graphics2 = new GraphicInfo();
            gi_graphics2.InnerAtomID = Id;
            gi_graphics2.Output = OUTPUT_MIDDLE_POINT;
            gi_graphics2.IsInteractive = false;
            gi_graphics2.Graphics = gic_Point;
            gi_graphics2.NeedNotify = true;
            // Cyan when the two references differ; PointChecheck is false when both IDs are equal,
            // including both null, and then the markers turn magenta.
            gi_graphics2.Color = gi_graphics2.SelectedColor = CogColorConstants.Cyan;

            //参考点相同则标记为品红
            if (!Setting.PointChecheck)
            {
                gi_graphics2.Color = gi_graphics2.SelectedColor = CogColorConstants.Magenta;
            }
            gs.Add(gi_graphics2);

            return gs;
        }

        protected override string GetHighLightOutputName(string selectedOutputName)
        {
            // MidPoint highlights its own graphics; every other name goes to the base mapping.
            if (selectedOutputName == OUTPUT_MIDDLE_POINT)
            {
                return OUTPUT_MIDDLE_POINT;
            }
            return base.GetHighLightOutputName(selectedOutputName);
        }
        protected override void CreateSetting()
        {
            // Gives each atom its own typed setting, which the Setting property then casts back.
            base.Setting = new InnerAtomSetting_FitLineWithPoints(this);
        }
        /// <summary>
        /// 设置默认输出
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // The three outputs start null, and their names are the keys that DoRunCogTool writes
            // and GetResultGraphics reads.
            AddOutputItem(OUTPUT_LINE, true, typeof(CogLine), null);
            AddOutputItem(OUTPUT_ANGLE, true, typeof(double), null);
            AddOutputItem(OUTPUT_MIDDLE_POINT, true, typeof(Point), null);
        }

        public override bool GetSettingValidState()
        {
            //获取刷新参考值
            GetAvalibRefrenceCollection();
            //获取最新有效参考id
            List<string> id_list = GetAvalibRefrenceCollection().Select(x => x.ID).ToList();

            //如果参考id未设置
            if (Setting.Point1 == null || Setting.Point2 == null || !Setting.PointChecheck)
            {
                return false;
            }
            //如果参考id不存在
            else if (!id_list.Contains(Setting.Point1))
            {
                return false;
            }
            //如果参考id不存在
            else if (!id_list.Contains(Setting.Point2))
            {
                return false;
            }
            return true;
        }

        public override List<InnerRefAtomData> GetAvalibRefrenceCollection()
        {
            List<InnerRefAtomData> innerRefAtomDatas = new List<InnerRefAtomData>();
            // Only Point items are offered, looked up by this atom's global index in its step; the
            // list is sorted by Name.
            var refAtoms = ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(Point));
            innerRefAtomDatas.AddRange(refAtoms);
            return innerRefAtomDatas.OrderBy(x => x.Name).ToList();
        }


        /// <summary>
        /// One tool per atom instance; each run overwrites its two points.
        /// </summary>
        public CogFitLineTool CogTool { get; } = new CogFitLineTool();

        public const string CreatorName = "FitLineWithPoints";

        /// <summary>
        /// Output names that serve as keys for every output read and write in this class.
        /// </summary>
        private const string OUTPUT_LINE = "Line";
        private const string OUTPUT_MIDDLE_POINT = "MidPoint";
        private const string OUTPUT_ANGLE = "Angle";
    }

    /// <summary>
    /// Stores by ID which two Point items the fit uses, together with the image key from the base
    /// setting.
    /// </summary>
    public class InnerAtomSetting_FitLineWithPoints : InnerAtomInputSettingBase
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="innerAtomBase"></param>
        public InnerAtomSetting_FitLineWithPoints(InnerAtomBase innerAtomBase) : base(innerAtomBase)
        {

        }

        /// <summary>
        /// 获取检查参考点是否相同
        /// </summary>
        public bool PointChecheck => Point1 != Point2;

        /// <summary>
        /// 参考点1
        /// </summary>
        public string Point1 { get; set; }

        /// <summary>
        /// 参考点2
        /// </summary>
        public string Point2 { get; set; }

        /// <summary>
        /// Reads the FitLineWithPoints child element written by DoSerialize; a missing attribute is
        /// passed the empty string as its default.
        /// </summary>
        protected override void DoDeserialize(System.Xml.Linq.XElement ele)
        {
            var eleIn = ele.Element("FitLineWithPoints");
            ImageDataKey = Core.Serialization.XmlHelper.GetAttributeValue(eleIn, "ImageDataKey", string.Empty);
            Point1 = Core.Serialization.XmlHelper.GetAttributeValue(eleIn, "Point1", "");
            Point2 = Core.Serialization.XmlHelper.GetAttributeValue(eleIn, "Point2", "");
        }

        protected override System.Xml.Linq.XElement DoSerialize()
        {
            var root = new System.Xml.Linq.XElement("Setting");
            var eleChild = new System.Xml.Linq.XElement("FitLineWithPoints");
            // XElement.SetAttributeValue writes no attribute for a null value, so an unset
            // reference is left out of the XML.
            eleChild.SetAttributeValue("ImageDataKey", ImageDataKey);
            eleChild.SetAttributeValue("Point1", Point1);
            eleChild.SetAttributeValue("Point2", Point2);
            root.Add(eleChild);
            return root;
        }
    }

}

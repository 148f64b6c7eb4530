/*
 * Produces the glue guide output. It runs the setting's logic manager to get OK/NG, then reads a
 * point and an angle from other inner atoms by reference ID and outputs X, Y, the point and
 * rotation R. R can be turned by 180 degrees. A missing reference or a null value ends the run as
 * NG after the OK/NG outputs are already written. The result graphic shows a cross at the point
 * and an arrow copied from a matching CogLine.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;

using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;


namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public class InnerAtom_GlueGuideResult : InnerAtom_GlueResultBase
    {
        public const string CreatorName = "GlueGuideResult";
        public const string SegX = "X";
        public const string SegY = "Y";
        public const string SegXY = "XY";
        public const string SegR = "R";

        protected override AtomStatus DoRun()
        {
            base.DoRun();

            return (AtomStatus)RunCogTool();
        }

        public override IAtom Clone()
        {
            InnerAtom_GlueGuideResult clone = new InnerAtom_GlueGuideResult();
            DoClone(clone);

            return clone;
        }

        protected override int DoRunCogTool()
        {
            // The logic runs first, so the OK/NG outputs are updated even when the later lookups
            // give NG.
            _setting.LogicManager.Run();
            var okng = _setting.LogicManager.OKNG;
            var okngStr = _setting.LogicManager.OKNGString;

            // 提供OK/NG输出
            ChangeOutputValueByName(SegOKNG, okng);
            ChangeOutputValueByName(SegOKNGString, okngStr);

            // A reference ID with no data gives NG.
            InnerRefAtomData pointRefData = this.ManagerBlongTo.GetInnerRefAtomData(_setting.PointOutputRefID);
            if (pointRefData == null)
            {
                return (int)AtomStatus.NG;
            }
            var pointData = pointRefData.DataItem;
            if (pointData.Value == null)
            {
                return (int)AtomStatus.NG;
            }

            // The value must be a boxed System.Windows.Point. Any other type throws on unboxing.
            Point pointResult = (Point)pointData.Value;

            InnerRefAtomData angleRefData = this.ManagerBlongTo.GetInnerRefAtomData(_setting.AngleOutputRefID);
            if (angleRefData == null)
            {
                return (int)AtomStatus.NG;
            }
            var angleData = angleRefData.DataItem;
            if (angleData.Value == null)
            {
                return (int)AtomStatus.NG;
            }

            ChangeOutputValueByName(SegX, pointResult.X);
            ChangeOutputValueByName(SegY, pointResult.Y);
            ChangeOutputValueByName(SegXY, pointResult);
            // The angle must be a boxed double. With Rotation_180 on, 270 becomes (270+180)%360 =
            // 90 and 10 becomes 190. Without it, the value passes through unchanged.
            ChangeOutputValueByName(SegR, _setting.Rotation_180 ? ((double)angleData.Value + 180.0) % 360.0 : (double)angleData.Value);

            return (int)AtomStatus.OK;
        }

        protected override void CreateSetting()
        {
            _setting = new InnerAtomSetting_GlueGuideResult(this);
            Setting = _setting;
        }

        public override bool GetSettingValidState()
        {
            if (_setting.LogicManager == null)
            {
                return true;
            }


            // With no logic manager the setting counts as valid. Otherwise both reference IDs must
            // be non-empty and the base check must pass.
            return this.Setting.AngleOutputRefID != string.Empty && _setting.PointOutputRefID != string.Empty && base.GetSettingValidState();
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();

            // Four outputs are added after the base outputs.
            AddOutputItem(SegX, true, typeof(double));
            AddOutputItem(SegY, true, typeof(double));
            AddOutputItem(SegXY, true, typeof(Point));
            AddOutputItem(SegR, true, typeof(double));
        }

        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            List<GraphicInfo> ret = new List<GraphicInfo>();

            CogGraphicInteractiveCollection interObjs = new CogGraphicInteractiveCollection();
            // A missing reference, data item or value ends with an empty list and draws nothing.
            object pointObj = this.ManagerBlongTo.GetInnerRefAtomData(_setting.PointOutputRefID)?.DataItem?.Value;
            if (pointObj == null)
            {
                return new List<GraphicInfo>();
            }
            // Only a Point value draws a marker. Other values still give a graphic item, but
            // without the cross.
            if (pointObj is Point point)
            {
                CogPointMarker markLine = new CogPointMarker();
                markLine.X = point.X;
                markLine.Y = point.Y;
                markLine.SelectedSpaceName = ".";
                markLine.Interactive = true;
                markLine.GraphicDOFEnable = CogPointMarkerDOFConstants.None;
                markLine.GraphicType = CogPointMarkerGraphicTypeConstants.Cross;
                interObjs.Add(markLine);
            }

            if (_setting.AngleOutputRefID != string.Empty)
            {
                // The line is found by stripping "Angle" from the angle reference ID. For example,
                // "Line1Angle" gives "Line1", and the first available CogLine item whose ID
                // contains that key is used.
                string key = _setting.AngleOutputRefID.Replace("Angle", "");
                var lines = this.ManagerBlongTo.UpdateAvaliableDataItems(StepBlongTo.GetGlobalIndex(this), typeof(CogLine)).Where(x => x.ID.Contains(key));
                if (lines.Any())
                {
                    CogLine line = lines.First()?.DataItem?.Value as CogLine;
                    if (line != null)
                    {
                        // A new line copies position and rotation so the source line is not
                        // changed. Rotation_180 adds π radians to match the 180 degrees added to
                        // R.
                        CogLine newLine = new CogLine();
                        newLine.Rotation = line.Rotation;
                        newLine.SelectedSpaceName = ".";
                        newLine.Interactive = true;
                        newLine.Adornment = CogLineAdornmentConstants.Arrow;
                        newLine.GraphicDOFEnable = CogLineDOFConstants.None;
                        newLine.LineWidthInScreenPixels = 3;
                        newLine.X = line.X;
                        newLine.Y = line.Y;
                        if (_setting.Rotation_180)
                        {
                            newLine.Rotation = line.Rotation + Math.PI;
                        }
                        interObjs.Add(newLine);
                    }
                }
            }

            var gi = new GraphicInfo();
            gi.InnerAtomID = Id;
            gi.Output = "Result";
            gi.IsInteractive = false;
            gi.Graphics = interObjs;
            gi.NeedNotify = true;
            // Both the normal and the selected color are magenta.
            gi.Color = gi.SelectedColor = CogColorConstants.Magenta;

            ret.Add(gi);

            return ret;
        }
    }

    public class InnerAtomSetting_GlueGuideResult : InnerAtomSetting_GlueResultBase
    {
        /// <summary>
        /// Adds nothing to the glue result setting base.
        /// </summary>
        public InnerAtomSetting_GlueGuideResult(InnerAtomBase innerAtomBase) : base(innerAtomBase)
        {

        }
    }
}

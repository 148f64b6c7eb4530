/*
 * Computes nothing itself: running it reports Done, and its value lies in drawing outputs of
 * earlier atoms chosen by reference ID. GetResultGraphics looks up a point output through the
 * owning manager and draws a marker for it. It then finds a CogLine whose ID contains the angle
 * reference key and draws an arrow with that line's rotation, optionally turned half a turn. Both
 * graphics go into a single magenta GraphicInfo tagged with this atom's Id. The setting class
 * stores the reference IDs and visibility flags and round-trips them through XML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using Cognex.VisionPro;
using Cognex.VisionPro.PMAlign;
using System.Windows;
using System;
using DALMELIO.Algorithm.Wrapper;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    public class InnerAtom_FeatureGrabbingResult : InnerAtomBase
    {
        public const string CreatorName = "FeatureGrabbingResult";

        public new InnerAtomSetting_FeatureGrabbingResult Setting { get => base.Setting as InnerAtomSetting_FeatureGrabbingResult; protected set => base.Setting = value; }

        public override IAtom Clone()
        {
            var result = new InnerAtom_FeatureGrabbingResult();
            DoClone(result);
            return result;
        }

        /// <summary>
        /// No processing happens at run time; other atoms' results are read only when graphics are
        /// requested.
        /// </summary>
        protected override int DoRunCogTool()
        {
            return (int)DALMELIO.Models.Base.Specific.Enums.AtomStatus.Done;
        }

        protected override void CreateSetting()
        {
            base.Setting = new InnerAtomSetting_FeatureGrabbingResult(this);
        }

        public override bool GetSettingValidState()
        {
            // A point reference is always required; an angle reference is required only while the
            // angle output is visible.
            if (Setting.PointOutputRefID == string.Empty ||
                (Setting.IsRVisible && Setting.AngleOutputRefID == string.Empty)
                )
                return false;
            return true;
        }

        public override List<GraphicInfo> GetResultGraphics(ICogTool tool = null)
        {
            List<GraphicInfo> results = new List<GraphicInfo>();
            CogGraphicInteractiveCollection graphicInteractives = new CogGraphicInteractiveCollection();
            //1.Point
            InnerRefAtomData pointOutputRef = ManagerBlongTo.GetInnerRefAtomData(Setting.PointOutputRefID);
            // An unknown ID, an empty data item or a value that is not a Point simply skips the
            // marker.
            var outputValue = pointOutputRef?.DataItem?.Value;
            if (outputValue is Point)
            {
                var pointValue = (Point)outputValue;
                CogPointMarker point = new CogPointMarker();
                point.X = pointValue.X;
                point.Y = pointValue.Y;
                point.SelectedSpaceName = ".";
                point.Interactive = true;
                point.GraphicDOFEnable = Cognex.VisionPro.CogPointMarkerDOFConstants.None;
                point.GraphicType = Cognex.VisionPro.CogPointMarkerGraphicTypeConstants.Position;
                graphicInteractives.Add(point);
            }
            //2.Rotation
            if (Setting.AngleOutputRefID != string.Empty)
            {
                // Every "Angle" substring is removed from the angle ID to form a search key, e.g.
                // "Feature1Angle" gives "Feature1". The first CogLine item available at this
                // atom's step position whose ID contains that key supplies the direction.
                string keyStartPos = Setting.AngleOutputRefID.Replace("Angle", "");
                var inputDataSource = ManagerBlongTo.UpdateAvaliableDataItems(this.StepBlongTo.GetGlobalIndex(this), typeof(CogLine));
                var outputDataSource = inputDataSource.Where(x => x.ID.Contains(keyStartPos));
                if (outputDataSource.Any())
                {
                    var rotationRef = outputDataSource.First();
                    var rotationValue = rotationRef?.DataItem?.Value as CogLine;
                    if (rotationValue != null)
                    {
                        CogLine line = new CogLine();
                        line.Rotation = rotationValue.Rotation;
                        line.SelectedSpaceName = ".";
                        line.Interactive = true;
                        line.Adornment = CogLineAdornmentConstants.Arrow;
                        line.GraphicDOFEnable = CogLineDOFConstants.None;
                        line.LineWidthInScreenPixels = 3;
                        line.X = rotationValue.X;
                        line.Y = rotationValue.Y;
                        // CogLine rotation is in radians, so adding Math.PI reverses the arrow;
                        // e.g. 0.5 becomes about 3.64.
                        if (Setting.Rotation_180)
                        {
                            // 旋转180°
                            line.Rotation = rotationValue.Rotation + Math.PI;
                        }
                        graphicInteractives.Add(line);
                    }
                }
            }

            // Exactly one GraphicInfo is returned, even when neither graphic was found, in which
            // case its collection is empty. It is marked non-interactive as a whole, although each
            // graphic sets Interactive.
            GraphicInfo graphicInfo = new GraphicInfo();
            graphicInfo.InnerAtomID = base.Id;
            graphicInfo.Output = "Result";
            graphicInfo.IsInteractive = false;
            graphicInfo.Graphics = graphicInteractives;
            graphicInfo.NeedNotify = true;
            graphicInfo.Color = graphicInfo.SelectedColor = Cognex.VisionPro.CogColorConstants.Magenta;
            results.Add(graphicInfo);
            return results;
        }
    }

    public class InnerAtomSetting_FeatureGrabbingResult : InnerAtomInputSettingBase
    {
        // 位置输出
        public string PointOutputRefID { get; set; } = string.Empty;

        // 角度输出
        public string AngleOutputRefID { get; set; } = string.Empty;

        //角度输出是否可见
        public bool IsRVisible { get; set; } = true;

        //XY输出是否可见
        public bool IsXYVisible { get; set; } = true;

        public InnerAtomSetting_FeatureGrabbingResult(InnerAtomBase innerAtomBase) : base(innerAtomBase)
        { }
        // 是否翻转180°
        public Boolean Rotation_180 { get; set; } = false;

        public bool IsRotation180Visible { get; set; } = true;
        // 图片输出
        public FeatureGrabbingOutputImage ResultImageOutput { get; set; }

        protected override void DoDeserialize(XElement ele)
        {
            // Reads the FitLineWithPoints element that DoSerialize writes, so the two names must
            // change together.
            XElement root = ele.Element("FitLineWithPoints");
            ImageDataKey = XmlHelper.GetAttributeValue(root, nameof(ImageDataKey), string.Empty);
            PointOutputRefID = XmlHelper.GetAttributeValue(root, nameof(PointOutputRefID), "");
            AngleOutputRefID = XmlHelper.GetAttributeValue(root, nameof(AngleOutputRefID), "");
            Rotation_180 = XmlHelper.GetAttributeValue(root, nameof(Rotation_180), false);
            ResultImageOutput = XmlHelper.GetAttributeValue(root, nameof(ResultImageOutput), FeatureGrabbingOutputImage.NONE);
            IsRotation180Visible = XmlHelper.GetAttributeValue(root, nameof(IsRotation180Visible), true);
            // The visibility flags fall back to their current values, which are true from the
            // initializers unless already changed; the other fields use fixed defaults.
            IsRVisible = XmlHelper.GetAttributeValue(root, nameof(IsRVisible), IsRVisible);
            IsXYVisible = XmlHelper.GetAttributeValue(root, nameof(IsXYVisible), IsXYVisible);
        }

        protected override XElement DoSerialize()
        {
            XElement inputRoot = new XElement("Setting");
            XElement root = new XElement("FitLineWithPoints");
            root.SetAttributeValue(nameof(ImageDataKey), ImageDataKey);
            root.SetAttributeValue(nameof(PointOutputRefID), PointOutputRefID);
            root.SetAttributeValue(nameof(AngleOutputRefID), AngleOutputRefID);
            root.SetAttributeValue(nameof(Rotation_180), Rotation_180);
            root.SetAttributeValue(nameof(ResultImageOutput), ResultImageOutput);
            root.SetAttributeValue(nameof(IsRotation180Visible), IsRotation180Visible);
            root.SetAttributeValue(nameof(IsRVisible), IsRVisible);
            root.SetAttributeValue(nameof(IsXYVisible), IsXYVisible);
            inputRoot.Add(root);
            return inputRoot;
        }
    }
}

/*
 * Builds a guide line from an 8-bit gray image using one of five line-construction settings,
 * picked by the setting object's selected type. DoRun resolves the referenced input image and
 * keeps it in LastInputImage. It then asks the current construction setting for the line and
 * publishes the line, its intersection point, that point's X and Y, the angle and the elapsed
 * time. CreateResultRecord reuses LastInputImage, so it reflects the most recent run. Validate
 * first drops references held by the unselected constructions. The setting's sub-objects must
 * exist, through InitSetting, before any call that asks for the current construction.
 */
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure;
using System;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Geometry
{
    /// <summary>
    /// 直線ガイドアトム
    /// </summary>
    public class AtomGeometryGuideLine : AtomAlgoSpecBase
    {

        #region Fields
        private AtomSettingGeometryGuideLine _setting;
        #endregion
        #region Propertys
        #endregion
        #region Override
        /// <summary>
        /// The new atom's state is copied by DoClone; this override only picks the concrete type.
        /// </summary>
        public override IAtom Clone()
        {
            AtomGeometryGuideLine atom = new AtomGeometryGuideLine();
            DoClone(atom);
            return atom;
        }

        public override bool Validate()
        {
            // Only the constructions that are not selected lose their references, so the active
            // one keeps its inputs for base validation.
            _setting.GetAllInValidSettings().Foreach(x => x.RemoveReference());

            return base.Validate();
        }

        /// <summary>
        /// Order matters: _setting is assigned and exposed as Setting before InitSetting builds the
        /// five constructions, and InitSetting receives this atom as their owner.
        /// </summary>
        protected override void  CreateSetting()
    {
        _setting = new AtomSettingGeometryGuideLine(this);
        Setting = _setting;
            _setting.InitSetting(this);
    }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();            
            // Runs after the base defaults, then activates the current construction; that lookup
            // needs InitSetting to have run already.
            InitOperatorRunResultConfigItems();
            _setting.GetCurrentGeometrySetting().Active();
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();

            var srcImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Stored before the null check, so a failed run with no image leaves LastInputImage
            // null for CreateResultRecord.
            LastInputImage = srcImage;

            if (srcImage == null)
            {
                // The same error code is reported for a missing image and for an image that is not
                // 8-bit gray.
                SetErrorInfo("0x00430080", "", null);
                return AtomStatus.Failure;
            }


            if (srcImage is VPImage8Gray)
            {
                var image = srcImage as VPImage8Gray;

                // Inside this block the local shadows the inherited Setting property and refers to
                // the selected construction.
                var Setting = _setting.GetCurrentGeometrySetting();
                var dateSART = DateTime.Now;
                Setting.GetLine(image);
                // Only the GetLine call is timed, and the time is given in milliseconds from the
                // wall clock.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - dateSART).TotalMilliseconds);
                OutputItems.SetValueByName("Line", Setting.ResultLine);
                OutputItems.SetValueByName("Point", Setting.IntersectionPoint);
                // PointX and PointY repeat the point's coordinates as separate outputs, matching
                // the names in OperatorRunResuItConfigs.
                OutputItems.SetValueByName("PointX", Setting.IntersectionPoint.X);
                OutputItems.SetValueByName("PointY", Setting.IntersectionPoint.Y);
                OutputItems.SetValueByName("Angle", Setting.Angle);

                return AtomStatus.Success;
            }
            else
            {
                SetErrorInfo("0x00430080", "", null);
                return AtomStatus.Failure;

            }

        }

        public override VPRecord CreateCurrentRecord()
        {


            // Reads the image again from its reference rather than from LastInputImage, so it
            // shows the current input even before a run.
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord() { Name = CURRENT_RECORD_NAME };


            record.SetImage(image);

            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            var srcImage = LastInputImage;

            // A gray image lets the selected construction build the record. Any other image, or
            // null after a failed run, gets a plain record named RESULT_RECORD_NAME.
            if (srcImage is VPImage8Gray)
            {
                var image = srcImage as VPImage8Gray;
                var record = _setting.GetCurrentGeometrySetting().CreateResultRecord(image);
                return record;

            }
            else
            {
                VPRecord record = new VPRecord() { Name = RESULT_RECORD_NAME };
                record.SetImage(srcImage);

                return record;
            }
        }

        protected override IALTool CreateTool()
        {
            // No tool object is created; DoRun computes the line through the construction setting
            // instead.
            return null;
        }

      /// <summary>
      /// Lists Angle, PointX and PointY, the three numeric outputs that DoRun also sets by these
      /// names.
      /// </summary>
      public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>
    {
      new OperatorRunResultItemInput("Angle",0, 999, false, true),
      new OperatorRunResultItemInput("PointX",0, 999, false, true),
      new OperatorRunResultItemInput("PointY",0, 999, false, true),
    };
        #endregion

    }

    /// <summary>
    /// Holds all five guide-line constructions at once and exposes the selected one; unselected
    /// constructions keep their state, so switching type back restores earlier input.
    /// </summary>
    public class AtomSettingGeometryGuideLine : AtomAlgoSettingSpecBase
    {

        #region Fields
        private GeometryGuideLineType _selectedGeometryGuideLineType;
        #endregion



        #region Constructors
        public AtomSettingGeometryGuideLine(IAtom atom)
            : base(atom)
        {
        }

        #endregion

        #region Propperty

        public GeometryLineLineAngleAvgLineSetting Setting_AVG { get; set; }
        public GeometryPointParalleLineSetting Setting_PPar { get; set; }
        public GeometryPointPerpendicularLineSetting Setting_PPer { get; set; }
        public GeometrySegmentVerticalBisectorLineSetting Setting_SVB { get; set; }
        public GeometrySegmentsCenterLineSetting Setting_SC { get; set; }
        /// <summary>
        /// Activation runs only when the value changes, so assigning the current type again does
        /// not call Active.
        /// </summary>
        public GeometryGuideLineType SelectedGeometryGuideLineType
        {
            get => _selectedGeometryGuideLineType;
            set
            {
                if(value != _selectedGeometryGuideLineType)
                {
                    _selectedGeometryGuideLineType = value;
                    GetCurrentGeometrySetting().Active();
                }
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Replaces all five constructions with fresh instances, each tied to the atom and to this
        /// setting. GetCurrentGeometrySetting, serialization and GetAllInValidSettings all depend
        /// on this having run.
        /// </summary>
        public void InitSetting(AtomAlgoBase atom)
        {

            Setting_AVG = new GeometryLineLineAngleAvgLineSetting(atom, this);
            Setting_PPar = new GeometryPointParalleLineSetting(atom, this);
            Setting_PPer = new GeometryPointPerpendicularLineSetting(atom, this);
            Setting_SVB = new GeometrySegmentVerticalBisectorLineSetting(atom, this);
            Setting_SC = new GeometrySegmentsCenterLineSetting(atom, this);

    }

    /// <summary>
    /// A type that matches no case gives null, so callers that call Active or GetLine on the result
    /// need one of the five types.
    /// </summary>
    public GeometryGuideLineSettingBase GetCurrentGeometrySetting()
        {
            switch (SelectedGeometryGuideLineType)
            {
                case GeometryGuideLineType.LineLineAngleAvgLine:
                    return Setting_AVG;
                case GeometryGuideLineType.PointParalleLine:
                    return Setting_PPar;
                case GeometryGuideLineType.PointPerpendicularLine:
                    return Setting_PPer;
                case GeometryGuideLineType.SegmentPerpendicularBisector:
                    return Setting_SVB;
                case GeometryGuideLineType.SegmentsCenterLine:
                    return Setting_SC;
                default:
                    return null;
            }
        }
        #endregion

        #region DoSerialize DoDeserialize

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // A construction is loaded only when both its wrapper element and the inner
            // GeometryGuideLineSetting element exist; otherwise it keeps its current state.
            var Setting_AVGEle = ele.Element("Setting_AVG")?.Element("GeometryGuideLineSetting");
            var Setting_PParEle = ele.Element("Setting_PPar")?.Element("GeometryGuideLineSetting");
            var Setting_PPerEle = ele.Element("Setting_PPer")?.Element("GeometryGuideLineSetting");
            var Setting_SVBEle = ele.Element("Setting_SVB")?.Element("GeometryGuideLineSetting");
            var Setting_SCEle = ele.Element("Setting_SC")?.Element("GeometryGuideLineSetting");

            if (Setting_AVGEle != null)
            {
                Setting_AVG.DoDeserialize(Setting_AVGEle);
            }
            if (Setting_PParEle != null)
            {
                Setting_PPar.DoDeserialize(Setting_PParEle);
            }
            if (Setting_PPerEle != null)
            {
                Setting_PPer.DoDeserialize(Setting_PPerEle);
            }
            if (Setting_SVBEle != null)
            {
                Setting_SVB.DoDeserialize(Setting_SVBEle);
            }
            if (Setting_SCEle != null)
            {
                Setting_SC.DoDeserialize(Setting_SCEle);
            }
            // The type is restored after the constructions and through the property setter, so
            // Active runs on the loaded construction, but only if the saved type differs from the
            // current one. A missing attribute falls back to LineLineAngleAvgLine.
            SelectedGeometryGuideLineType = ele.GetAttributeValue(nameof(SelectedGeometryGuideLineType), GeometryGuideLineType.LineLineAngleAvgLine);

        }
        /// <summary>
        /// Each construction's element is wrapped in a child named after its property, the same
        /// names DoDeserialize reads back.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var atomEle = base.DoSerialize();
            atomEle.Add(new XElement("Setting_AVG", Setting_AVG.DoSerialize()));
            atomEle.Add(new XElement("Setting_PPar", Setting_PPar.DoSerialize()));
            atomEle.Add(new XElement("Setting_PPer", Setting_PPer.DoSerialize()));
            atomEle.Add(new XElement("Setting_SVB", Setting_SVB.DoSerialize()));
            atomEle.Add(new XElement("Setting_SC", Setting_SC.DoSerialize()));

            atomEle.SetAttributeValue(nameof(SelectedGeometryGuideLineType), SelectedGeometryGuideLineType);


            return atomEle;
        }
        #endregion

        /// <summary>
        /// Returns the constructions that are not selected: four for any known type, all five for a
        /// type that matches no case.
        /// </summary>
        public List<GeometryGuideLineSettingBase> GetAllInValidSettings()
        {
            List<GeometryGuideLineSettingBase> settings = new List<GeometryGuideLineSettingBase>
            {
                Setting_AVG ,
                Setting_PPar,
                Setting_PPer ,
                Setting_SVB,
                Setting_SC
            };

            switch (SelectedGeometryGuideLineType)
            {
                case GeometryGuideLineType.LineLineAngleAvgLine:
                    settings.Remove(Setting_AVG);
                    break;
                case GeometryGuideLineType.PointParalleLine:
                    settings.Remove(Setting_PPar);
                    break;
                case GeometryGuideLineType.PointPerpendicularLine:
                    settings.Remove(Setting_PPer);
                    break;
                case GeometryGuideLineType.SegmentPerpendicularBisector:
                    settings.Remove(Setting_SVB);
                    break;
                case GeometryGuideLineType.SegmentsCenterLine:
                    settings.Remove(Setting_SC);
                    break;
                default:
                    break;
            }
            return settings;
        }

    }
}

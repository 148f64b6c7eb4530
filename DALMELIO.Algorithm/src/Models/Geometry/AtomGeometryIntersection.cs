/*
 * Finds where two geometric elements meet on an 8-bit gray image, using one of seven per-type
 * setting objects held by a companion setting class. CreateSetting builds that class, and its
 * InitSetting creates all seven sub-settings and activates the one for the starting type. DoRun
 * resolves the input image, stores it as LastInputImage and hands it to the selected sub-setting's
 * GetIntersection, timing only that call. CreateResultRecord later reads LastInputImage and asks
 * the same sub-setting for an overlay record. Validate cuts references from every unselected
 * sub-setting before the base check, and serialization writes each sub-setting in its own section
 * plus a type attribute that is reapplied after loading.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Geometry
{
    /// <summary>
    /// 幾何交点アトム
    /// </summary>
    public class AtomGeometryIntersection : AtomAlgoSpecBase
    {

        #region Fields
        /// <summary>
        /// Typed view of the inherited Setting property; CreateSetting points both at one instance,
        /// and every member here reaches the sub-settings through this field.
        /// </summary>
        private AtomSettingGeometryIntersection _setting;


        #endregion
        #region Propertys
        #endregion



        #region Override
        /// <summary>
        /// Builds a new atom of this concrete type and lets DoClone work on it, so the copy keeps
        /// the intersection type rather than a base type.
        /// </summary>
        public override IAtom Clone()
        {
            AtomGeometryIntersection atom = new AtomGeometryIntersection();
            DoClone(atom);
            return atom;
        }



        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            InitOperatorRunResultConfigItems();
            // The default branch of GetCurrentGeometrySetting falls back to LineLineSetting, so
            // this call always has a setting to act on.
            _setting.GetCurrentGeometrySetting().Active();
        }
        /// <summary>
        /// Resolves the input reference at call time instead of using LastInputImage, so this
        /// record can show a different image than the last run did; if the lookup yields null, the
        /// record carries null.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord() { Name = CURRENT_RECORD_NAME };
            record.SetImage(image);
            return record;
        }

        /// <summary>
        /// The sub-setting is looked up at call time, so changing the type after a run draws the
        /// newly selected setting over the old run's image.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            var srcImage = LastInputImage;

            // Only an 8-bit gray image gets an overlay; any other image, including null after a
            // run with no input, goes into a plain record under RESULT_RECORD_NAME.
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

        /// <summary>
        /// _setting is assigned before InitSetting because each sub-setting is built with this atom
        /// and this setting object, and InitSetting ends by activating the current sub-setting.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomSettingGeometryIntersection(this);
            Setting = _setting;
            _setting.InitSetting(this);

        }

        /// <summary>
        /// No tool object is used; all intersection work goes through the sub-settings.
        /// </summary>
        protected override IALTool CreateTool()
        {
            return null;
        }

        /// <summary>
        /// Every intersection setting except the selected one drops its references; each case lists
        /// the six others by hand, so a new type needs its own case here.
        /// </summary>
        public override bool Validate()
        {
            // The switch has no default case, so a type value not listed here cuts no references
            // and all seven sub-settings keep theirs.
            switch (_setting.SelectedGemoetryTyp)
            {
                case GeometryIntersectionType.LineLine:
                    _setting.LineSegmentSetting.RemoveReference();
                    _setting.SegmentSegmentSetting.RemoveReference();
                    _setting.CircleCircleSetting.RemoveReference();
                    _setting.CircleLineSetting.RemoveReference();
                    _setting.EllipseSegmentSetting.RemoveReference();
                    _setting.EllipseLineSetting.RemoveReference();
                    break;
                // SegmentLine keeps LineSegmentSetting, the object GetCurrentGeometrySetting
                // returns for this type.
                case GeometryIntersectionType.SegmentLine:
                    _setting.LineLineSetting.RemoveReference();
                    _setting.SegmentSegmentSetting.RemoveReference();
                    _setting.CircleCircleSetting.RemoveReference();
                    _setting.CircleLineSetting.RemoveReference();
                    _setting.EllipseSegmentSetting.RemoveReference();
                    _setting.EllipseLineSetting.RemoveReference();
                break;
                case GeometryIntersectionType.SegmentSegment:
                    _setting.LineLineSetting.RemoveReference();
                    _setting.LineSegmentSetting.RemoveReference();
                    _setting.CircleCircleSetting.RemoveReference();
                    _setting.CircleLineSetting.RemoveReference();
                    _setting.EllipseSegmentSetting.RemoveReference();
                    _setting.EllipseLineSetting.RemoveReference();
                break;
                case GeometryIntersectionType.CircleCircle:
                    _setting.LineLineSetting.RemoveReference();
                    _setting.LineSegmentSetting.RemoveReference();
                    _setting.SegmentSegmentSetting.RemoveReference();
                    _setting.CircleLineSetting.RemoveReference();
                    _setting.EllipseSegmentSetting.RemoveReference();
                _setting.EllipseLineSetting.RemoveReference();
                break;
                // LineCircle keeps CircleLineSetting, matching the mapping in
                // GetCurrentGeometrySetting.
                case GeometryIntersectionType.LineCircle:
                    _setting.LineLineSetting.RemoveReference();
                    _setting.LineSegmentSetting.RemoveReference();
                    _setting.SegmentSegmentSetting.RemoveReference();
                    _setting.CircleCircleSetting.RemoveReference();
                    _setting.EllipseSegmentSetting.RemoveReference();
                _setting.EllipseLineSetting.RemoveReference();
                break;
                // LineEllipse keeps EllipseLineSetting and SegmentEllipse keeps
                // EllipseSegmentSetting.
                case GeometryIntersectionType.LineEllipse:
                    _setting.LineLineSetting.RemoveReference();
                    _setting.LineSegmentSetting.RemoveReference();
                    _setting.SegmentSegmentSetting.RemoveReference();
                    _setting.CircleCircleSetting.RemoveReference();
                    _setting.CircleLineSetting.RemoveReference();
                    _setting.EllipseSegmentSetting.RemoveReference();                
                break;
                case GeometryIntersectionType.SegmentEllipse:
                    _setting.LineLineSetting.RemoveReference();
                    _setting.LineSegmentSetting.RemoveReference();
                    _setting.SegmentSegmentSetting.RemoveReference();
                    _setting.CircleCircleSetting.RemoveReference();
                    _setting.CircleLineSetting.RemoveReference();              
                    _setting.EllipseLineSetting.RemoveReference();
                    break;
            }



            // The base check runs only after the unused links are cut, so it sees just the
            // selected sub-setting's references.
            return base.Validate();
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();

            // The referenced data is read as the image interface; only the 8-bit gray type below
            // can be processed.
            var srcImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Stored before the null check so CreateResultRecord reflects this run even on
            // failure.
            LastInputImage = srcImage;
            // A missing image and an image of any other type fail with the same error code.
            if (srcImage == null)
            {
                SetErrorInfo("0x00430080", "", null);
                return AtomStatus.Failure;
            }


            if (srcImage is VPImage8Gray)
            {
                var image = srcImage as VPImage8Gray;

                // This local hides the inherited Setting property for the rest of the block.
                var Setting = _setting.GetCurrentGeometrySetting();
                var dateSART = DateTime.Now;
                Setting.GetIntersection(image);
                // Elapsed time is measured in milliseconds from DateTime.Now around
                // GetIntersection alone.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - dateSART).TotalMilliseconds);
                // No outputs are written here, unlike the guide-line atom; only the elapsed time
                // of GetIntersection is recorded.
                return AtomStatus.Success;

            }
            else
            {
                SetErrorInfo("0x00430080", "", null);
                return AtomStatus.Failure;

            }

        }

      /// <summary>
      /// Values are grouped per intersection type; each shape pair that can meet twice lists two
      /// points, so seven types give 26 coordinate and angle entries after IntersectionCount.
      /// </summary>
      public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>
    {
      new OperatorRunResultItemInput("IntersectionCount",0, 999, false,false),
      new OperatorRunResultItemInput("LineLine","X",0, 999, false,false),
      new OperatorRunResultItemInput("LineLine","Y",0, 999, false,false),
      new OperatorRunResultItemInput("LineLine","AngleOfBisector",0, 999, false,false),
      new OperatorRunResultItemInput("LineLine","IncludedAngle",0, 999, false,false),
      new OperatorRunResultItemInput("LineSegment","X",0, 999, false,false),
      new OperatorRunResultItemInput("LineSegment","Y",0, 999, false,false),
      new OperatorRunResultItemInput("LineSegment","IncludedAngle",0, 999, false,false),
      new OperatorRunResultItemInput("SegmentSegment","X",0, 999, false,false),
      new OperatorRunResultItemInput("SegmentSegment","Y",0, 999, false,false),
      new OperatorRunResultItemInput("SegmentSegment","IncludedAngle",0, 999, false,false),
      new OperatorRunResultItemInput("CircleCircle","Intersection1X",0, 999, false,false),
      new OperatorRunResultItemInput("CircleCircle","Intersection1Y",0, 999, false,false),
      new OperatorRunResultItemInput("CircleCircle","Intersection2X",0, 999, false,false),
      new OperatorRunResultItemInput("CircleCircle","Intersection2Y",0, 999, false,false),
      new OperatorRunResultItemInput("CircleLine","Intersection1X",0, 999, false,false),
      new OperatorRunResultItemInput("CircleLine","Intersection1Y",0, 999, false,false),
      new OperatorRunResultItemInput("CircleLine","Intersection2X",0, 999, false,false),
      new OperatorRunResultItemInput("CircleLine","Intersection2Y",0, 999, false,false),
      new OperatorRunResultItemInput("EllipseLine","Intersection1X",0, 999, false,false),
      new OperatorRunResultItemInput("EllipseLine","Intersection1Y",0, 999, false,false),
      new OperatorRunResultItemInput("EllipseLine","Intersection2X",0, 999, false,false),
      new OperatorRunResultItemInput("EllipseLine","Intersection2Y",0, 999, false,false),
      new OperatorRunResultItemInput("EllipseSegment","Intersection1X",0, 999, false,false),
      new OperatorRunResultItemInput("EllipseSegment","Intersection1Y",0, 999, false,false),
      new OperatorRunResultItemInput("EllipseSegment","Intersection2X",0, 999, false,false),
      new OperatorRunResultItemInput("EllipseSegment","Intersection2Y",0, 999, false,false)
    };
        #endregion

    }

    /// <summary>
    /// Holds one setting object per intersection type; SelectedGemoetryTyp chooses which one runs.
    /// </summary>
    public class AtomSettingGeometryIntersection : AtomAlgoSettingSpecBase
    {
        #region Constructors
        /// <summary>
        /// The constructor leaves all seven sub-settings null; InitSetting must run before the type
        /// setter, Validate or serialization touch them.
        /// </summary>
        public AtomSettingGeometryIntersection(IAtom atom)
            : base(atom)
        {
        }
        #endregion

        #region Fields
        /// <summary>
        /// Starts at the enum's default value, and InitSetting activates whichever sub-setting
        /// GetCurrentGeometrySetting maps that value to.
        /// </summary>
        private GeometryIntersectionType _selectedGemoetryTyp;

        #endregion

        #region Propperty
        /// <summary>
        /// Each property is null until InitSetting; replacing one through its public setter does
        /// not call Active on the new object.
        /// </summary>
        public GeometryIntersectionSetting_LineLine LineLineSetting { get; set; }
        public GeometryIntersectionSetting_LineSegment LineSegmentSetting { get; set; }
        public GeometryIntersectionSetting_SegmentSegment SegmentSegmentSetting { get; set; }
        public GeometryIntersectionSetting_CircleCircle CircleCircleSetting { get; set; }
        public GeometryIntersectionSetting_CircleLine CircleLineSetting { get; set; }
        public GeometryIntersectionSetting_EllipseSegment EllipseSegmentSetting { get; set; }        
        public GeometryIntersectionSetting_EllipseLine EllipseLineSetting { get; set; }

        public GeometryIntersectionType SelectedGemoetryTyp
        {
            get => _selectedGemoetryTyp;
            set
            {
                // Active runs only on a real change, and needs InitSetting to have built the
                // sub-settings first.
                if(value != _selectedGemoetryTyp)
                {
                    _selectedGemoetryTyp = value;
                    GetCurrentGeometrySetting().Active();
                }
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// All seven sub-settings receive the same atom and this setting object, so they share one
        /// owner.
        /// </summary>
        public void InitSetting(AtomAlgoBase atom)
        {
            LineLineSetting = new GeometryIntersectionSetting_LineLine(atom, this);
            LineSegmentSetting = new GeometryIntersectionSetting_LineSegment(atom, this);
            SegmentSegmentSetting = new GeometryIntersectionSetting_SegmentSegment(atom, this);
            CircleCircleSetting = new GeometryIntersectionSetting_CircleCircle(atom, this);
            CircleLineSetting = new GeometryIntersectionSetting_CircleLine(atom, this);
            EllipseSegmentSetting = new GeometryIntersectionSetting_EllipseSegment(atom, this);
            EllipseLineSetting = new GeometryIntersectionSetting_EllipseLine(atom, this);
            // The setting for the starting type is made active as soon as all seven sub-settings
            // exist.
            GetCurrentGeometrySetting().Active();
        }
        /// <summary>
        /// The sub-setting names do not follow the enum order: SegmentLine maps to
        /// LineSegmentSetting, LineCircle to CircleLineSetting, LineEllipse to EllipseLineSetting
        /// and SegmentEllipse to EllipseSegmentSetting. An unlisted value falls back to
        /// LineLineSetting, so this never returns null once InitSetting has run.
        /// </summary>
        public GeometryIntersectionSettingBase GetCurrentGeometrySetting()
        {
            switch(SelectedGemoetryTyp)
            {
                case GeometryIntersectionType.LineLine:
                    return LineLineSetting;
                case GeometryIntersectionType.SegmentLine:
                    return LineSegmentSetting;
                case GeometryIntersectionType.SegmentSegment:
                    return SegmentSegmentSetting;
                case GeometryIntersectionType.CircleCircle:
                    return CircleCircleSetting;
                case GeometryIntersectionType.LineCircle:
                    return CircleLineSetting;
                case GeometryIntersectionType.LineEllipse:
                    return EllipseLineSetting;
                case GeometryIntersectionType.SegmentEllipse:
                    return EllipseSegmentSetting;
                default:
                    return LineLineSetting;
            }
        }
        #endregion

        #region DoSerialize DoDeserialize

        /// <summary>
        /// Sub-settings are loaded first and the type last, so activation acts on the loaded state.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // These lookups have no null-conditional operator, so a file missing any of the seven
            // sections throws a NullReferenceException; older files must contain all of them.
            var LineLineEle = ele.Element("LineLineSetting").Element("GeometryIntersectionSetting");
            var LineSegmentEle = ele.Element("LineSegmentSetting").Element("GeometryIntersectionSetting");
            var SegmentSegmentEle = ele.Element("SegmentSegmentSetting").Element("GeometryIntersectionSetting");
            var CircleCircleEle = ele.Element("CircleCircleSetting").Element("GeometryIntersectionSetting");
            var CircleLineEle = ele.Element("CircleLineSetting").Element("GeometryIntersectionSetting");
            var EllipseSegmentEle = ele.Element("EllipseSegmentSetting").Element("GeometryIntersectionSetting");
            var EllipseLineEle = ele.Element("EllipseLineSetting").Element("GeometryIntersectionSetting");

            // Each sub-setting reads its own GeometryIntersectionSetting child; a section present
            // without that child passes null here.
            LineLineSetting.DoDeserialize(LineLineEle);
            LineSegmentSetting.DoDeserialize(LineSegmentEle);
            SegmentSegmentSetting.DoDeserialize(SegmentSegmentEle);
            CircleCircleSetting.DoDeserialize(CircleCircleEle);
            CircleLineSetting.DoDeserialize(CircleLineEle);
            EllipseSegmentSetting.DoDeserialize(EllipseSegmentEle);
            EllipseLineSetting.DoDeserialize(EllipseLineEle);


            // The type is applied last so Active sees loaded settings; a missing attribute selects
            // LineLine.
            var loadedType = ele.GetAttributeValue(nameof(SelectedGemoetryTyp), GeometryIntersectionType.LineLine);
            // The setter skips Active when the value is unchanged, so that case calls Active
            // directly. Example: current LineLine, file says LineLine, Active is called here; file
            // says CircleCircle, the setter stores it and activates CircleCircleSetting.
            if (loadedType == SelectedGemoetryTyp)
                GetCurrentGeometrySetting().Active();
            else
                SelectedGemoetryTyp = loadedType;


        }
        /// <summary>
        /// Each section wraps the element returned by its sub-setting, giving the two-level layout
        /// DoDeserialize reads back.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var atomEle = base.DoSerialize();
            // Section names must match the names read in DoDeserialize.
            atomEle.Add(new XElement("LineLineSetting", LineLineSetting.DoSerialize()));
            atomEle.Add(new XElement("LineSegmentSetting", LineSegmentSetting.DoSerialize()));
            atomEle.Add(new XElement("SegmentSegmentSetting", SegmentSegmentSetting.DoSerialize()));
            atomEle.Add(new XElement("CircleCircleSetting", CircleCircleSetting.DoSerialize()));
            atomEle.Add(new XElement("CircleLineSetting", CircleLineSetting.DoSerialize()));
            atomEle.Add(new XElement("EllipseSegmentSetting", EllipseSegmentSetting.DoSerialize()));
            atomEle.Add(new XElement("EllipseLineSetting", EllipseLineSetting.DoSerialize()));
            // The attribute name comes from nameof, so renaming the property renames the
            // attribute, and files written before would load with the LineLine fallback.
            atomEle.SetAttributeValue(nameof(SelectedGemoetryTyp), SelectedGemoetryTyp);


            return atomEle;
        }
        #endregion
    }
}

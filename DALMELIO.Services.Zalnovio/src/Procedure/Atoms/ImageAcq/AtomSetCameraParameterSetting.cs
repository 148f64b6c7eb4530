/*
 * Holds one procedure step's camera parameter settings and stores them as XML. One group of values
 * is for the 2D camera (exposure, gain, gamma, brightness). The other is for the 3D camera
 * (exposure, exposure enum, second and third exposure, exposure count, sampling cycle, program
 * number). Each value is a base-class RefItem with a default custom value and a list of compatible
 * source types, and each has a bool flag beside it. An optional MPA choice is kept both as a
 * RefItem<string> name and as the IMPAAdjustImageData it resolves to. DoSerialize writes ids,
 * enums and flags as attributes and each RefItem inside a named child element; DoDeserialize reads
 * them back and skips most optional elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.MPA;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq {
    public class AtomSetCameraParameterSetting : AtomInputSettingBase {
        /// <summary>
        /// This is the only segment name given as a literal; the others come from nameof. Renaming
        /// one of those properties therefore changes the XML name it is written under, and XML
        /// saved under the old name will no longer match.
        /// </summary>
        private const string SegUseMpa = "UseMpa";
        private const string SegCameraId = nameof(CameraId);
        private const string SegExposure = nameof(Exposure);
        private const string SegGain = nameof(Gain);
        private const string SegBrightness = nameof(Brightness);
        private const string SegGamma = nameof(Gamma);
        private const string SegNeedSetExposure = nameof(NeedSetExposure);
        private const string SegNeedSetGain = nameof(NeedSetGain);
        private const string SegNeedSetBrightness = nameof(NeedSetBrightness);
        private const string SegNeedSetGamma = nameof(NeedSetGamma);

        // 3D相机的参数
        private const string SegCamera3DId = nameof(Camera3DId);
        private const string SegExposure3D = nameof(Exposure3D);
        private const string SegExposureEnum3D = nameof(ExposureEnum3D);

        private const string SegSamplingCycle = nameof(SamplingCycle);
        private const string SegExposureNumber = nameof(ExposureNumber);
        private const string SegExposure2 = nameof(Exposure2);
        private const string SegExposure3 = nameof(Exposure3);
        private const string SegProgramNo = nameof(ProgramNo);

        private const string SegNeedSetExposure3D = nameof(NeedSetExposure3D);
        private const string SegNeedSetExposureEnum3D = nameof(NeedSetExposureEnum3D);
        private const string SegNeedSetExposureNumber = nameof(NeedSetExposureNumber);
        private const string SegNeedSetExposure2 = nameof(NeedSetExposure2);
        private const string SegNeedSetExposure3 = nameof(NeedSetExposure3);
        private const string SegNeedSetSamplingCycle = nameof(NeedSetSamplingCycle);
        private const string SegNeedSetProgramNo = nameof(NeedSetProgramNo);



        /// <summary>
        /// This defaults to true, while NeedSetGain, NeedSetBrightness and NeedSetGamma default to
        /// false. DoDeserialize uses the same defaults when an attribute is absent.
        /// </summary>
        public bool NeedSetExposure { get; set; } = true;

        /// <summary>
        /// Holds the name of the chosen MPA. It is replaced both in the constructor and in
        /// DoDeserialize whenever the UseMpa element exists.
        /// </summary>
        private RefItem<string> _mpaDisplayName = null;
        /// <summary>
        /// Holds the MPA data resolved from _mpaDisplayName. It is filled by the MpaDisplayName
        /// setter or by DoDeserialize, not by the constructor.
        /// </summary>
        private IMPAAdjustImageData _selectedMpa;
        /// <summary>
        /// Fetched once at construction and used only by the MpaDisplayName setter; DoDeserialize
        /// fetches its own instance.
        /// </summary>
        private IMPAService _mpaService;
        public AtomSetCameraParameterSetting() {

            // The compatible types let the name refer to MPA adjust-image data instead of holding
            // only a plain string.
            _mpaDisplayName = base.CreateRefItem(typeof(string), new List<Type>() { typeof(IMPAAdjustImageData), typeof(MPAAdjustImageData) }) as RefItem<string>;
            _mpaService = ServiceManager.Instance.GetService<IMPAService>();

            CameraType = CameraType.AtomCameraType_2D;
            CameraWorkMode = CameraWorkMode.AtomCameraMode_DirectlySetup;
            CameraId = string.Empty;
            Camera3DId = string.Empty;

            // Null is passed to CreateRefItem, so the value starts as a custom value. Either a
            // double or an int source may feed it, and 5000 is the default used when nothing else
            // is set.
            Exposure = CreateRefItem<double>(null);
            Exposure.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Exposure.CustomValue = 5000;

            Gain = CreateRefItem<double>(null);
            Gain.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Gain.CustomValue = 1;


            Gamma = CreateRefItem<double>(null);
            Gamma.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Gamma.CustomValue = 0.7;

            // Brightness is typed int but also lists double as compatible, like the other numeric
            // items here.
            Brightness = CreateRefItem<int>(null);
            Brightness.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Brightness.CustomValue = 1;

            // 3D 相机默认参数
            Camera3DId = string.Empty;

            Exposure3D = CreateRefItem<double>(null);
            Exposure3D.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Exposure3D.CustomValue = 5000;

            ExposureEnum3D = CreateRefItem<int>(null);
            // Unlike the other items, this one accepts System.Enum or int sources, with 0 as the
            // default custom value.
            ExposureEnum3D.CompatibleTypes = new List<Type>() { typeof(System.Enum), typeof(int) };
            ExposureEnum3D.CustomValue = 0;


            Exposure2 = CreateRefItem<double>(null);
            Exposure2.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Exposure2.CustomValue = 5000;

            Exposure3 = CreateRefItem<double>(null);
            Exposure3.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Exposure3.CustomValue = 5000;

            ExposureNumber = CreateRefItem<int>(null);
            ExposureNumber.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            ExposureNumber.CustomValue = 1;

            SamplingCycle = CreateRefItem<double>(null);
            SamplingCycle.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            SamplingCycle.CustomValue = 100;

            ProgramNo = CreateRefItem<int>(null);
            ProgramNo.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            ProgramNo.CustomValue = 1;
        }

        public CameraType CameraType { get; set; }
        public CameraWorkMode CameraWorkMode { get; set; }
        public string CameraId { get; set; }
        public RefItem<double> Exposure { get; set; }
        public RefItem<double> Gain { get; set; }
        public RefItem<int> Brightness { get; set; }
        public RefItem<double> Gamma { get; set; }

        public bool NeedSetGain { get; set; }


        public bool NeedSetBrightness { get; set; }

        public bool NeedSetGamma { get; set; }

        /// <summary>
        /// The setter dereferences value, so null cannot be assigned. It resolves the MPA right
        /// away through _mpaService using the name's CustomValue, so it overwrites any SelectedMpa
        /// assigned earlier.
        /// </summary>
        public RefItem<string> MpaDisplayName {
            get => _mpaDisplayName;
            set {
                _mpaDisplayName = value;
                _selectedMpa = _mpaService.GetMPAData(value.CustomValue);
            }
        }
        /// <summary>
        /// Assigning here does not change MpaDisplayName. Only the name is written by DoSerialize,
        /// so an MPA set through this property alone is not kept in the XML.
        /// </summary>
        public IMPAAdjustImageData SelectedMpa {
            get => _selectedMpa;
            set => _selectedMpa = value;
        }

        #region 3D相机相关参数
        public string Camera3DId { get; set; }
        public RefItem<double> Exposure3D { get; set; }
        public RefItem<int> ExposureEnum3D { get; set; }

        public RefItem<double> Exposure2 { get; set; }
        public RefItem<double> Exposure3 { get; set; }

        public RefItem<int> ExposureNumber { get; set; }
        public RefItem<double> SamplingCycle { get; set; }
        public RefItem<int> ProgramNo { get; set; }
        #endregion

        #region  3D相机相关参数的标志位
        public bool _isExposure3DEnabled = true;
        public bool NeedSetExposure3D { get; set; } = true;
        public bool NeedSetExposureEnum3D { get; set; } = true;
        public bool NeedSetExposureNumber { get; set; } = false;
        public bool NeedSetExposure2 { get; set; } = false;
        public bool NeedSetExposure3 { get; set; } = false;
        public bool NeedSetSamplingCycle { get; set; } = false;
        public bool NeedSetProgramNo { get; set; } = false;
        #endregion



        /// <summary>
        /// Each RefItem goes in a wrapper element named after its segment. DoDeserialize looks for
        /// a child named RefItem inside each wrapper, so the wrapper names and this nesting must
        /// stay in step with it.
        /// </summary>
        protected override XElement DoSerialize() {
            var setting = new XElement(SegSetting);


            // SetAttributeValue stores these enums as their names via ToString. DoDeserialize
            // reads them back through XmlHelper, falling back to 2D and DirectlySetup.
            setting.SetAttributeValue("CameraType", CameraType);
            setting.SetAttributeValue("CameraWorkMode", CameraWorkMode);
            setting.SetAttributeValue(SegCameraId, CameraId);
            setting.Add(new XElement(SegExposure, Exposure.Serialize()));
            setting.Add(new XElement(SegGain, Gain.Serialize()));
            setting.Add(new XElement(SegGamma, Gamma.Serialize()));
            setting.Add(new XElement(SegBrightness, Brightness.Serialize()));
            setting.SetAttributeValue(SegNeedSetExposure, NeedSetExposure);
            setting.SetAttributeValue(SegNeedSetGain, NeedSetGain);
            setting.SetAttributeValue(SegNeedSetGamma, NeedSetGamma);
            setting.SetAttributeValue(SegNeedSetBrightness, NeedSetBrightness);
            // The MPA name is written under the literal UseMpa element, not under a nameof-derived
            // name.
            setting.Add(new XElement(SegUseMpa, _mpaDisplayName.Serialize()));

            // 3D相机相关参数
            setting.SetAttributeValue(SegCamera3DId, Camera3DId);
            setting.Add(new XElement(SegExposure3D, Exposure3D.Serialize()));
            setting.Add(new XElement(SegExposureEnum3D, ExposureEnum3D.Serialize()));

            setting.Add(new XElement(SegExposure2, Exposure2.Serialize()));
            setting.Add(new XElement(SegExposure3, Exposure3.Serialize()));
            setting.Add(new XElement(SegExposureNumber, ExposureNumber.Serialize()));
            setting.Add(new XElement(SegSamplingCycle, SamplingCycle.Serialize()));
            setting.Add(new XElement(SegProgramNo, ProgramNo.Serialize()));

                
            setting.SetAttributeValue(SegNeedSetExposure3D, NeedSetExposure3D);
            setting.SetAttributeValue(SegNeedSetExposureEnum3D, NeedSetExposureEnum3D);
            setting.SetAttributeValue(SegNeedSetExposureNumber, NeedSetExposureNumber);
            setting.SetAttributeValue(SegNeedSetExposure2, NeedSetExposure2);
            setting.SetAttributeValue(SegNeedSetExposure3, NeedSetExposure3);
            setting.SetAttributeValue(SegNeedSetSamplingCycle, NeedSetSamplingCycle);
            setting.SetAttributeValue(SegNeedSetProgramNo, NeedSetProgramNo);
   

            return setting;
        }

        /// <summary>
        /// Reading mirrors DoSerialize. The Exposure, Gain and Gamma wrappers must exist because
        /// their lookups are not null-checked, while Brightness and every 3D element are optional.
        /// Missing optional items keep their current values, which are the constructor defaults on
        /// a new instance.
        /// </summary>
        protected override void DoDeserialize(XElement element) {
            CameraType = XmlHelper.GetAttributeValue(element, "CameraType", CameraType.AtomCameraType_2D);
            CameraWorkMode = XmlHelper.GetAttributeValue(element, "CameraWorkMode", CameraWorkMode.AtomCameraMode_DirectlySetup);
            // When the attribute is absent, CameraId becomes null, unlike Camera3DId, which is
            // turned back into an empty string further down.
            CameraId = XmlHelper.GetAttributeValue<string>(element, SegCameraId, null);
            Exposure.Deserialize(element.Element(SegExposure).Element("RefItem"));
            Gain.Deserialize(element.Element(SegGain).Element("RefItem"));
            Gamma.Deserialize(element.Element(SegGamma).Element("RefItem"));
            // Brightness is optional here. When its element is missing, it keeps its current
            // value, which is 1 on a new instance.
            if (element.Element(SegBrightness) != null) {
                Brightness.Deserialize(element.Element(SegBrightness).Element("RefItem"));
            }

            // These fallbacks match the property initializers: exposure on, gain, gamma and
            // brightness off.
            NeedSetExposure = XmlHelper.GetAttributeValue(element, SegNeedSetExposure, true);
            NeedSetGain = XmlHelper.GetAttributeValue(element, SegNeedSetGain, false);
            NeedSetGamma = XmlHelper.GetAttributeValue(element, SegNeedSetGamma, false);
            NeedSetBrightness = XmlHelper.GetAttributeValue(element, SegNeedSetBrightness, false);

            // When UseMpa is absent, both _mpaDisplayName and _selectedMpa stay as they were. When
            // it is present, a new RefItem is built from the XML rather than deserialized into the
            // existing one.
            if (element.Element(SegUseMpa) != null) {
                _mpaDisplayName = base.CreateRefItem(element.Element(SegUseMpa).Element("RefItem"), new List<Type>() { typeof(IMPAAdjustImageData), typeof(MPAAdjustImageData) }) as RefItem<string>;
                if (_mpaDisplayName != null) {
                    // There are two ways to resolve the MPA. If the name is a reference, the
                    // referenced data is used, but only when its type is assignable to
                    // IMPAAdjustImageData. Otherwise a non-null custom value is looked up by name
                    // through the MPA service. A reference of any other type leaves _selectedMpa
                    // unchanged.
                    if (this.ContainsReference(_mpaDisplayName)) {
                        var refType = base.GetReferencedType(_mpaDisplayName);
                        if (typeof(IMPAAdjustImageData).IsAssignableFrom(refType)) {
                            // Because of the as cast, data that passed the type check still ends
                            // up null if it is not an IMPAAdjustImageData instance.
                            var data = base.GetReferencedData((RefItemBase)_mpaDisplayName) as IMPAAdjustImageData;
                            _selectedMpa = data;
                        }
                    }
                    else if (_mpaDisplayName.CustomValue != null) {
                        var mpaService = ServiceManager.Instance.GetService<IMPAService>();
                        _selectedMpa = mpaService.GetMPAData(_mpaDisplayName.CustomValue);
                    }
                }
            }


            // 3D相机的参数
            Camera3DId = XmlHelper.GetAttributeValue<string>(element, SegCamera3DId, null);
            // Null is normalised to an empty string so that a missing attribute gives the same
            // state as the constructor.
            if (Camera3DId == null) { Camera3DId = string.Empty; }
            if (element.Element(SegExposure3D) != null) {
                Exposure3D.Deserialize(element.Element(SegExposure3D)?.Element("RefItem"));
            }
            if (element.Element(SegExposureEnum3D) != null) {
                ExposureEnum3D.Deserialize(element.Element(SegExposureEnum3D)?.Element("RefItem"));
            }

            // Each remaining 3D value is read only if its element exists. For example, with no
            // Exposure2 element, Exposure2 keeps 5000 on a new instance.
            if (element.Element(SegExposure2) != null) {
                Exposure2.Deserialize(element.Element(SegExposure2).Element("RefItem"));
            }


            if (element.Element(SegExposure3) != null) {
                Exposure3.Deserialize(element.Element(SegExposure3).Element("RefItem"));
            }


            if (element.Element(SegExposureNumber) != null) {
                ExposureNumber.Deserialize(element.Element(SegExposureNumber).Element("RefItem"));
            }

            if (element.Element(SegSamplingCycle) != null) {
                SamplingCycle.Deserialize(element.Element(SegSamplingCycle).Element("RefItem"));
            }

            if (element.Element(SegProgramNo) != null) {
                ProgramNo.Deserialize(element.Element(SegProgramNo).Element("RefItem"));
            }
            

            // The 3D flag fallbacks match the initializers: true for Exposure3D and
            // ExposureEnum3D, false for the rest.
            NeedSetExposure3D = XmlHelper.GetAttributeValue(element, SegNeedSetExposure3D, true);
            NeedSetExposureEnum3D = XmlHelper.GetAttributeValue(element, SegNeedSetExposureEnum3D, true);
            NeedSetExposureNumber = XmlHelper.GetAttributeValue(element, SegNeedSetExposureNumber, false);
            NeedSetExposure2 = XmlHelper.GetAttributeValue(element, SegNeedSetExposure2, false);
            NeedSetExposure3 = XmlHelper.GetAttributeValue(element, SegNeedSetExposure3, false);
            NeedSetSamplingCycle = XmlHelper.GetAttributeValue(element, SegNeedSetSamplingCycle, false);
            NeedSetProgramNo = XmlHelper.GetAttributeValue(element, SegNeedSetProgramNo, false);
        }



    }
}

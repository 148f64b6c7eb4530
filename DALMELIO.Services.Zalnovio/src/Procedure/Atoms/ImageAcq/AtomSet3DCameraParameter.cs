/*
 * Pushes a configured set of 3D camera parameters to a device at run time and checks that
 * configuration beforehand. AtomSet3DCameraParameterSetting holds the camera id, one reference
 * item per parameter and a NeedSet flag for each, and stores them as XML. DoRun looks the camera
 * up through the device service, resolves each enabled item to a number, clamps it and writes it
 * through the camera's visitor, stopping at the first rejected write. Validate reports a missing
 * camera or unset items and, for program-switching cameras, replaces the program number bounds
 * that DoRun checks, so those bounds follow the camera only after Validate has run.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public class AtomSet3DCameraParameter:AtomBase
    {
        /// <summary>
        /// Typed view of the object also stored in the base Setting; CreateSetting assigns both
        /// together so DoRun can read its members without a cast.
        /// </summary>
        AtomSet3DCameraParameterSetting _setting;
        protected override void CreateSetting()
        {
            _setting = new AtomSet3DCameraParameterSetting();
            Setting = _setting;
        }

        /// <summary>
        /// Writes enabled parameters in a fixed order: exposure or exposure enum, sampling cycle,
        /// exposure number, exposure 2, exposure 3, program number. The first write not answered
        /// with Ok sets an error code and returns Error, so later parameters are skipped while
        /// earlier ones stay applied on the camera.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            string msg = string.Empty;
            ICamera3D camera = null;
            // A missing device and a device that is not an ICamera3D both end as null here and
            // give the same error.
            camera = DALMELIO.Core.ServiceManager.Instance.GetService<IDeviceService>()[_setting.CameraId] as ICamera3D;
            if (camera == null)
            {
                SetErrorInfo("0x00430501", this.Translate("CameraNotFound") + ": " + _setting.CameraId);
                return AtomStatus.Error;
            }

            var visitor = camera.Visitor;
            var ret = ParamResultEnum.Ok;
            // Locking on the camera object keeps this sequence from interleaving with other code
            // that locks the same camera; each early return inside still releases the lock.
            lock (camera)
            {
                // The numeric exposure is written only when _isExposureEnabled is true and the
                // enum index only when it is false, so at most one exposure form goes out per run.
                if (_setting.NeedSetExposure && _setting._isExposureEnabled)
                {
                    var exposure = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.Exposure)));
                    // ObvoTo and RVC cameras take exposure under a different parameter id.
                    ret = visitor.SetParamValue<double>((camera is IObvoToCamera || camera is IRVCCamera)? DeviceParameterEnum.Camera3DExposure3D1: DeviceParameterEnum.Camera3DExposure, exposure);
                    if (ret != ParamResultEnum.Ok)
                    {
                        SetErrorInfo("0x00430502", $"{Translate("SetExposureFailed")}:{ret}");
                        return AtomStatus.Error;
                    }
                }
                if (_setting.NeedSetExposureEnum && !_setting._isExposureEnabled)
                {
                    // The index is clamped to 0 through the PhoskeyExposureEnum name count minus
                    // one, so -2 becomes 0 and anything past the end becomes the last index.
                    // Convert.ToInt32 rounds a fraction to the nearest integer with ties to even:
                    // 2.5 gives 2, 3.5 gives 4.
                    var exposureEnum = Math.Min(Enum.GetNames(typeof(PhoskeyExposureEnum)).Length - 1, Math.Max(0, Convert.ToInt32(_setting.GetReferencedData(_setting.ExposureEnum))));
                    ret = visitor.SetParamValue<int>(DeviceParameterEnum.Camera3DExposureEnum, exposureEnum);
                    if (ret != ParamResultEnum.Ok)
                    {
                        SetErrorInfo("0x00430503", $"{Translate("SetExposureEnumFailed")}:{ret}");
                        return AtomStatus.Error;
                    }
                }
                if (_setting.NeedSetSamplingCycle)
                {
                    var samplingCycle = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.SamplingCycle)));
                    ret = visitor.SetParamValue<double>(DeviceParameterEnum.Camera3DSamplingCycle, samplingCycle);
                    if (ret != ParamResultEnum.Ok)
                    {
                        SetErrorInfo("0x00430504", $"{Translate("SetSamplingCycleFailed")}:{ret}");
                        return AtomStatus.Error;
                    }
                }
                if (_setting.NeedSetExposureNumber)
                {
                    // Clamped at 0 first and then truncated by the cast, so 3.7 sends 3 and -1
                    // sends 0.
                    var exposureNumber = (int) Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.ExposureNumber)));
                    ret = visitor.SetParamValue<int>(DeviceParameterEnum.Camera3DExposureNumber, exposureNumber);
                    if (ret != ParamResultEnum.Ok)
                    {
                        SetErrorInfo("0x00430505", $"{Translate("SetExposureTimeFailed")}:{ret}");
                        return AtomStatus.Error;
                    }
                }
                if (_setting.NeedSetExposure2)
                {
                    var exposure2 = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.Exposure2)));
                    // Exposure 2 and 3 use their own parameter ids on every camera type, unlike
                    // the first exposure.
                    ret = visitor.SetParamValue<double>(DeviceParameterEnum.Camera3DExposure3D2, exposure2);
                    if (ret != ParamResultEnum.Ok)
                    {
                        SetErrorInfo("0x00430506", $"{Translate("SetExposure2Failed")}:{ret}");
                        return AtomStatus.Error;
                    }
                }
                if (_setting.NeedSetExposure3)
                {
                    var exposure3 = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.Exposure3)));
                    ret = visitor.SetParamValue<double>(DeviceParameterEnum.Camera3DExposure3D3, exposure3);
                    if (ret != ParamResultEnum.Ok)
                    {
                       SetErrorInfo("0x00430507", $"{Translate("SetExposure3Failed")}:{ret}");
                        return AtomStatus.Error;
                    }
                }
                if (_setting.NeedSetProgramNo)
                {
                    // Truncated like the exposure number and range-checked before any write; with
                    // the default 1..64, 0, negative values (raised to 0) and 65 are rejected,
                    // while 64.9 becomes 64 and passes.
                    var programNo = (int)Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.ProgramNo)));
                    if (programNo < programNoMin || programNo > programNoMax)
                    {
                        SetErrorInfo("0x00430508", $"{Translate("SetProgramNoFailed")}:{ret}, due to programNo {programNo} is out of range({programNoMin}-{programNoMax})");
                        return AtomStatus.Error;
                    }
                    ret = visitor.SetParamValue<int>(DeviceParameterEnum.Camera3DProgramNo, programNo);
                    if (ret != ParamResultEnum.Ok)
                    {
                        SetErrorInfo("0x00430508", $"{Translate("SetProgramNoFailed")}:{ret}");
                        return AtomStatus.Error;
                    }
                }

            }
            return AtomStatus.OK;
        }

        /// <summary>
        /// Bounds for the program number check in DoRun. They start at 1 and 64 and are overwritten
        /// by Validate when the camera reports a range, so a run without an earlier Validate uses
        /// these values.
        /// </summary>
        int programNoMin = 1;
        int programNoMax = 64;

        public override IAtom Clone()
        {
            AtomSet3DCameraParameter atom = new AtomSet3DCameraParameter();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Every failing check appends its own build message and the result is false if any failed.
        /// Each reference item is checked whether or not its NeedSet flag is on, except that only
        /// the exposure form matching _isExposureEnabled is checked.
        /// </summary>
        public override bool Validate()
        {
            bool ret = base.Validate();
            var setting = this.Setting as AtomSet3DCameraParameterSetting;
            var camera = DALMELIO.Core.ServiceManager.Instance.GetService<IDeviceService>()[setting.CameraId] as ICamera3D;

            // A blank id reports a configuration error; the not-found message comes only for a
            // non-blank id that does not resolve to an ICamera3D.
            if (string.IsNullOrWhiteSpace(_setting.CameraId))
            {
                var msg = Translate("CameraNotConfig");
                AppendBuildMessage("0x00430509", msg, DALMELIO.Models.Base.Specific.InfoType.Error);
                ret = false;
            }
            else if (camera == null)
            {
                var msg = Translate("CameraNotFound") + ":" + _setting.CameraId;
                AppendBuildMessage("0x00430501", msg, DALMELIO.Models.Base.Specific.InfoType.Error);
                ret = false;
            }
            if (!setting.ValidateRefItem(setting.Exposure) && _setting._isExposureEnabled)
            {
                var msg = Translate("ExposureNotSet");
                AppendBuildMessage("0x0043050A", msg, DALMELIO.Models.Base.Specific.InfoType.Error);
                ret = false;
            }
            else if (!setting.ValidateRefItem(setting.ExposureEnum) && !_setting._isExposureEnabled)
            {
                var msg = Translate("ExposureNotSet");
                AppendBuildMessage("0x0043050A", msg, DALMELIO.Models.Base.Specific.InfoType.Error);
                ret = false;
            }
            if (!setting.ValidateRefItem(setting.SamplingCycle))
            {
                var msg = Translate("SamplingCycleNotSet");
                AppendBuildMessage("0x0043050B", msg, DALMELIO.Models.Base.Specific.InfoType.Error);
                ret = false;
            }
            if (!setting.ValidateRefItem(setting.ExposureNumber))
            {
                var msg = Translate("ExposureNumberNotSet");
                AppendBuildMessage("0x0043050C", msg, DALMELIO.Models.Base.Specific.InfoType.Error);
                ret = false;
            }
            if (!setting.ValidateRefItem(setting.Exposure2))
            {
                var msg = Translate("Exposure2NotSet");
                AppendBuildMessage("0x0043050D", msg, DALMELIO.Models.Base.Specific.InfoType.Error);
                ret = false;
            }
            if (!setting.ValidateRefItem(setting.Exposure3))
            {
                var msg = Translate("Exposure3NotSet");
                AppendBuildMessage("0x0043050E", msg, DALMELIO.Models.Base.Specific.InfoType.Error);
                ret = false;
            }
            if (!setting.ValidateRefItem(setting.ProgramNo))
            {
                var msg = Translate("ProgramNoNotSet");
                AppendBuildMessage("0x0043050F", msg, DALMELIO.Models.Base.Specific.InfoType.Error);
                ret = false;
            }
            // Only cameras that also implement ISwitchProgramCamera supply a range. When the
            // visitor returns Ok with a non-null range, both bounds are cast to int, so a Max of
            // 99.0 gives 99; otherwise the previous bounds remain. This step does not change the
            // returned result.
            if (camera != null && camera is ISwitchProgramCamera)
            {
                //检测programNo 范围
                if (camera.Visitor.GetParamRange(DeviceParameterEnum.Camera3DProgramNo, out ParameterRange range) == ParamResultEnum.Ok && range!= null)
                {
                    programNoMin = (int)range.Min;
                    programNoMax = (int)range.Max;
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Holds the camera id, one RefItem per parameter with its accepted source types and default
    /// value, and a NeedSet flag per parameter. Gain and Gamma are kept and serialized, but DoRun
    /// writes neither.
    /// </summary>
    public class AtomSet3DCameraParameterSetting : AtomInputSettingBase
    {
        /// <summary>
        /// Element and attribute names of the stored XML; renaming one stops settings saved under
        /// the old name from loading that value.
        /// </summary>
        const string SegCameraId = "CameraId";
        const string SegExposure = "Exposure";
        const string SegExposureEnum = "ExposureEnum";
        const string SegGain = "Gain";
        const string SegGamma = "Gamma";
        const string SegNeedSetExposure = "NeedSetExposure";
        const string SegNeedSetExposureEnum = "NeedSetExposureEnum";
        const string SegNeedSetGain = "NeedSetGain";
        const string SegNeedSetGamma = "NeedSetGamma";
        const string SegSamplingCycle = "SamplingCycle";
        const string SegExposureNumber = "ExposureNumber";
        const string SegExposure2 = "Exposure2";
        const string SegExposure3 = "Exposure3";
        const string SegProgramNo = "ProgramNo";

        const string SegNeedSetExposureNumber = "NeedSetExposureNumber";
        const string SegNeedSetExposure2 = "NeedSetExposure2";
        const string SegNeedSetExposure3 = "NeedSetExposure3";
        const string SegNeedSetSamplingCycle = "NeedSetSamplingCycle";
        const string SegNeedSetProgramNo = "NeedSetProgramNo";


        public bool NeedSetExposure { get; set; } = true;
        public bool NeedSetExposureEnum { get; set; } = true;
        /// <summary>
        /// Selects numeric exposure (true) or exposure enum (false) in DoRun and Validate;
        /// DoSerialize does not write it and DoDeserialize leaves it unchanged.
        /// </summary>
        public bool _isExposureEnabled = true;
        /// <summary>
        /// Defaults: exposures 5000, exposure enum index 0, exposure number 1, sampling cycle 100,
        /// gain 1, gamma 0.7, program number 1, empty camera id. Numeric items accept double or int
        /// sources; ExposureEnum accepts an Enum or int source.
        /// </summary>
        public AtomSet3DCameraParameterSetting()
        {
            this.CameraId = string.Empty;
            Exposure = this.CreateRefItem<double>();
            Exposure.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Exposure.CustomValue = 5000;

            ExposureEnum = this.CreateRefItem<int>();
            ExposureEnum.CompatibleTypes = new List<Type>() { typeof(Enum), typeof(int) };
            ExposureEnum.CustomValue = 0;

            Exposure2 = this.CreateRefItem<double>();
            Exposure2.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Exposure2.CustomValue = 5000;

            Exposure3 = this.CreateRefItem<double>();
            Exposure3.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Exposure3.CustomValue = 5000;

            ExposureNumber = this.CreateRefItem<int>();
            ExposureNumber.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            ExposureNumber.CustomValue = 1;

            SamplingCycle = this.CreateRefItem<double>();
            SamplingCycle.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            SamplingCycle.CustomValue = 100;

            Gain = this.CreateRefItem<double>();
            Gain.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Gain.CustomValue = 1;

            Gamma = this.CreateRefItem<double>();
            Gamma.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            Gamma.CustomValue = 0.7;

            ProgramNo = this.CreateRefItem<int>();
            ProgramNo.CompatibleTypes = new List<Type>() { typeof(double), typeof(int) };
            ProgramNo.CustomValue = 1;
        }

        public string CameraId { get; set; }

        public RefItem<double> Exposure { get; set; }

        public RefItem<int> ExposureEnum { get; set; }

        public RefItem<double> Exposure2 { get; set; }
        public RefItem<double> Exposure3 { get; set; }
        public RefItem<int> ExposureNumber { get; set; }

        public RefItem<double> Gain { get; set; }

        public RefItem<double> Gamma { get; set; }

        public RefItem<double> SamplingCycle { get; set; }

        public RefItem<int> ProgramNo { get; set; }

        public bool NeedSetGain { get; set; }

        public bool NeedSetGamma { get; set; }


        public bool NeedSetExposureNumber { get; set; } = false;
        public bool NeedSetExposure2 { get; set; } = false;
        public bool NeedSetExposure3 { get; set; } = false;
        public bool NeedSetSamplingCycle { get; set; } = false;

        public bool NeedSetProgramNo { get; set; } = false;


        /// <summary>
        /// CameraId and every NeedSet flag become attributes of the setting element; each RefItem,
        /// Gain and Gamma included, becomes a child element named by its Seg constant.
        /// </summary>
        protected override System.Xml.Linq.XElement DoSerialize()
        {
            var element = new System.Xml.Linq.XElement(SegSetting);


            element.SetAttributeValue(SegCameraId, CameraId);

            element.Add(new System.Xml.Linq.XElement(SegExposure, Exposure.Serialize()));
            element.Add(new System.Xml.Linq.XElement(SegExposureEnum, ExposureEnum.Serialize()));

            element.Add(new System.Xml.Linq.XElement(SegGain, Gain.Serialize()));
            element.Add(new System.Xml.Linq.XElement(SegGamma, Gamma.Serialize()));
            element.Add(new System.Xml.Linq.XElement(SegExposure2, Exposure2.Serialize()));
            element.Add(new System.Xml.Linq.XElement(SegExposure3, Exposure3.Serialize()));
            element.Add(new System.Xml.Linq.XElement(SegExposureNumber, ExposureNumber.Serialize()));
            element.Add(new System.Xml.Linq.XElement(SegSamplingCycle, SamplingCycle.Serialize()));
            element.Add(new System.Xml.Linq.XElement(SegProgramNo, ProgramNo.Serialize()));
            element.SetAttributeValue(SegNeedSetExposure, NeedSetExposure);
            element.SetAttributeValue(SegNeedSetExposureEnum, NeedSetExposureEnum);
            element.SetAttributeValue(SegNeedSetGain, NeedSetGain);
            element.SetAttributeValue(SegNeedSetGamma, NeedSetGamma);


            element.SetAttributeValue(SegNeedSetExposureNumber, NeedSetExposureNumber);
            element.SetAttributeValue(SegNeedSetExposure2, NeedSetExposure2);
            element.SetAttributeValue(SegNeedSetExposure3, NeedSetExposure3);
            element.SetAttributeValue(SegNeedSetSamplingCycle, NeedSetSamplingCycle);
            element.SetAttributeValue(SegNeedSetProgramNo, NeedSetProgramNo);

            return element;
        }

        /// <summary>
        /// Exposure, Gain, Gamma and SamplingCycle are read unconditionally, so XML lacking one of
        /// those child elements throws a NullReferenceException; ExposureEnum, Exposure2,
        /// Exposure3, ExposureNumber and ProgramNo are optional and keep their current values when
        /// absent.
        /// </summary>
        protected override void DoDeserialize(System.Xml.Linq.XElement element)
        {
            //加载曝光和增益
            CameraId = XmlHelper.GetAttributeValue<string>(element, SegCameraId);
            Exposure.Deserialize(element.Element(SegExposure).Element("RefItem"));

            if (element.Element(SegExposureEnum) != null)
            {
                ExposureEnum.Deserialize(element.Element(SegExposureEnum)?.Element("RefItem"));
            }

            Gain.Deserialize(element.Element(SegGain).Element("RefItem"));
            Gamma.Deserialize(element.Element(SegGamma).Element("RefItem"));

            if (element.Element(SegExposure2) != null)
            {
                Exposure2.Deserialize(element.Element(SegExposure2).Element("RefItem"));
            }
            if (element.Element(SegExposure3) != null)
            {
                Exposure3.Deserialize(element.Element(SegExposure3).Element("RefItem"));
            }
            if (element.Element(SegExposureNumber) != null)
            {
                ExposureNumber.Deserialize(element.Element(SegExposureNumber).Element("RefItem"));
            }
            SamplingCycle.Deserialize(element.Element(SegSamplingCycle).Element("RefItem"));
            if (element.Element(SegProgramNo) != null)
            {
                ProgramNo.Deserialize(element.Element(SegProgramNo).Element("RefItem"));
            }
            // The fallbacks for missing flag attributes match the property initializers: true for
            // both exposure flags, false for the rest.
            NeedSetExposure = XmlHelper.GetAttributeValue<bool>(element, SegNeedSetExposure, true);
            NeedSetExposureEnum = XmlHelper.GetAttributeValue<bool>(element, SegNeedSetExposureEnum, true);
            NeedSetGain = XmlHelper.GetAttributeValue<bool>(element, SegNeedSetGain, false);
            NeedSetGamma = XmlHelper.GetAttributeValue<bool>(element, SegNeedSetGamma, false);

            NeedSetExposureNumber = XmlHelper.GetAttributeValue<bool>(element, SegNeedSetExposureNumber, false);
            NeedSetExposure2 = XmlHelper.GetAttributeValue<bool>(element, SegNeedSetExposure2, false);
            NeedSetExposure3 = XmlHelper.GetAttributeValue<bool>(element, SegNeedSetExposure3, false);
            NeedSetSamplingCycle = XmlHelper.GetAttributeValue<bool>(element, SegNeedSetSamplingCycle, false);
            NeedSetProgramNo = XmlHelper.GetAttributeValue<bool>(element, SegNeedSetProgramNo, false);
        }
    }
}

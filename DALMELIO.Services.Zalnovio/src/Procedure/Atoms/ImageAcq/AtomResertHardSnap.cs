/*
 * Clears a camera's cached image data as one procedure step, reporting the outcome through the
 * common result items as an error message and error code. The camera is found by the configured
 * CameraId through the device service and kept in a field. Both Validate and DoRun reuse that
 * field and look the camera up again only when it is empty or its Id no longer matches the
 * setting. The settings class stores the camera id and name as XML attributes.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    using System;
    using System.Xml.Linq;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Device;
    using DALMELIO.Models.Base.Specific.Enums;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms;

    public class AtomResertHardSnap : AtomBase
    {
        /// <summary>
        /// Typed view of the base Setting, assigned in CreateSetting; DoRun and Validate read
        /// CameraId from it.
        /// </summary>
        private AtomSettingResertHardSnap _settingResertHardSnap;
        /// <summary>
        /// Camera cache shared by Validate and DoRun, so a successful Validate spares the next run
        /// a lookup.
        /// </summary>
        private ICamera _camera;
        private object _lock = new object();
        /// <summary>
        /// Builds a fresh atom and lets the base DoClone fill it, so the copy's camera cache starts
        /// empty.
        /// </summary>
        public override IAtom Clone()
        {
            AtomResertHardSnap atom = new AtomResertHardSnap();
            this.DoClone(atom);
            return atom;
        }

        /// <summary>
        /// The same object goes into the private field and the base Setting, so deserialized values
        /// are visible here without a cast.
        /// </summary>
        protected override void CreateSetting()
        {
            this._settingResertHardSnap = new AtomSettingResertHardSnap();
            this.Setting = this._settingResertHardSnap;
        }

        protected override AtomStatus DoRun()
        {
            try
            {
                string result = "Success";

                // A lookup happens only when nothing is cached or the id changed, e.g. cached
                // camera "A" with setting "B" triggers a new lookup.
                if (_camera == null || _camera.Id != _settingResertHardSnap.CameraId)
                {
                    IDeviceService deviceService = DALMELIO.Core.ServiceManager.Instance.GetService<IDeviceService>();
                    _camera = deviceService[_settingResertHardSnap.CameraId] as ICamera;
                    // The `as` cast gives null both for an unknown id and for a device that is not
                    // a camera; either way the step fails with code -1.
                    if (_camera == null)
                    {
                        result = Translate("CameraNotFound") + ": " + _settingResertHardSnap.CameraId;
                        this.CommonResultItems.SetValueByName(SegErrorMessage, result);
                        this.CommonResultItems.SetValueByName(SegErrorCode, -1);
                        return AtomStatus.FAIL;
                    }
                }
                lock (_lock)
                    _camera.ClearCache(); // not check the result, because maybe the device don't has the method


                this.CommonResultItems.SetValueByName(SegErrorMessage, result);
                this.CommonResultItems.SetValueByName(SegErrorCode, (int)AtomErrorCode.Normal);
                return AtomStatus.PASS;
            }
            catch (Exception e)
            {
                // Any exception, from the device lookup or ClearCache, is reported with code -3
                // and the exception message.
                this.CommonResultItems.SetValueByName(SegErrorMessage, e.Message);
                this.CommonResultItems.SetValueByName(SegErrorCode, -3);
                return AtomStatus.FAIL;
            }
        }

        public override bool Validate()
        {
            bool res = base.Validate();
            // The same lookup as DoRun, but a missing camera adds an error build message and
            // clears the result instead of failing a run, keeping any failure from base.Validate.
            if (_camera == null || _camera.Id != _settingResertHardSnap.CameraId)
            {
                IDeviceService deviceService = DALMELIO.Core.ServiceManager.Instance.GetService<IDeviceService>();
                _camera = deviceService[_settingResertHardSnap.CameraId] as ICamera;
                if (_camera == null)
                {
                    AppendBuildMessage("0x0040000C", string.Empty, InfoType.Error);
                    res = false;
                }
            }


            return res;
        }


    }

    public class AtomSettingResertHardSnap : AtomInputSettingBase
    {
        private const string SegCameraId = "CameraId";

        private const string SegCameraName = "CameraName";

        public string CameraId { get; set; } = string.Empty;

        public string CameraName { get; set; } = string.Empty;

        protected override void DoDeserialize(XElement ele)
        {
            // Absent attributes become empty strings; DoRun uses only CameraId.
            CameraId = ele.GetAttributeValue<string>(SegCameraId, string.Empty);
            CameraName = ele.GetAttributeValue<string>(SegCameraName, string.Empty);
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegCameraId, CameraId);
            ele.SetAttributeValue(SegCameraName, CameraName);
            return ele;
        }


    }
}

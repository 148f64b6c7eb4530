/*
 * Keeps the settings of a camera snap step that takes its camera parameters from a chosen MPA data
 * record. Setting MpaDisplayName looks the record up through IMPAService and passes it to
 * SelectedMpa, which copies the record's camera id, exposure, gain and gamma into the inherited
 * snap fields. DoSerialize writes the MPA item, the light delay item and the async-close-light
 * flag. DoDeserialize reads the same three back and resolves the record either from a reference or
 * by name.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public class AtomSnapMpaSetting : AtomSnapSetting
    {
        private const string SegMpa = "Mpa";
        private const string SegLightDelay = "LightDelay";
        /// <summary>
        /// Saved settings are read and written under this exact attribute name, so changing the
        /// text would stop existing files from loading the flag.
        /// </summary>
        private const string SegIsAsyncCloseLight = "IsAsycCloseLight";
        private RefItem<int> _lightDelay;
        private RefItem<string> _mpaDisplayName;
        private IMPAAdjustImageData _selectedMpa;
        private IMPAService _mpaService;

        public RefItem<string> MpaDisplayName
        {
            get { return _mpaDisplayName; }
            set
            {
                _mpaDisplayName = value;
                // Throws if value is null, since CustomValue is read at once; the result goes
                // through the SelectedMpa setter so the camera fields follow the new record.
                SelectedMpa = _mpaService.GetMPAData(value.CustomValue);
            }
        }
        public RefItem<int> LightDelay
        {
            get { return _lightDelay; }
            set { _lightDelay = value; }
        }

        public bool IsAsyncCloseLight
        {
            get { return _isAsyncCloseLight; }
            set { _isAsyncCloseLight = value; }
        }

        public IMPAAdjustImageData SelectedMpa { get => _selectedMpa;
            set
            {
                _selectedMpa = value;

                // A null record only clears the selection and leaves the previous camera id,
                // exposure, gain and gamma in place.
                if (_selectedMpa != null)
                {
                    _cameraId = _selectedMpa.CameraSettings.Id;
                    _exposure.CustomValue = _selectedMpa.CameraSettings.Exposure;
                    _gain.CustomValue = _selectedMpa.CameraSettings.Gain;
                    _gamma.CustomValue = _selectedMpa.CameraSettings.Gamma;
                }
            }
        }

        bool _isAsyncCloseLight = true;
        public AtomSnapMpaSetting()
        {
            _mpaDisplayName = CreateRefItem(typeof(string), new List<System.Type>() { typeof(IMPAAdjustImageData), typeof(Zalnovio.MPA.MPAAdjustImageData) }) as RefItem<string>;
            _lightDelay = CreateRefItem<int>();
            _lightDelay.CustomValue = 20;
            _isAsyncCloseLight = true;

            _mpaService = ServiceManager.Instance.GetService<IMPAService>();

            _snapMode = SnapMode.Camera;
        }
        protected override void DoDeserialize(XElement ele)
        {
            _mpaDisplayName = CreateRefItem(ele.Element(SegMpa).Element("RefItem"), new List<System.Type>() { typeof(IMPAAdjustImageData), typeof(Zalnovio.MPA.MPAAdjustImageData) }) as RefItem<string>;
            if (_mpaDisplayName != null)
            {
                // A referenced item supplies its record only when the referenced type is
                // assignable to IMPAAdjustImageData; otherwise _selectedMpa keeps its earlier
                // value.
                if (ContainsReference(_mpaDisplayName))
                {
                    System.Type type = GetReferencedType(_mpaDisplayName);
                    if (typeof(IMPAAdjustImageData).IsAssignableFrom(type))
                    {
                        var mpaData = GetReferencedData((RefItemBase)_mpaDisplayName) as IMPAAdjustImageData;
                        // This assigns the field, not SelectedMpa, so exposure, gain and gamma are
                        // not copied here; only CameraId is set at the end of this method.
                        _selectedMpa = mpaData;
                    }
                } else
                {
                    // An item holding a custom value is looked up by name, and the lookup is
                    // skipped when that value is null.
                    var mpaService = ServiceManager.Instance.GetService<IMPAService>();
                    if (_mpaDisplayName.CustomValue != null)
                        _selectedMpa = mpaService.GetMPAData(_mpaDisplayName.CustomValue);
                }
            }

            _lightDelay = CreateRefItem(ele.Element(SegLightDelay).Element("RefItem")) as RefItem<int>;
            // A new step starts with true, but a saved element without this attribute loads as
            // false.
            IsAsyncCloseLight = XmlHelper.GetAttributeValue<bool>(ele, SegIsAsyncCloseLight, false);

            if (_selectedMpa != null && _selectedMpa.CameraSettings != null)
            {
                CameraId = _selectedMpa.CameraSettings.Id;
            }
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.Add(new XElement(SegMpa, _mpaDisplayName.Serialize()));
            ele.Add(new XElement(SegLightDelay, _lightDelay.Serialize()));
            ele.SetAttributeValue(SegIsAsyncCloseLight, _isAsyncCloseLight);
            return ele;
        }

    }
}

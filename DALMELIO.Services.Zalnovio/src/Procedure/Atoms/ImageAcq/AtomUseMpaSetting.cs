/*
 * Keeps the settings of a step that uses one MPA data record, chosen through a string reference
 * item. Setting MpaDisplayName looks the record up through IMPAService. DoDeserialize resolves the
 * record either from a reference or by name, and DoSerialize writes only the UseMpa item.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public class AtomUseMpaSetting : AtomInputSettingBase
    {
        private const string SegUseMpa = "UseMpa";

        private RefItem<string> _mpaDisplayName;

        private IMPAAdjustImageData _selectedMpa;

        private IMPAService _mpaService;

        public RefItem<string> MpaDisplayName
        {
            get => _mpaDisplayName;
            set
            {
                _mpaDisplayName = value;
                // Throws if value is null, since CustomValue is read before the lookup.
                _selectedMpa = _mpaService.GetMPAData(value.CustomValue);
            }
        }

        /// <summary>
        /// Sets the record without touching MpaDisplayName, so the two can disagree until the name
        /// is set again.
        /// </summary>
        public IMPAAdjustImageData SelectedMpa { get => _selectedMpa; set => _selectedMpa = value; }

        public AtomUseMpaSetting()
        {
            _mpaDisplayName = this.CreateRefItem(typeof(string), new List<System.Type>() { typeof(IMPAAdjustImageData), typeof(Zalnovio.MPA.MPAAdjustImageData) }) as RefItem<string>;
            _mpaService = ServiceManager.Instance.GetService<IMPAService>();
        }

        protected override void DoDeserialize(XElement ele)
        {
            _mpaDisplayName = CreateRefItem(ele.Element(SegUseMpa).Element("RefItem"), new List<System.Type>() { typeof(IMPAAdjustImageData), typeof(Zalnovio.MPA.MPAAdjustImageData) }) as RefItem<string>;

            // A referenced item supplies its record only when its type is assignable to
            // IMPAAdjustImageData; otherwise _selectedMpa keeps its earlier value.
            if (ContainsReference(_mpaDisplayName))
            {
                System.Type type = GetReferencedType(_mpaDisplayName);
                if (typeof(IMPAAdjustImageData).IsAssignableFrom(type))
                {
                    var mpaData = GetReferencedData((RefItemBase)_mpaDisplayName) as IMPAAdjustImageData;
                    _selectedMpa = mpaData;
                }
            }
            else
            {
                var mpaService = ServiceManager.Instance.GetService<IMPAService>();
                // A custom value is resolved by name through a freshly fetched IMPAService.
                _selectedMpa = mpaService.GetMPAData(_mpaDisplayName.CustomValue);
            }
        }

        protected override System.Xml.Linq.XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.Add(new XElement(SegUseMpa, _mpaDisplayName.Serialize()));
            return ele;
        }
    }
}

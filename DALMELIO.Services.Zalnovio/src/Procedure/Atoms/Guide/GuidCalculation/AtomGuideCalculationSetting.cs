/*
 * Holds the guide calculation atom's configuration as five groups: mode, data, train, offset and
 * limit. The atom reads them to decide its calculation path. Each group is saved as its own XML
 * element that wraps a SettingStep child, and deserialization reads the groups back from that same
 * layout. HasSaved tells a newly built setting apart from one that has been loaded from XML.
 */
using System.Xml.Linq;

using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation
{
    public class AtomGuideCalculationSetting : AtomInputSettingBase
    {
        private const string SegSettingMode = "SettingMode";
        private const string SegSettingTrain = "SettingTrain";
        private const string SegSettingData = "SettingData";
        private const string SegSettingOffset = "SettingOffset";
        private const string SegSettingLimit = "SettingLimit";

        public int CurrentIndex { get; set; } = -1;

        public AtomGuideCalculationSetting()
        {
            _settingMode = new Setting_Mode();
            // Every group except the mode group receives this object as its owner when it is
            // created.
            _settingData = new Setting_DataSet(this);
            _settingTrain = new Setting_Train(this);
            _settingOffset = new Setting_Offset(this);
            _settingLimit = new Setting_Limit(this);
        }

        public Setting_Mode SettingMode { get => _settingMode; set => _settingMode = value; }

        public Setting_DataSet SettingData { get => _settingData; set => _settingData = value; }

        public Setting_Train SettingTrain { get => _settingTrain; set => _settingTrain = value; }

        public Setting_Offset SettingOffset { get => _settingOffset; set => _settingOffset = value; }

        public Setting_Limit SettingLimit { get => _settingLimit; set => _settingLimit = value; }

        /// <summary>
        /// False for a newly constructed setting and true once DoDeserialize has run.
        /// </summary>
        public bool HasSaved { get; private set; } = false;

        protected override void DoDeserialize(XElement ele)
        {
            HasSaved = true;

            // Each group element and its SettingStep child must be present. If a group element is
            // missing, Element returns null and the chained Element call throws a
            // NullReferenceException.
            _settingMode.Deserialize(ele.Element(SegSettingMode).Element(SegSettingStep));
            _settingData.Deserialize(ele.Element(SegSettingData).Element(SegSettingStep));
            _settingTrain.Deserialize(ele.Element(SegSettingTrain).Element(SegSettingStep));
            _settingOffset.Deserialize(ele.Element(SegSettingOffset).Element(SegSettingStep));
            _settingLimit.Deserialize(ele.Element(SegSettingLimit).Element(SegSettingStep));
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);

            // DoDeserialize looks for a SettingStep child under each of these elements, so each
            // group's Serialize output must supply one.
            ele.Add(new XElement(SegSettingMode, _settingMode.Serialize()));
            ele.Add(new XElement(SegSettingData, _settingData.Serialize()));
            ele.Add(new XElement(SegSettingTrain, _settingTrain.Serialize()));
            ele.Add(new XElement(SegSettingOffset, _settingOffset.Serialize()));
            ele.Add(new XElement(SegSettingLimit, _settingLimit.Serialize()));

            return ele;
        }

        #region Member

        /// <summary>
        /// These names are public static fields that can be changed, and all instances share them;
        /// changing one changes the XML names used for reading and writing everywhere.
        /// </summary>
        public static string SegCoordinate = "Coordinate";
        public static string SegSettingStep = "SettingStep";
        private Setting_Mode _settingMode;
        private Setting_DataSet _settingData;
        private Setting_Train _settingTrain;
        private Setting_Offset _settingOffset;
        private Setting_Limit _settingLimit;

        #endregion
    }
}

/*
 * Holds the options of a single-value converter atom: a reference to the source value, the source
 * and target types, decimal rounding, a time format, a separator and an array element type. The
 * constructor sets every type to string and limits the source reference to twelve primitive types.
 * The setting round-trips through XML, storing each type by name through the ITypeService and the
 * source reference as a child element. After loading, it asks the owning AtomConverter to rebuild
 * its outputs, so the atom passed to the constructor must be the one that owns this setting.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting
{
    public class AtomConverterSetting : AtomInputSettingBase
    {
        private const string SegSource = "Source";
        private const string SegSourceType = "SourceType";
        private const string SegTargetType = "TargetType";
        private const string SegSaveDecimalDigit = "SaveDecimalDigit";
        private const string SegDecimalDigit = "DecimalDigit";
        private const string SegFormatTime = "FormatTime";
        private const string SegSeparator = "Separator";
        private const string SegElementType = "ElementType";

        private RefItem<string> _source;
        private Type _sourceType;
        private Type _targetType;
        private bool _saveDecimalDigit;
        /// <summary>
        /// The default of three digits applies only to a newly built setting; DoDeserialize falls
        /// back to 0, not 3, when it reads no value.
        /// </summary>
        private int _decimalDigit = 3;
        private string _formatTime = string.Empty;
        private string _separator = string.Empty;
        private Type _elementType;

        private AtomConverter _atom;

        public AtomConverterSetting(AtomConverter atom)
        {
            _atom = atom;

            _sourceType = typeof(string);
            _targetType = typeof(string);
            _elementType = typeof(string);

            // The source reference may point to any of these twelve types, and AddValidateRefItem
            // registers it under the key Atom.Converter.Source for validation.
            _source = CreateRefItem<string>([
                    typeof(string),
                    typeof(bool),
                    typeof(double),
                    typeof(float),
                    typeof(DateTime),
                    typeof(ushort),
                    typeof(short),
                    typeof(uint),
                    typeof(int),
                    typeof(ulong),
                    typeof(long),
                    typeof(byte)
                ]);

            AddValidateRefItem("Atom.Converter.Source", _source);
        }

        public RefItem<string> Source { get { return _source; } set { _source = value; } }
        public Type SourceType { get => _sourceType; set => _sourceType = value; }
        public Type TargetType { get => _targetType; set => _targetType = value; }
        public bool SaveDecimalDigit { get => _saveDecimalDigit; set => _saveDecimalDigit = value; }
        public int DecimalDigit { get => _decimalDigit; set => _decimalDigit = value; }
        public string FormatTime { get => _formatTime; set => _formatTime = value; }
        public string Separator { get => _separator; set => _separator = value; }
        public Type ElementType { get => _elementType; set => _elementType = value; }

        protected override void DoDeserialize(XElement ele)
        {
            var typeService = ServiceManager.Instance.GetService<ITypeService>();

            // Needs a Source child that wraps a RefItemBase.SegRefItem element, which is the
            // two-level shape DoSerialize writes whenever _source is set.
            _source.Deserialize(ele.Element(SegSource).Element(RefItemBase.SegRefItem));
            // Types come back by name through the type service, the reverse of the GetTypeName
            // calls in DoSerialize.
            _sourceType = typeService.GetType(ele.GetAttributeValue<string>(SegSourceType));
            _targetType = typeService.GetType(ele.GetAttributeValue<string>(SegTargetType));
            _saveDecimalDigit = ele.GetAttributeValue<bool>(SegSaveDecimalDigit, false);
            _decimalDigit = ele.GetAttributeValue<int>(SegDecimalDigit, 0);
            _formatTime = ele.GetAttributeValue<string>(SegFormatTime);
            _separator = ele.GetAttributeValue<string>(SegSeparator);
            _elementType = typeService.GetType(ele.GetAttributeValue<string>(SegElementType));

            // The outputs depend on the types just restored, so the atom refreshes them only after
            // every field has been read.
            _atom.UpdateOutputs();
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new(SegSetting);

            var typeService = ServiceManager.Instance.GetService<ITypeService>();
            if (_source != null)
            {
                ele.Add(new XElement(SegSource, _source.Serialize()));
            }
            ele.SetAttributeValue(SegSourceType, typeService.GetTypeName(_sourceType));
            ele.SetAttributeValue(SegTargetType, typeService.GetTypeName(_targetType));
            ele.SetAttributeValue(SegSaveDecimalDigit, _saveDecimalDigit);
            ele.SetAttributeValue(SegDecimalDigit, _decimalDigit);
            // Every value is written as an attribute, empty strings included, so each one is
            // present when the element is loaded again.
            ele.SetAttributeValue(SegFormatTime, _formatTime);
            ele.SetAttributeValue(SegSeparator, _separator);
            ele.SetAttributeValue(SegElementType, typeService.GetTypeName(_elementType));

            return ele;
        }
    }
}

/*
 * Holds one conversion entry for a multi-converter atom: it saves the entry as an Item element
 * with attributes and a nested Source element, loads it back, checks it and copies it. The
 * constructor reads the atom's setting, and that setting creates the source reference, so an item
 * is tied to one setting for its whole life. Validate checks the reference through that setting
 * and reports each problem through the atom's build messages. Type fields are written with the
 * type service's GetTypeName and read back with its GetType. Deserialize loads into the existing
 * _source object instead of replacing it, so Source must not be null when loading.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting.MultiConverter
{
    /// <summary>
    /// One conversion entry: a referenced source, source and target types, and formatting choices
    /// for decimals, percent, time, arrays and booleans.
    /// </summary>
    public class ConverterItem : ISerialize
    {
        /// <summary>
        /// These names form the saved format; renaming one means values written under the old name
        /// are no longer read back.
        /// </summary>
        private const string SegItem = "Item";
        private const string SegName = "Name";
        private const string SegSource = "Source";
        private const string SegSourceType = "SourceType";
        private const string SegTargetType = "TargetType";
        private const string SegSaveDecimalDigit = "SaveDecimalDigit";
        private const string SegDecimalFormat = "DecimalFormat";
        private const string SegDecimalDigit = "DecimalDigit";
        private const string SegTimeFormat = "TimeFormat";
        private const string SegSeparator = "Separator";
        private const string SegElementType = "ElementType";
        private const string SegTrueText = "TrueText";
        private const string SegFalseText = "FalseText";

        private string _name;
        private RefItem<string> _source;
        private Type _sourceType;
        private Type _targetType;
        private bool _saveDecimalDigit;
        /// <summary>
        /// New items default to 3 digits, but loading an item without the attribute gives 0.
        /// </summary>
        private int _decimalDigit = 3;
        /// <summary>
        /// No initializer, so a new item starts with the enum's default value, while loading an
        /// item without the attribute gives Decimal.
        /// </summary>
        private DecimalFormat _decimalFormat;
        private string _timeFormat = "yyyy-MM-dd HH:mm:ss";
        private string _separator = ",";
        /// <summary>
        /// Not set in the constructor, so a new item starts with a null element type, unlike the
        /// source and target types.
        /// </summary>
        private Type _elementType;
        private string _trueText = "True";
        private string _falseText = "False";

        public ConverterItem(AtomMultiConverter atom)
        {
            Atom = atom;
            // The atom's setting must already exist, because the source reference is created
            // through it.
            Setting = atom.Setting as AtomMultiConverterSetting;

            // Starting both types as string lets a fresh item pass the two null-type checks in
            // Validate.
            SourceType = typeof(string);
            TargetType = typeof(string);
            // The reference may point at any of the listed value types, even though the stored
            // value is read through a string RefItem; unlike the single converter, it is not
            // registered with the setting and is checked in Validate instead.
            Source = Setting.CreateRefItem<string>([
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
        }

        /// <summary>
        /// Atom can be reassigned, but Setting stays the one read in the constructor; Validate
        /// checks through Setting and reports through Atom.
        /// </summary>
        public AtomMultiConverter Atom { get; set; }

        /// <summary>
        /// Fixed at construction; if the atom's setting is not an AtomMultiConverterSetting, the
        /// cast gives null and creating Source in the constructor throws.
        /// </summary>
        public AtomMultiConverterSetting Setting { get; }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public RefItem<string> Source { get => _source; set => _source = value; }
        public Type SourceType { get => _sourceType; set => _sourceType = value; }

        public Type TargetType { get => _targetType; set => _targetType = value; }

        public bool SaveDecimalDigit { get => _saveDecimalDigit; set => _saveDecimalDigit = value; }

        public int DecimalDigit { get => _decimalDigit; set => _decimalDigit = value; }

        public DecimalFormat DecimalFormat { get => _decimalFormat; set => _decimalFormat = value; }

        public string TimeFormat { get => _timeFormat; set => _timeFormat = value; }

        public string Separator { get => _separator; set => _separator = value; }

        public Type ElementType { get => _elementType; set => _elementType = value; }

        public string TrueText { get => _trueText; set => _trueText = value; }

        public string FalseText { get => _falseText; set => _falseText = value; }

        public virtual void Deserialize(XElement ele)
        {
            var typeService = ServiceManager.Instance.GetService<ITypeService>();
            // Name has no default, so a missing attribute leaves it null, and Validate messages
            // then show an empty name before the dot.
            _name = ele.GetAttributeValue<string>(SegName);
            // Requires a Source element holding a RefItem element, or the chained access throws.
            _source.Deserialize(ele.Element(SegSource).Element(RefItemBase.SegRefItem));
            // If the type service returns null for a stored name, Validate later reports that type
            // as invalid.
            _sourceType = typeService.GetType(ele.GetAttributeValue<string>(SegSourceType));
            _targetType = typeService.GetType(ele.GetAttributeValue<string>(SegTargetType));
            _saveDecimalDigit = ele.GetAttributeValue<bool>(SegSaveDecimalDigit, false);
            _decimalDigit = ele.GetAttributeValue<int>(SegDecimalDigit, 0);
            // A missing DecimalFormat attribute falls back to Decimal.
            _decimalFormat = ele.GetAttributeValue<DecimalFormat>(SegDecimalFormat, DecimalFormat.Decimal);
            // These string attributes replace the constructor defaults with whatever is stored,
            // including null when the attribute is absent.
            _timeFormat = ele.GetAttributeValue<string>(SegTimeFormat);
            _separator = ele.GetAttributeValue<string>(SegSeparator);
            _elementType = typeService.GetType(ele.GetAttributeValue<string>(SegElementType));
            _trueText = ele.GetAttributeValue<string>(SegTrueText);
            _falseText = ele.GetAttributeValue<string>(SegFalseText);
        }

        public virtual XElement Serialize()
        {
            XElement ele = new(SegItem);
            ele.SetAttributeValue(SegName, _name);
            var typeService = ServiceManager.Instance.GetService<ITypeService>();
            // A null source writes no Source element, and Deserialize then throws when reading
            // that item back.
            if (Source != null)
            {
                ele.Add(new XElement(SegSource, Source.Serialize()));
            }
            ele.SetAttributeValue(SegSourceType, typeService.GetTypeName(_sourceType));
            ele.SetAttributeValue(SegTargetType, typeService.GetTypeName(_targetType));
            ele.SetAttributeValue(SegSaveDecimalDigit, _saveDecimalDigit);
            ele.SetAttributeValue(SegDecimalDigit, _decimalDigit);
            // The enum is stored as its name text, which the matching typed read in Deserialize
            // converts back.
            ele.SetAttributeValue(SegDecimalFormat, _decimalFormat);
            ele.SetAttributeValue(SegTimeFormat, _timeFormat);
            ele.SetAttributeValue(SegSeparator, _separator);
            ele.SetAttributeValue(SegElementType, typeService.GetTypeName(_elementType));
            ele.SetAttributeValue(SegTrueText, _trueText);
            ele.SetAttributeValue(SegFalseText, _falseText);

            return ele;
        }

        public virtual bool Validate()
        {
            // All three checks run so that every problem is reported as its own build message.
            bool isValid = Setting.ValidateRefItem(Source);
            // The first check sets isValid directly and the later ones can only lower it; for
            // example, a valid source with a null TargetType returns false with one message.
            if (!isValid)
            {
                // Each message quotes the item name and the translated field label joined by a
                // dot, then adds the translated invalid text, so the failing item can be found by
                // name.
                Atom.AppendBuildMessage("0x00430732", $"\"{Name}.{TranslateHelper.Translate("Atom.MultiConverter.Source")}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid")}"
                    , InfoType.Error);
            }
            if (SourceType == null)
            {
                isValid = false;
                Atom.AppendBuildMessage("0x00430733", $"\"{Name}.{TranslateHelper.Translate("Atom.MultiConverter.SourceType")}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid")}"
                    , InfoType.Error);
            }

            if (TargetType == null)
            {
                isValid = false;
                Atom.AppendBuildMessage("0x00430734", $"\"{Name}.{TranslateHelper.Translate("Atom.MultiConverter.TargetType")}\"{TranslateHelper.GetTranslation("Atom.RefItem.Invalid")}"
                    , InfoType.Error);
            }
            return isValid;
        }

        public virtual ConverterItem Clone()
        {
            // The copy keeps the same name; callers give it a unique one afterwards, as
            // CloneConverter does.
            ConverterItem converter = new ConverterItem(Atom);
            converter.Name = Name;
            // The copy gets its own reference object pointed at the same target, instead of
            // sharing the original RefItem.
            converter.Setting.SetReference(converter.Source, Setting.GetReference(Source), "");
            converter.Source.CustomValue = Source.CustomValue;
            // Type and string values are assigned, not copied, so the copy and the original hold
            // the same objects; assigning a new value to either later does not change the other.
            converter.SourceType = SourceType;
            converter.TargetType = TargetType;
            converter.SaveDecimalDigit = SaveDecimalDigit;
            converter.DecimalDigit = DecimalDigit;
            converter.DecimalFormat = DecimalFormat;
            converter.TimeFormat = TimeFormat;
            converter.Separator = Separator;
            converter.ElementType = ElementType;
            converter.TrueText = TrueText;
            converter.FalseText = FalseText;
            return converter;
        }
    }
}

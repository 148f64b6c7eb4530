/*
 * Holds the settings of the case-select atom and stores them as XML: the input reference, the
 * default output reference, the return type and the list of case items. Each CaseSelectCompareItem
 * pairs a constant string with a reference to the data returned when it matches. DoSerialize
 * writes the return type as an attribute, then the two references inside wrapper elements, then
 * the items; DoDeserialize reads the same layout back. Matching converts the constant to the
 * runtime type of the input value, while ConstValueObj converts it to the declared type of the
 * input reference and caches the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting
{
    public class AtomSettingCaseSelect : AtomInputSettingBase
    {
        #region ATTR
        public RefItemBase InputValueRef { get; set; }
        public RefItemBase DefaultOutputValueRef { get; set; }
        public AtomCaseSelect CaseSelectAtom { get; private set; }
        public Type ReturnValueType { get; set; } = typeof(object);
        public List<CaseSelectCompareItem> CaseSelectCompareItems { get; set; } = new List<CaseSelectCompareItem>();
        #endregion
        /// <summary>
        /// Property initializers run before this body, so DefaultOutputValueRef is created with
        /// ReturnValueType still typeof(object); InputValueRef always accepts object.
        /// </summary>
        public AtomSettingCaseSelect(AtomCaseSelect atom)
        {
            CaseSelectAtom = atom;
            InputValueRef = CreateRefItem(typeof(object));
            DefaultOutputValueRef = CreateRefItem(ReturnValueType);
        }
        
        protected override void DoDeserialize(XElement ele)
        {
            var typeSrv = ServiceManager.Instance.GetService<ITypeService>();
            // Without the attribute, the fallback is the name of typeof(object), which the type
            // service resolves like any stored name.
            string returnTypeName = XmlHelper.GetAttributeValue<string>(ele, "ReturnValueType", typeof(object).Name);
            this.ReturnValueType = typeSrv.GetType(returnTypeName);
            foreach (var item in ele.Elements())
            {
                if (item.Name == "InputValueRef")
                {
                    // A wrapper without a RefItem child leaves the reference built by the
                    // constructor in place.
                    if (item.Element("RefItem") != null)
                        this.InputValueRef = this.CreateRefItem(item.Element("RefItem"));
                }
                else if (item.Name == "DefaultOutputValueRef")
                {
                    if (item.Element("RefItem") != null)
                        this.DefaultOutputValueRef = this.CreateRefItem(item.Element("RefItem"));
                }
                else if (item.Name == "CaseSelectCompareItem")
                {
                    // Each case gets this setting as its owner so its references are created and
                    // read through it; items are appended to whatever the list already holds.
                    var fitItem = new CaseSelectCompareItem(this);
                    fitItem.Deserialize(item);
                    this.CaseSelectCompareItems.Add(fitItem);
                }
            }
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            var typeSrv = ServiceManager.Instance.GetService<ITypeService>();
            // The type is stored by the type service's name for it, the same form GetType reads
            // back in DoDeserialize.
            ele.SetAttributeValue("ReturnValueType", typeSrv.GetTypeName(this.ReturnValueType));
            // The references are wrapped in named elements so DoDeserialize can tell them apart,
            // because both serialize as RefItem.
            ele.Add(new XElement("InputValueRef", this.InputValueRef.Serialize()));
            ele.Add(new XElement("DefaultOutputValueRef", this.DefaultOutputValueRef.Serialize()));
            foreach (var item in this.CaseSelectCompareItems)
            {
                ele.Add(item.Serialize());
            }
            return ele;
        }
    }

    public class CaseSelectCompareItem : ISerialize
    {
        #region Props
        /// <summary>
        /// Starts empty rather than null, so a new case fails the empty-constant check in Validate
        /// until a value is set.
        /// </summary>
        private string constValue = "";
        /// <summary> 常量值 </summary>
        public string ConstValue { get => constValue; set { constValue = value; constValueObj = null; } }
        /// <summary> 条件 </summary>
        public RefInputItem CompareToValueRef { get; set; }
        private AtomSettingCaseSelect _Setting;

        private object constValueObj;
        /// <summary> 常量有效值 </summary>
        public object ConstValueObj { get { if (constValueObj == null) constValueObj = GetConstValue(); return constValueObj; } }
        #endregion

        public CaseSelectCompareItem(AtomSettingCaseSelect setting)
        {
            this._Setting = setting;
            // The default name is "Item" plus the current tick count, so cases made at different
            // ticks get different names; Deserialize replaces this reference.
            CompareToValueRef = _Setting.CreateRefInputItem($"Item{DateTime.Now.Ticks}", _Setting.ReturnValueType);
        }

        /// <summary>
        /// The constant is parsed with the converter of the input's runtime type: for an int input
        /// of 5, "5" gives 5 and matches, while "abc" throws, is caught and gives false.
        /// </summary>
        public bool CompareTo(object valueCompareTo)
        {
            Type targetType = valueCompareTo.GetType();
            var sourValue = this.ConstValue;
            TypeConverter converter = TypeDescriptor.GetConverter(targetType);
            if (converter.CanConvertFrom(typeof(string)))
            {
                try
                {
                    return converter.ConvertFromString(sourValue).Equals(valueCompareTo);
                }
                catch
                {
                    return false;
                }

            }
            else
            {
                // Types whose converter cannot read a string never match any case.
                return false;
            }
        }
        public object GetReturnData()
        {
            return _Setting.GetReferencedData(this.CompareToValueRef);
        }

        private object GetConstValue()
        {
            // Uses the declared type of the input reference, not the runtime type that CompareTo
            // uses.
            Type targetType = _Setting.InputValueRef.Type;
            var sourValue = this.ConstValue;
            TypeConverter converter = TypeDescriptor.GetConverter(targetType);
            if (converter.CanConvertFrom(typeof(string)))
            {
                return converter.ConvertFromString(sourValue);
            }

            try
            {
                // Only reached when the type converter cannot read strings; the invariant culture
                // keeps parsing of numbers the same on every machine.
                return Convert.ChangeType(sourValue, targetType, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                // A failed conversion is logged against the owning atom with its own code, and
                // null is returned to the caller.
                RunningLog.WriteError(VPModule.Base, GetType().Name, _Setting.CaseSelectAtom.Owner, "0x00430747", e.ToString());
            }
            return null;
        }
        #region Impl ISerialize
        public XElement Serialize()
        {
            XElement ele = new XElement("CaseSelectCompareItem");
            ele.Add(CompareToValueRef.Serialize());
            // The constant goes in as an attribute next to the reference element, the layout
            // Deserialize reads.
            ele.SetAttributeValue("ConstValue", constValue);
            return ele;
        }

        public void Deserialize(XElement ele)
        {
            // The reference is rebuilt from the stored RefInputItem child, replacing the one made
            // by the constructor.
            CompareToValueRef = _Setting.CreateRefInputItem(ele.Element("RefInputItem"));
            constValue = XmlHelper.GetAttributeValue<string>(ele, "ConstValue");
        }
        #endregion
    }
}

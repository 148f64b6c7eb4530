/*
 * Describes one PLC data item (ID, name, address, data type and element count), saves it as a
 * PLCInfo element, checks whether a value fits its declared type and length, and passes read,
 * write and subscription results to listeners. Serialize and Deserialize handle the shared
 * attributes and then call OnSerialize or OnDeSerialize so subclasses add their own. Results
 * arrive as PlcCallbackValueEventArgs through RaiseCallbackEvent, which fires CallbackEvent.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class PlcCallbackValueEventArgs:EventArgs
    {
        /// <summary>
        /// Which kind of PLC operation produced the callback.
        /// </summary>
        public enum CallbackModeEnum
        {
            Read,
            Write,
            Subscribe,
            StopRead
        }
        public PlcCallbackValueEventArgs(bool isSuccess, object value, CallbackModeEnum mode)
        {
            IsSuccess = isSuccess;
            Value = value;
            Mode = mode;
        }

        public bool IsSuccess { get;  }

        public object Value { get; }

        public CallbackModeEnum Mode { get;  }

    }
    public abstract class PlcDataInfoBase : IPlcDataInfo, ISerialize
    {
        public event EventHandler<PlcCallbackValueEventArgs> CallbackEvent;

        public const string SegPlcDataInfo = "PLCInfo";

        private static readonly Type _typeOfString = typeof(string);

        public string ID { get; set; }
       
        public string Name { get; set; }

        public string Address { get; set; }
        public string Notes { get; set; }

        /// <summary>
        /// Maps DataType to a CLR type with PLCHelper and turns it into an array type when Length
        /// is above 1, except for strings, where Length is a maximum character count; for example a
        /// mapped Int16 with Length 4 gives Int16[]. A null mapping stays null.
        /// </summary>
        public Type Type
        {
            get
            {
                Type type = PLCHelper.GetType(this.DataType);
                if (type != null && this.Length > 1 && type != _typeOfString)
                {
                    type = type.MakeArrayType();
                }
                return type;
            }
        }

        public ushort Length { get; set; }

        public PLCDataTypeEnum DataType { get; set; }

        /// <summary>
        /// A new item gets a fresh GUID as ID and Length 1; Name stays null.
        /// </summary>
        public PlcDataInfoBase()
        {
            this.ID = Guid.NewGuid().ToString();
            this.Length = 1;
            this.Address = string.Empty;
            this.Notes = string.Empty;
        }

        /// <summary>
        /// ID, Name, Address, Length and Notes keep their current values when their attribute is
        /// missing, but DataType falls back to Boolean. The subclass hook runs after the shared
        /// attributes are set.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            this.ID = ele.GetAttributeValue("ID", this.ID);
            this.Name = ele.GetAttributeValue("Name", this.Name);
            this.Address = ele.GetAttributeValue("Address", this.Address);
            this.Length = ele.GetAttributeValue("Length", this.Length);
            this.DataType = ele.GetAttributeValue("DataType", PLCDataTypeEnum.Boolean);
            this.Notes = ele.GetAttributeValue("Notes", this.Notes);
            this.OnDeSerialize(ele);
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegPlcDataInfo);
            ele.SetAttributeValue("ID", this.ID);
            ele.SetAttributeValue("Name", this.Name);
            ele.SetAttributeValue("Address", this.Address);
            ele.SetAttributeValue("Length", this.Length);
            ele.SetAttributeValue("DataType", this.DataType);
            ele.SetAttributeValue("Notes", this.Notes);
            this.OnSerialize(ele);
            return ele;
        }

        protected virtual void OnSerialize(XElement ele)
        {

        }

        protected virtual void OnDeSerialize(XElement ele)
        {

        }


        /// <summary>
        /// Rejects null and the Any type. A String item accepts a string of at most Length
        /// characters, so Length 10 accepts "ABC". Otherwise Length 1 needs the value's runtime
        /// type to equal Type exactly, with no derived types, and longer items need an array of
        /// exactly that array type holding Length elements, for example four when Length is 4.
        /// </summary>
        public bool CheckDataValid(object value)
        {
            if (value == null || this.DataType == PLCDataTypeEnum.Any)
            {
                return false;
            }
            if (this.DataType == PLCDataTypeEnum.String)
            {
                if (value is string)
                    return (value as string).Length <= this.Length;
            }
            Type valueType = value.GetType();
            Type type = this.Type;
            if(this.Length == 1)
            {
                return valueType == type;
            }
            var array = value as Array;
            if (array == null)
                return false;
            return valueType == type && array.Length == Length;
        }

        public void RaiseCallbackEvent(PlcCallbackValueEventArgs e)
        {
            OnCallbackEvent(e);
        }

        /// <summary>
        /// Virtual so subclasses can act on results before or instead of raising CallbackEvent;
        /// with no subscribers nothing happens.
        /// </summary>
        protected virtual void OnCallbackEvent(PlcCallbackValueEventArgs e)
        {
            this.CallbackEvent?.Invoke(this, e);
        }
    }
}

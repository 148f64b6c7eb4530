/*
 * RecipeItem holds one typed value along with a description and an edit mode, and converts that
 * value to and from XML according to the kind of type it has. Primitives and strings are stored as
 * attributes, and arrays of them as comma-joined text. Connector data goes in a nested element,
 * module paths as their path, and adjust image data as embedded XML text. Clone round-trips
 * through Serialize and the XML constructor. SetValue checks the type under a lock, logs manual
 * edits and raises change notifications. ResetValue and ChangeType install type-specific defaults
 * through it.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.MPA;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.Enums;
using System.Reflection;
using System.Globalization;

namespace DALMELIO.Services.Zalnovio.Recipe
{
    internal class RecipeItem : DataItem, IRecipeItem
    {
        private const string SegValue = "Value";
        private const string SegDescription = "Description";
        private const string SegEditMode = "EditMode";
        private const string SegConnectorData = "ConnectorData";

        public DataItemEditMode EditMode { get; set; } = DataItemEditMode.Write;

        /// <summary>
        /// Guards the read in GetValue and the check-and-assign in SetValue; Serialize, Deserialize
        /// and ChangeConnectorPinDataCount touch Value without taking it.
        /// </summary>
        private object _lockObj = new object();

        #region Constructor 

        internal RecipeItem(string id, string name, Type type) : base(id, name, type, null)
        {
           // Runs after the base constructor has set Type, so the type-specific defaults below
           // apply; a connector item, for example, starts with 5 pins.
           ResetValue();
        }

        internal RecipeItem(XElement xml)
        {
            // If base.Deserialize throws, the error is reported inside Deserialize and the item
            // keeps whatever the implicit base constructor left, rather than the constructor
            // throwing.
            Deserialize(xml);
        }
        #endregion

        #region property
        public string Description { get; set; }
        #endregion

        public override XElement Serialize()
        {
            XElement Node = base.Serialize();
            try
            {
                object outValue = null;
                // The branches are tested in order, so a primitive or string type never reaches
                // the array or fallback branches.
                if (Type.IsPrimitive || Type == typeof(string))
                {
                    outValue = Value;
                }
                else if (Type.IsArray && (Type.GetElementType().IsPrimitive || Type.GetElementType() == typeof(string)))
                {
                    // Each element is written in invariant culture followed by a comma, and the
                    // last comma is cut off below: int[] {1, 2, 3} becomes "1,2,3", and string[]
                    // {"a", null} becomes "a,". A null Value leaves outValue null, and
                    // SetAttributeValue with null removes the attribute.
                    string resultStr = string.Empty;
                    var array = Value as Array;
                    if (array != null)
                    {
                        foreach (var item in array)
                        {
                            resultStr += (item != null ? Convert.ToString(item, CultureInfo.InvariantCulture) : "") + ",";
                        }
                        if (!string.IsNullOrEmpty(resultStr))
                        {
                            resultStr = resultStr.Substring(0,resultStr.Length-1);
                        }
                        outValue = resultStr;
                    }
                } 
                else if (typeof(IConnectorData).IsAssignableFrom(Type))
                {
                    // Connector data is written as a child element rather than an attribute;
                    // Deserialize reads ConnectorData inside ConnectorData, so the connector's own
                    // serialized root is expected to carry that same name.
                    Node.Add(new XElement(SegConnectorData,(Value as IConnectorData).Serialize()));
                }
                else if(typeof(ModulePath) == Type)
                {
                    if (Value is ModulePath)
                    {
                        outValue = (Value as ModulePath)?.Path;
                    }
                }
                else if(typeof(MPAAdjustImageData) == Type)
                {
                    if (Value is MPAAdjustImageData)
                    {
                        // The image data's XML is stored as text inside the attribute; Deserialize
                        // parses it back with XElement.Parse.
                        outValue = (Value as MPAAdjustImageData)?.Serialize().ToString();
                    }
                }
                else
                {
                    outValue = Value;
                }

                // Connector types get no Value attribute, because their data already sits in the
                // child element.
                if (!typeof(IConnectorData).IsAssignableFrom(Type))
                {
                    Node.SetAttributeValue(SegValue, outValue);
                }
               
                Node.SetAttributeValue(SegDescription, Description);
                Node.SetAttributeValue(SegEditMode, EditMode);
            }
            catch(Exception e)
            {
                // After an exception the node is still returned, holding whatever was added before
                // the failure.
                RunningLog.WriteError(VPModule.RECIPE, Name, "0x00600007", e.ToString());
            }
            return Node;
        }

        public override void Deserialize(XElement ele)
        {
            try
            {
                base.Deserialize(ele);
            }
            catch(Exception e)
            {
                // When the base data cannot be read, the user is told and the method stops before
                // reading the description, edit mode or value.
                ServiceManager.Instance.GetService<IMessengerService>().AddMessage(TranslateHelper.Translate("Recipe"), e.Message, MessageType.Error, SenderType.System);
                RunningLog.WriteError(VPModule.RECIPE, Name, "0x00600004", e.ToString());
                return;
            }

            // Description defaults to null and EditMode to Read when the attributes are absent,
            // whereas a newly created item starts as Write.
            Description = XmlHelper.GetAttributeValue(ele, SegDescription, (string)null);
            EditMode = XmlHelper.GetAttributeValue(ele, SegEditMode, DataItemEditMode.Read);

            // Null when the attribute is absent.
            string value = XmlHelper.GetAttributeValue(ele, SegValue, (string)null);
            if (Type.IsPrimitive || Type == typeof(string))
            {
                // A null string converts to null for string items, but Convert.ChangeType throws
                // for a primitive value type, and this method does not catch that.
                Value = Convert.ChangeType(value, Type, CultureInfo.InvariantCulture);
            }
            else if(Type.IsArray && (Type.GetElementType().IsPrimitive || Type.GetElementType() == typeof(string)))
            {
                var type = Type;
                var innerType = Type.GetElementType();
                // With no attribute, Value keeps whatever base.Deserialize set.
                if (value != null)
                {
                    // Array length is one more than the number of commas, so "1,2,3" gives three
                    // elements. An empty attribute gives one empty field, and so a one-element
                    // array holding the default.
                    string[] valueArr = value.Split(',');
                    var array = Activator.CreateInstance(type, valueArr.Length) as Array;
                    var setMethod = type.GetMethod("SetValue", new Type[] { typeof(object), typeof(int) });
                    for (int i = 0; i < array.Length; i++)
                    {
                        try
                        {
                            // Each field is converted on its own, so one bad field does not
                            // discard the rest.
                            setMethod.Invoke(array, new object[] { Convert.ChangeType(valueArr[i], innerType, CultureInfo.InvariantCulture), i });
                        }
                        catch
                        {
                            // A field that fails to convert gets a default instead: an empty
                            // string for string arrays, or a zero-initialized value such as 0 or
                            // false for value types. For int[], "1,x,3" becomes {1, 0, 3}.
                            object defaultValue = null;
                            if (innerType == typeof(string))
                            {
                                defaultValue = string.Empty;
                            }
                            else
                            {
                                defaultValue = Activator.CreateInstance(innerType);
                            }
                            setMethod.Invoke(array, new object[] { defaultValue, i });
                        }
                    }
                    Value = array;
                }
            }
            else if (typeof(IConnectorData).IsAssignableFrom(Type))
            {
                // Always materialized as the concrete ConnectorData, whatever IConnectorData type
                // the item declares.
                IConnectorData connectorData = new ConnectorData();
                connectorData.Deserialize(ele.Element(SegConnectorData).Element(SegConnectorData));
                Value = connectorData;
            }
            else if (typeof(ModulePath) == Type)
            {
                // A missing attribute yields a ModulePath whose Path is null.
                Value = new ModulePath() { Path = value };
            }
            else if(typeof(MPAAdjustImageData)== Type)
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    try
                    {
                        var element = XElement.Parse(value);
                        MPAAdjustImageData mpaAdjustImageData = new MPAAdjustImageData();
                        mpaAdjustImageData.Deserialize(element);
                        Value = mpaAdjustImageData;
                    }
                    catch (Exception e)
                    {
                        // Unparsable text falls back to a fresh default object and logs the
                        // exception.
                        Value= new MPAAdjustImageData();
                        RunningLog.WriteError(VPModule.RECIPE, Name, "0x00600005", e.ToString());
                    }
                }
                else
                {
                    // Blank text also falls back to a default, logging an error with no detail.
                    Value = new MPAAdjustImageData();
                    RunningLog.WriteError(VPModule.RECIPE, Name, "0x00600006", null);
                }
            }
        }

        public IRecipeItem Clone()
        {
            // Because the copy is rebuilt from XML, reference values such as connector data become
            // new instances, and any parse fallbacks from Deserialize apply to the clone as well.
            return new RecipeItem(Serialize());
        }

        public override void ChangeType(Type newType)
        {
            if (newType == null)
            {
                RunningLog.WriteError(VPModule.RECIPE, Name, "0x00600003", null);
                // The error is logged before the exception leaves the method.
                throw new ArgumentNullException("newType");
            }
            if (Type == newType)
            {
                // Setting the same type keeps the current description, edit mode and value
                // untouched.
                return;
            }

            var origType = Type;
            Type = newType;
            // A real type change discards the description and value, resets the edit mode to
            // Write, and only then notifies listeners with the old and new types.
            Description = string.Empty;
            EditMode = DataItemEditMode.Write;
            ResetValue();
            NotifyDataItemChanged(this, DataItemChangeMode.TypeChanged, origType, newType);
        }

        public override string GetParentId()
        {
            // Drops the last two underscore-separated parts: "A_B_C_D" gives "A_B". For "A_B" or
            // "A" the result is "".
            var items = Id.Split('_');
            return string.Join("_", items.Take(items.Length - 2).ToArray());
        }

        public override string GetSubId()
        {
            var items = Id.Split('_');
            // Keeps the last two parts: "A_B_C_D" gives "C_D", and "A" gives "A".
            return string.Join("_", items.Skip(items.Length - 2).ToArray());
        }

        public override object GetValue()
        {
            lock (_lockObj)
            {
                return Value;
            }
        }
        public override bool SetValue(object value, bool isManual = false)
        {
            try
            {
                lock (_lockObj)
                {
                    bool checkRes = CheckValue(value);
                    if (checkRes)
                    {
                        // This compares object references, so a boxed number equal to the current
                        // one still counts as a change and is notified.
                        if (Value == value)
                        {
                            return true;
                        }

                        var origValue = Value;
                        Value = value;
                        if (isManual)
                        {
                            bool change = false;
                            try
                            {
                                // A manual edit is logged only when the string forms differ; if
                                // ToString throws, the change is not logged.
                                change = origValue?.ToString() != Value?.ToString();
                            }
                            catch { }
                            if (change)
                            {
                                WriteUserOperationLog(TranslateHelper.Translate("Recipe"), TranslateHelper.Translate("Recipe.SetRecipeItemValue"), origValue, Value);
                            }
                        }
                        // The notification is raised while the lock is still held and receives the
                        // incoming value as the new value.
                        NotifyDataItemChanged(this, DataItemChangeMode.ValueChanged, origValue, value);
                    }
                    else
                    {
                        // A rejected value leaves Value unchanged and returns false.
                        RunningLog.WriteError(VPModule.RECIPE, Name, "0x00600002", null);
                    }
                    return checkRes;
                }
            }
            catch(Exception e)
            {
                // Any exception thrown after the assignment, including from the operation log or
                // the notification, also returns false even though Value was already replaced.
                RunningLog.WriteError(VPModule.RECIPE, Name, "0x00600001", e.ToString());
                return false;
            }

        }

        public override void ResetValue()
        {
            // Defaults go through SetValue, so a reset also raises ValueChanged when the new
            // object differs from the current one.
            if (typeof(IConnectorData).IsAssignableFrom(Type))
            {
                var connectData = new ConnectorData();
                connectData.InitializePins(5);
                SetValue(connectData);
                return;
            }
            else if(typeof(ModulePath) == Type)
            {
                SetValue(new ModulePath());
                return;
            }
            else if(typeof(MPAAdjustImageData) == Type)
            {
                SetValue(new MPAAdjustImageData());
                return;
            }
            base.ResetValue();
        }

        public bool CheckValue(object value)
        {
            if (value == null)
            {
                // Null is accepted only for reference types: a string item accepts it, and an int
                // item rejects it.
                return !Type.IsValueType;
            }
            // Instances of derived or implementing types are accepted as well as the exact type.
            return value.GetType() == Type || Type.IsAssignableFrom(value.GetType());
        }
        public void ChangeConnectorPinDataCount(int count)
        {
            if (typeof(IConnectorData).IsAssignableFrom(Type))
            {
                var connectData = Value as IConnectorData;
                // InitializePins is called only for connector items whose pin count differs from
                // count; a null Value is ignored, and the lock is not taken here.
                if (connectData != null && connectData.Pins.Count != count)
                {
                    connectData.InitializePins(count);
                }
            }
        }
    }
}

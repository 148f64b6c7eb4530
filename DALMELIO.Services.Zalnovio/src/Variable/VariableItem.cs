/*
 * Writable variable with a declared Type, a current Value, a DefaultValue and an optional
 * definition that limits accepted values. GetValue and SetValue share one lock. SetValue converts
 * input to Type where needed, refuses null for non-nullable types, may log manual changes and ends
 * with a ValueChanged notification. Serialize and Deserialize store scalars as text and arrays of
 * primitives or strings as comma-joined text, both in invariant culture. CheckValue tests a
 * candidate value: first a pattern per type, then the definition, which is a regex for string and
 * char and a range such as "<=100&&>=0" for numbers.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Variable;
using System.Text.RegularExpressions;

namespace DALMELIO.Services.Zalnovio.Variable
{
    /// <summary>
    /// 变量数据项
    /// </summary>
    public class VariableItem : DataItem, IVariableItem
    {
        /// <summary>
        /// 本节点节点名
        /// </summary>
        public const string SegVariableItem = "VariableItem";

        /// <summary>
        /// Attribute names shared by Serialize and Deserialize. Changing one means XML written with
        /// the other name no longer loads into that field.
        /// </summary>
        private const string SegName = "Name";
        private const string SegId = "Id";
        private const string SegType = "Type";
        private const string SegValue = "Value";
        private const string SegDefinition = "Definition";
        private const string SegDescription = "Description";
        private const string SegDefaultValue = "DefaultValue";
        private const string SegRevertToDefaultValue = "RevertToDefaultValue";
        private const string SegEditMode = "EditMode";
        /// <summary>
        /// Returned by GetParentId, and also used as the translation key for message and log
        /// titles.
        /// </summary>
        private const string SegParentId = "Variable";

        /// <summary>
        /// 是否保存上一次的图片
        /// </summary>
        private static bool _isSnapCacheImage;
        /// <summary>
        /// Reads FactoryDebug/IsSnapCacheImage once per process. Only the exact text "1" enables
        /// the image tracking in SetValue; the default "0" leaves it off.
        /// </summary>
        static VariableItem()
        {
            _isSnapCacheImage = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "0") == "1";
        }

        /// <summary>
        /// Shared by GetValue and SetValue, so a read waits until a running set, including its
        /// image tracking and notification, has finished.
        /// </summary>
        private object _lockObj = new object();

        /// <summary>
        /// 变量编辑状态
        /// </summary>
        public DataItemEditMode EditMode { get; set; } = DataItemEditMode.Write;

        /// <summary>
        /// 构造函数
        /// </summary>
        public VariableItem(string id, string name, Type type)
            : base(id, name, type, null)
        {
            // ResetValue fills DefaultValue from the type before the base reset runs.
            this.ResetValue();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public VariableItem(XElement xml)
        {
            // All state is filled by Deserialize. If its base part fails, the rest is skipped and
            // the error is reported, not thrown.
            Deserialize(xml);
        }

        #region IVariableItem

        public string Definition { get; set; }

        public string Description { get; set; }

        public object DefaultValue { get; set; }

        /// <summary>
        /// When true, Deserialize takes Value from DefaultValue and ignores the saved Value
        /// attribute.
        /// </summary>
        public bool RevertToDefaultValue { get; set; }

        /// <summary>
        /// Only primitive, string and arrays of those get Value and DefaultValue attributes. For
        /// any other type both stay null, and SetAttributeValue with null writes no attribute.
        /// Exceptions are logged, and the partly filled element is still returned.
        /// </summary>
        public override XElement Serialize()
        {
            XElement element = base.Serialize();
            try
            {
                // 重写默认值、当前值的序列化操作，避免因 \0 空内容数据导致无法保存进行的处理
                object realValue = null;
                object realDefalutValue = null;
                if (Type.IsPrimitive || Type == typeof(string))
                {
                    // Only the current string value has \0 removed; a string default is written
                    // unchanged.
                    realValue = Value is string v ? v.Replace("\0", string.Empty) : Value;
                    realDefalutValue = DefaultValue;
                }
                else if (Type.IsArray)
                {
                    // 当前值为数组，则以英文逗号作为分隔符将数据依次组成字符串，然后保存XML文件
                    if (Type.GetElementType().IsPrimitive || Type.GetElementType() == typeof(string))
                    {
                        // Example: int[] {1, 2, 3} becomes "1,2,3" and double[] {1.5, 2} becomes
                        // "1.5,2". A null item becomes an empty field, so {"a", null} becomes
                        // "a,". An empty array writes an empty attribute.
                        string valueStr = string.Empty;
                        // A value that is not an Array, such as null, leaves realValue null, so no
                        // Value attribute is written.
                        if (Value is Array valueArray)
                        {
                            foreach (var item in valueArray)
                            {
                                valueStr += (item != null ? System.Convert.ToString(item, CultureInfo.InvariantCulture) : "") + ",";
                            }
                            if (!string.IsNullOrEmpty(valueStr))
                            {
                                // Drops the comma appended after the last item.
                                valueStr = valueStr.Substring(0, valueStr.Length - 1);
                            }
                            realValue = valueStr;
                        }
                        if (DefaultValue is Array valueDefaultArray)
                        {
                            // valueStr still holds the joined current value, so it must be cleared
                            // before joining the default.
                            valueStr = string.Empty;
                            foreach (var item in valueDefaultArray)
                            {
                                valueStr += (item != null ? System.Convert.ToString(item, CultureInfo.InvariantCulture) : "") + ",";
                            }
                            if (!string.IsNullOrEmpty(valueStr))
                            {
                                valueStr = valueStr.Substring(0, valueStr.Length - 1);
                            }
                            realDefalutValue = valueStr;
                        }
                    }
                }
                element.SetAttributeValue(SegDefaultValue, realDefalutValue);
                element.SetAttributeValue(SegValue, realValue);
                element.SetAttributeValue(SegRevertToDefaultValue, RevertToDefaultValue);
                element.SetAttributeValue(SegDefinition, Definition);
                element.SetAttributeValue(SegDescription, Description);
                // EditMode is written as its enum name and RevertToDefaultValue as true or false.
                element.SetAttributeValue(SegEditMode, EditMode);
            }
            catch (Exception ex)
            {
                // Failures are logged rather than thrown, so a caller saving many variables still
                // receives an element for this one.
                RunningLog.WriteError(VPModule.Base, this.Name, "0x00500007", ex.ToString());
            }
            return element;
        }

        /// <summary>
        /// Loads in two stages. A failure in the base part is shown to the user through the
        /// messenger service, logged, and ends the load. A failure while reading the typed values
        /// is only logged, which keeps whatever was assigned before the exception.
        /// </summary>
        public override void Deserialize(XElement ele)
        {
            try
            {
                base.Deserialize(ele);
            }
            catch (Exception ex)
            {
                ServiceManager.Instance.GetService<IMessengerService>().AddMessage(
                                    TranslateHelper.Translate(SegParentId),
                                    ex.Message, MessageType.Error, SenderType.System);
                RunningLog.WriteError(VPModule.Base, this.Name, "0x00500008", ex.ToString());
                return;
            }
            try
            {
                Description = XmlHelper.GetAttributeValue<string>(ele, SegDescription, string.Empty);
                // A missing EditMode loads as Read, while new and retyped variables get
                // Write.
                EditMode = XmlHelper.GetAttributeValue<DataItemEditMode>(ele, SegEditMode, DataItemEditMode.Read);
                RevertToDefaultValue = XmlHelper.GetAttributeValue<bool>(ele, SegRevertToDefaultValue, false);
                Definition = XmlHelper.GetAttributeValue<string>(ele, SegDefinition, string.Empty);
                // Both values are read as raw text and converted below only for primitive, string
                // and array-of-those types. Other types keep whatever Value they already had.
                string curValue = XmlHelper.GetAttributeValue<string>(ele, SegValue, null);
                string defaultValue = XmlHelper.GetAttributeValue<string>(ele, SegDefaultValue, null);
                if (Type.IsPrimitive || Type == typeof(string))
                {
                    if (!string.IsNullOrEmpty(defaultValue))
                    {
                        // Conversion uses invariant culture, so "1.5" reads as 1.5 for a double on
                        // any machine. An empty or missing default leaves DefaultValue unchanged.
                        DefaultValue = System.Convert.ChangeType(defaultValue, Type, CultureInfo.InvariantCulture);
                    }

                    if (RevertToDefaultValue)
                    {
                        // With revert on, the saved Value is ignored and Value takes DefaultValue,
                        // even when DefaultValue was not updated because the attribute was empty.
                        Value = DefaultValue; 
                    }
                    else
                    {
                        // Blank text leaves Value unchanged, so a whitespace-only saved string is
                        // not restored.
                        if (!string.IsNullOrWhiteSpace(curValue))
                        {
                            Value = System.Convert.ChangeType(curValue, Type, CultureInfo.InvariantCulture);
                        }
                    }
                }
                else if (Type.IsArray)
                {
                    if (Type.GetElementType().IsPrimitive || Type.GetElementType() == typeof(string))
                    {
                        // 将保存为以英文逗号作为分隔符的字符串数字转换为Array类型数据
                        if (!string.IsNullOrEmpty(defaultValue))
                        {
                            // Example for int[]: "1,x,3" gives a new int[3]. "x" fails to convert,
                            // so the catch stores default(int), giving {1, 0, 3}. String elements
                            // fall back to the empty string, since Activator cannot create a
                            // string without arguments.
                            string[] adefaultValue = defaultValue.Split(',');
                            var typeDefault = Type;
                            var typeElementDefault = typeDefault.GetElementType();
                            Array adt = Activator.CreateInstance(typeDefault, new object[] { adefaultValue.Length }) as Array;
                            // This is Array's own SetValue(object, int), called by reflection so
                            // the element type need not be known when compiling.
                            var Methoddefaut = typeDefault.GetMethod("SetValue", new Type[] { typeof(object), typeof(int) });
                            for (int i = 0; i < adt.Length; i++)
                            {
                                try
                                {
                                    Methoddefaut.Invoke(adt, new object[] { System.Convert.ChangeType(adefaultValue[i], typeElementDefault, CultureInfo.InvariantCulture), i });
                                }
                                catch
                                {
                                    object def = null;
                                    if (typeElementDefault == typeof(string))
                                    {
                                        def = string.Empty;
                                    }
                                    else
                                    {
                                        def = Activator.CreateInstance(typeElementDefault);
                                    }

                                    Methoddefaut.Invoke(adt, new object[] { def, i });
                                }
                            }
                            DefaultValue = adt;
                        }

                        if (RevertToDefaultValue)
                        {
                            // The default text is parsed again into a separate array, so Value and
                            // DefaultValue are distinct array instances. Empty fields are skipped
                            // and keep the element default ("1,,3" gives {1, 0, 3}). A field that
                            // fails to convert has no per-item catch here, so it falls to the
                            // outer catch and Value stays unchanged. An empty default also leaves
                            // Value unchanged.
                            if (!string.IsNullOrEmpty(defaultValue))
                            {
                                string[] adefaultValue = defaultValue.Split(',');
                                var typeDefault = Type;
                                var typeElementDefault = typeDefault.GetElementType();
                                Array adt = Activator.CreateInstance(typeDefault, new object[] { adefaultValue.Length }) as Array;
                                var Methoddefaut = typeDefault.GetMethod("SetValue", new Type[] { typeof(object), typeof(int) });
                                for (int i = 0; i < adt.Length; i++)
                                {
                                    if (!string.IsNullOrEmpty(adefaultValue[i]))
                                    {
                                        Methoddefaut.Invoke(adt, new object[] { System.Convert.ChangeType(adefaultValue[i], typeElementDefault, CultureInfo.InvariantCulture), i });
                                    }                                    
                                }
                                Value = adt;
                            }

                        }
                        else
                        {
                            // Same per-item fallback as the default array: a field that fails to
                            // convert becomes the element default or an empty string. Blank text
                            // leaves Value unchanged.
                            if (!string.IsNullOrWhiteSpace(curValue))
                            {
                                string[] acurValue = curValue.Split(',');
                                var typeCurr = Type;
                                var typeElementCurr = typeCurr.GetElementType();
                                Array adt = Activator.CreateInstance(typeCurr, new object[] { acurValue.Length }) as Array;
                                var Methodcurr = typeCurr.GetMethod("SetValue", new Type[] { typeof(object), typeof(int) });
                                for (int i = 0; i < adt.Length; i++)
                                {
                                    try
                                    {
                                        Methodcurr.Invoke(adt, new object[] { System.Convert.ChangeType(acurValue[i], typeElementCurr, CultureInfo.InvariantCulture), i });
                                    }
                                    catch
                                    {
                                        object curr = null;
                                        if (typeElementCurr == typeof(string))
                                        {
                                            curr = string.Empty;
                                        }
                                        else
                                        {
                                            curr = Activator.CreateInstance(typeElementCurr);
                                        }

                                        Methodcurr.Invoke(adt, new object[] { curr, i });
                                    }
                                }
                                Value = adt;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here reach only the running log, and the variable stays partly loaded.
                RunningLog.WriteError(VPModule.Base, this.Name, "0x00500009", ex.ToString());
            }
        }

        /// <summary>
        /// Switching type discards everything tied to the old type: the revert flag, description,
        /// definition, default and current value. EditMode goes back to Write. Listeners then get a
        /// TypeChanged notification with both types, and a user operation entry is logged. Passing
        /// the current type does nothing, not even a notification.
        /// </summary>
        public override void ChangeType(Type newType)
        {
            // A null type is logged and then thrown as ArgumentNullException.
            if (newType == null)
            {
                RunningLog.WriteError(VPModule.Base, this.Name, "0x0050000A", null);
                throw new ArgumentNullException("newType");
            }
            if (this.Type == newType)
            {
                return;
            }
            Type oldType = Type;
            // 更改类型时，一定要重置默认值和值
            this.Type = newType;
            RevertToDefaultValue = false;
            Description = string.Empty;
            Definition = string.Empty;
            EditMode = DataItemEditMode.Write;
            this.ResetValue();
            NotifyDataItemChanged(this, DataItemChangeMode.TypeChanged, oldType, newType);
            WriteUserOperationLog(
                TranslateHelper.Translate(SegParentId), TranslateHelper.Translate("Variable.ChangeVariableType"),
                oldType, newType);
        }

        /// <summary>
        /// 设置定义域
        /// </summary>
        /// <param name="definition">定义域</param>
        /// <returns>设置是否成功</returns>
        public bool SetDefinition(string definition)
        {
            // An empty definition always passes. For int, uint and double it must match the range
            // syntax, e.g. "<=100&&>=0".
            if (CheckDefinitionFormat(definition, this.Type))
            {
                this.Definition = definition;
                return true;
            }
            return false;
        }
        #endregion

        #region IDataItem

        /// <summary>
        /// 获取当前值
        /// </summary>
        /// <returns>当前值</returns>
        public override object GetValue()
        {
            // Uses the same lock as SetValue, so a read never runs in the middle of a set.
            lock (_lockObj)
            {
                return this.Value;
            }
        }

        /// <summary>
        /// 设置当前值
        /// </summary>
        /// <param name="value">要设置的值</param>
        /// <param name="isManual">是否人工</param>
        /// <returns>操作是否成功</returns>
        public override bool SetValue(object value, bool isManual = false)
        {
            try
            {
                lock (_lockObj)
                {
                    var imageInUseService = ServiceManager.Instance.GetService<ImageInUseService>();
                    // With tracking on, the image ID of the old value is released before
                    // assignment and the ID of the new value is registered after it. The service
                    // therefore counts only images a variable currently holds.
                    if (_isSnapCacheImage) // 默认不开启图像暂存包去除
                    {
                        if (imageInUseService != null && imageInUseService.GetImageHashCode(this.Value, out int id1))
                        {
                            imageInUseService.Remove(id1);
                        }
                    }

                    object oldValue = this.Value;
                    if (value != null)
                    {
                        // 类型不同的情况，此时需要类型转换
                        object valueChanged = value;
                        try
                        {
                            // Conversion runs only when the value is not already assignable. An
                            // int 5 on a double variable becomes 5.0 and a string "7" on an int
                            // variable becomes 7. "abc" throws in Convert.ChangeType, is logged,
                            // and returns false with Value unchanged.
                            if (!this.Type.IsAssignableFrom(value.GetType()))
                            {
                                valueChanged = System.Convert.ChangeType(value, this.Type);
                            }
                        }
                        catch (Exception ex)
                        {
                            RunningLog.WriteError(VPModule.Base, this.Name, "0x00500001", ex.ToString());
                            return false;
                        }
                        this.Value = valueChanged;
                    }
                    else
                    {
                        // 非空类型不能赋空值
                        if (!this.IsNullable(Type))
                        {
                            // IsNullable is false for Type here, so, for example, an int variable
                            // refuses null while string and int? variables accept it.
                            RunningLog.WriteError(VPModule.Base, this.Name, "0x00500002", null);
                            return false;
                        }
                        this.Value = null;
                    }

                    // The new value's image is registered only after the assignment succeeded.
                    if (_isSnapCacheImage) // 默认不开启图像暂存包去除
                    {
                        if (imageInUseService != null && imageInUseService.GetImageHashCode(this.Value, out int id2))
                        {
                            imageInUseService.Add(id2);
                        }
                    }

                    // 值改变以后，通知值改变
                    if (isManual)
                    {
                        // Manual changes are logged only when the text forms differ, so setting 5
                        // over 5 writes no entry. A ToString failure counts as no change.
                        bool isChange = false;
                        try
                        {
                            isChange = oldValue?.ToString() != this.Value?.ToString();
                        }
                        catch { }

                        if (isChange)
                        {
                            WriteUserOperationLog(
                                TranslateHelper.Translate(SegParentId), TranslateHelper.Translate("Variable.SetVariableValue"),
                                oldValue, this.Value);
                        }
                    }

                    // Fires on every successful set, including automatic sets and sets that
                    // changed nothing.
                    NotifyDataItemChanged(this, DataItemChangeMode.ValueChanged, oldValue, this.Value);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as one from the image service, is logged and reported as
                // false.
                RunningLog.WriteError(VPModule.Base, this.Name, "0x00500003", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 重置当前值为默认值
        /// </summary>
        public override void ResetValue()
        {
            try
            {
                // A variable without a Type is left as it is.
                if (this.Type == null)
                {
                    return;
                }

                // DefaultValue is chosen from Type: empty string for string, a backslash for char,
                // the default instance for other value types (0 for int, false for bool), and null
                // for reference types. Only then does base.ResetValue run. Exceptions are
                // swallowed.
                if (this.Type == typeof(string))
                {
                    this.DefaultValue = string.Empty;
                }
                else if (this.Type == typeof(char))
                {
                    this.DefaultValue = '\\';
                }
                else if (this.Type.IsValueType)
                {
                    this.DefaultValue = Activator.CreateInstance(Type);
                }
                else
                {
                    this.DefaultValue = null;
                }
                base.ResetValue();
            }
            catch
            {
                return;
            }
        }
        #endregion

        /// <summary>
        /// 设置默认值
        /// </summary>
        /// <param name="value">默认值</param>
        /// <returns>设置是否成功</returns>
        public bool SetDefaultValue(object value)
        {
            try
            {
                object oldValue = this.DefaultValue;
                if (value != null)
                {
                    // 类型不同的情况，此时需要类型转换
                    object valueChanged = value;
                    // Unlike SetValue, conversion is tried whenever the runtime type differs at
                    // all, so a value of a derived type also goes through Convert.ChangeType. Only
                    // DefaultValue changes; Value is untouched and no ValueChanged notification is
                    // raised.
                    if (value.GetType() != this.Type)
                    {
                        try
                        {
                            valueChanged = System.Convert.ChangeType(value, this.Type);
                        }
                        catch (Exception ex)
                        {
                            RunningLog.WriteError(VPModule.Base, this.Name, "0x00500004", ex.ToString());
                            return false;
                        }
                    }
                    this.DefaultValue = valueChanged;
                }
                else
                {
                    // 非空类型不能赋空值
                    if (!this.IsNullable(Type))
                    {
                        RunningLog.WriteError(VPModule.Base, this.Name, "0x00500005", null);
                        return false;
                    }
                    this.DefaultValue = null;
                }
                // Logged on every success, even when the default did not change.
                WriteUserOperationLog(
                    TranslateHelper.Translate(SegParentId), TranslateHelper.Translate("Variable.SetVariableDefaultValue"),
                    oldValue, this.DefaultValue);
                return true;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.Base, this.Name, "0x00500006", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 克隆本变量
        /// </summary>
        /// <returns></returns>
        public IVariableItem Clone()
        {
            // The constructor's ResetValue runs first, and then the initializer overwrites each
            // field with this variable's values. These are reference assignments, so an array
            // Value or DefaultValue is shared with the source.
            VariableItem v = new VariableItem(this.Id, this.Name, this.Type)
            {
                DefaultValue = this.DefaultValue,
                Value = this.Value,
                Definition = this.Definition,
                Description = this.Description,
                RevertToDefaultValue = this.RevertToDefaultValue,
                EditMode = this.EditMode,
            };
            return v;
        }

        /// <summary>
        /// 获取父节点标识
        /// </summary>
        /// <returns></returns>
        public override string GetParentId()
        {
            // Every variable reports the fixed parent ID "Variable" and uses its own Id as sub ID.
            return SegParentId;
        }

        public override string GetSubId()
        {
            return this.Id;
        }

        /// <summary>
        /// 检查是否满足定义域
        /// </summary>
        /// <param name="value">要检查的值</param>
        /// <returns>检查结果</returns>
        public bool CheckValue(object value)
        {
            try
            {
                // Each type has its own check, and bool and types without a branch always pass.
                // Exceptions from the checks, such as an invalid regex in Definition, are rethrown
                // wrapped in VPException.
                bool isRight = true;
                if (this.Type == typeof(short))
                {
                    // Signed integer types need an optionally signed digit string and unsigned
                    // types plain digits, so "-5" fails for ushort before any range check.
                    isRight = this.CheckNumericalValue<short>(value, @"^-?\d+$");
                }
                else if (this.Type == typeof(int))
                {
                    isRight = this.CheckNumericalValue<int>(value, @"^-?\d+$");
                }
                else if (this.Type == typeof(ushort))
                {
                    isRight = this.CheckNumericalValue<ushort>(value, @"^\d+$");
                }
                else if (this.Type == typeof(uint))
                {
                    isRight = this.CheckNumericalValue<uint>(value, @"^\d+$");
                }
                else if (this.Type == typeof(double))
                {
                    // Double accepts plain decimal text such as "-2.5" or exponent form such as
                    // "1.5e3". Text such as "NaN" or "1," fails both patterns.
                    isRight = this.CheckNumericalValue<double>(value, @"^[-+]?\d+(\.\d+)?$")
                        || this.CheckNumericalValue<double>(value, @"^[+-]?((\d+\.?\d*)|(\.\d+))[Ee][+-]?\d+$");
                }
                else if (this.Type == typeof(string))
                {
                    // Definition is used as a regular expression. IsMatch finds a match anywhere
                    // unless the pattern is anchored. An empty definition or a null value passes.
                    if (string.IsNullOrEmpty(this.Definition) || value == null)
                    {
                        return true;
                    }
                    // 判断是否符合正则表达式
                    Regex r = new Regex(Definition);
                    isRight = r.IsMatch(value.ToString());
                }
                else if (this.Type == typeof(char))
                {
                    // 字符串长度判断
                    if (value != null)
                    {
                        // A char value is first turned into text, and more than one character
                        // fails whatever the definition says.
                        if (((string)Convert.ChangeType(value, typeof(string))).Length > 1)
                        {
                            return false;
                        }
                    }
                    if (string.IsNullOrEmpty(this.Definition) || value == null)
                    {
                        return true;
                    }
                    // 判断是否符合正则表达式
                    Regex r = new Regex(Definition);
                    isRight = r.IsMatch((string)Convert.ChangeType(value, typeof(string)));
                }
                else if (this.Type == typeof(bool))
                {
                    return true;
                }
                else if (this.Type == typeof(byte))
                {
                    // The pattern accepts 0 to 255 without leading zeros: "255" passes, "256" and
                    // "007" fail.
                    isRight = this.CheckNumericalValue<byte>(value, 
                        "^(([0-9]|([1-9]\\d)|(1\\d\\d)|(2([0-4]\\d|5[0-5]))))$");
                }
                else
                {
                    isRight = true;
                }
                return isRight;
            }
            catch (Exception ex)
            {
                throw new VPException(TranslateHelper.Translate($"CheckValueFailed"), ex);
            }
        }

        /// <summary>
        /// Three gates: the text form must match the type's pattern, and Convert.ChangeType to T
        /// must succeed, which rejects overflow such as "70000" for short. Then the value must
        /// satisfy the parsed definition. A conversion or comparison failure returns false instead
        /// of throwing.
        /// </summary>
        private bool CheckNumericalValue<T>(object value, string regex)
        {
            bool isRight = true;
            if (value != null && Regex.IsMatch(value.ToString(), regex))
            {
                try
                {
                    System.Convert.ChangeType(value, typeof(T));
                    // An empty definition parses to no bounds, and CompareNum then returns true,
                    // so empty and null definitions both let any convertible value pass.
                    if (this.Definition != null)
                    {
                        var list = new List<NumericDefinition>();
                        int rela = 0;
                        ExtractNumericalDefinition(this.Definition, ref list, ref rela);
                        // Example: "<=100&&>=0" gives bounds <=100 and >=0 with rela 1, so 50
                        // passes and 150 fails. "<0||>10" gives rela -1, so 20 passes and 5 fails.
                        isRight = CompareNum(Convert.ToDouble(value), list, rela);
                    }
                }
                catch
                {
                    isRight = false;
                }
            }
            else
            {
                isRight = false;
            }
            return isRight;
        }

        /// <summary>
        /// 检查定义域格式是否符合要求
        /// </summary>
        /// <param name="def">定义域</param>
        /// <param name="type">变量类型</param>
        /// <returns>检查结果</returns>
        public bool CheckDefinitionFormat(string def, Type type)
        {
            // Only int, uint and double definitions are checked against the range syntax. Other
            // types, including short, ushort and byte, accept any text here, and string
            // definitions are not checked as regexes.
            try
            {
                if (def == null || def == "")
                {
                    return true;
                }
                bool isRight = true;
                if (type == typeof(int) || type == typeof(uint) || type == typeof(double))
                {
                    // One bound starting with < or >, optionally followed by &&> or ||> and a
                    // second bound that must use >. For example, "<=100&&>=0" and "<0||>10" match,
                    // but ">=0&&<=100" does not.
                    Regex r = new Regex(@"^(\<|\>)(=)?[-+]?\d+(\.\d+)?(&&\>(=)?"
                                            + @"[-+]?\d+(\.\d+)?)?(\|\|\>(=)?[-+]?\d+(\.\d+)?)?$");
                    isRight = r.IsMatch(def);
                }
                return isRight;
            }
            catch (Exception ex)
            {
                throw new VPException(TranslateHelper.Translate($"CheckDefinitionFormatFailed"), ex);
            }
        }

        /// <summary>
        /// 解析定义域
        /// </summary>
        /// <param name="def">定义域</param>
        /// <param name="value">返回的定义域列表</param>
        /// <param name="rela">返回的定义域间与或逻辑（与：1；或：-1）</param>
        /// <returns>解析结果</returns>
        private void ExtractNumericalDefinition(string def, ref List<NumericDefinition> value, ref int rela)
        {
            // Takes only the first "<" bound and the first ">" bound found anywhere in the text,
            // so at most two entries come out. The relation comes from whether "&&" or "||"
            // appears, and "&&" wins if both do.
            string lowerNumAndEqual = @"\<(=)?[-+]?\d+(\.\d+)?";
            string upperNumAndEqual = @"\>(=)?[-+]?\d+(\.\d+)?";
            // Pulls the signed number out of a matched bound, e.g. "<=100" gives 100.
            Regex getNum = new Regex(@"[-+]?\d+(\.\d+)?");

            Regex rlowerNumAndEqual = new Regex(lowerNumAndEqual);
            string substr = rlowerNumAndEqual.Match(def).ToString();
            if (substr.Length > 0)
            {
                NumericDefinition nd = new NumericDefinition()
                {
                    Value = (double)Convert.ChangeType(getNum.Match(substr).ToString(), typeof(double))
                };
                if (substr.Contains("<="))
                {
                    nd.ComparisonSymbol = "<=";
                }
                else
                {
                    nd.ComparisonSymbol = "<";
                }
                value.Add(nd);
            }

            Regex rupperNumAndEqual = new Regex(upperNumAndEqual);
            substr = rupperNumAndEqual.Match(def).ToString();
            if (substr.Length > 0)
            {
                NumericDefinition nd = new NumericDefinition()
                {
                    Value = (double)Convert.ChangeType(getNum.Match(substr).ToString(), typeof(double))
                };
                if (substr.Contains(">="))
                {
                    nd.ComparisonSymbol = ">=";
                }
                else
                {
                    nd.ComparisonSymbol = ">";
                }
                value.Add(nd);
            }

            if (def.Contains("&&"))
            {
                rela = 1;
            }
            else if (def.Contains("||"))
            {
                rela = -1;
            }
            else
            {
                rela = 0;
            }
        }

        /// <summary>
        /// 比较值是否符合定义列表和定义关系
        /// </summary>
        /// <param name="value">要比较的值</param>
        /// <param name="list">定义列表</param>
        /// <param name="rela">定义间的与或关系</param>
        /// <returns>比较结果</returns>
        private bool CompareNum(double value, List<NumericDefinition> list, int rela)
        {
            // With rela 1 every bound must hold and an empty list passes. With rela -1 at least
            // one must hold and an empty list fails. With 0 the first bound decides, or the result
            // is true when there is none. Example: ">5" alone gives one entry and rela 0, so 7
            // passes and 3 fails.
            try
            {
                List<bool> comValue = new List<bool>();
                foreach (NumericDefinition ndef in list)
                {
                    if (">=" == ndef.ComparisonSymbol)
                    {
                        bool temp = value.CompareTo(ndef.Value) >= 0 ? true : false;
                        comValue.Add(temp);
                    }
                    else if (">" == ndef.ComparisonSymbol)
                    {
                        bool temp = value.CompareTo(ndef.Value) > 0 ? true : false;
                        comValue.Add(temp);
                    }
                    else if ("<=" == ndef.ComparisonSymbol)
                    {
                        bool temp = value.CompareTo(ndef.Value) <= 0 ? true : false;
                        comValue.Add(temp);
                    }
                    else if ("<" == ndef.ComparisonSymbol)
                    {
                        bool temp = value.CompareTo(ndef.Value) < 0 ? true : false;
                        comValue.Add(temp);
                    }
                }

                if (rela > 0)
                {
                    if (comValue.Where(x => !x).Count() == 0)
                    {
                        return true;
                    }
                    return false;
                }
                else if (rela < 0)
                {
                    if (comValue.Where(x => x).Count() > 0)
                    {
                        return true;
                    }
                    return false;
                }
                if (comValue.Count > 0)
                {
                    return comValue[0];
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new VPException(TranslateHelper.Translate($"CompareNumFailed"), ex);
            }
        }

        /// <summary>
        /// 判断类型是否是可空类型
        /// </summary>
        /// <param name="type">要判断的类型</param>
        /// <returns>判断结果</returns>
        private bool IsNullable(Type type)
        {
            // Reference types, interfaces and Nullable<T> count as nullable: string and int? do,
            // int and DateTime do not.
            return type.IsClass || type.IsInterface || Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>
        /// 数值定义
        /// </summary>
        private struct NumericDefinition
        {
            /// <summary>
            /// One parsed bound. ComparisonSymbol is one of &lt;, &lt;=, &gt; or &gt;=, set only by
            /// ExtractNumericalDefinition.
            /// </summary>
            public string ComparisonSymbol;
            public double Value;
        }
    }
}

/*
 * Provides the shared behaviour of one collection operation inside a collection tool atom: each
 * item owns a parameter set built by its subclass, resolves parameter values, runs its operation
 * and keeps the result for later items. Execute checks the parameters, retypes the atom output
 * item and calls OnExecute, then stores Result and OutputValue even when a step fails. Later items
 * read that stored OutputValue when a reference value begins with "@" and names an earlier item.
 * The Name and IsOutput setters keep a matching entry in the atom's output items in step.
 * Serialize and Deserialize round-trip the item through XML, and the Clone overrides use them to
 * copy items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public abstract class CollectiveOperationItemBase : ICollectiveOperationItem
    {
        private bool _isOutput;
        /// <summary>
        /// Backing field for Name; Clone_ChangeInfo writes it directly so that it skips the rename
        /// the Name setter would do.
        /// </summary>
        private string _name;

        #region Members

        /// <summary>
        /// Element name of the XML root that Serialize writes.
        /// </summary>
        public const string SegCollectiveOperationItem = "CollectiveOperationItem";

        /// <summary>
        /// The exact element types that GetListElementType accepts. The comparison is by equality,
        /// so a subclass of ResultDataSystemBase, or any other type such as DateTime, gives null.
        /// </summary>
        private readonly static List<Type> mFilterTypes = new List<Type>()
        {
            typeof(byte),
            typeof(short),typeof(ushort),
            typeof(int),typeof(uint),
            typeof(long),typeof(ulong),
            typeof(double),typeof(float),
            typeof(string), typeof(char),
            typeof(bool),
            typeof(ResultDataSystemBase)
        };

        #endregion
        /// <summary>
        /// Subclasses return whether every referenced parameter item they use is valid in
        /// AtomSetting.
        /// </summary>
        public abstract bool CheckValid();

        public string Id { get; set; }
        /// <summary>
        /// Stores the new name first, then looks up the output item under the old name and renames
        /// it, so renaming "A" to "B" turns output item "A" into "B". A null or empty old name
        /// matches nothing, so nothing is renamed.
        /// </summary>
        public string Name { get => _name;
            set { var oldName = _name;
                _name =value;
                var item = GetOutputItem(oldName);
                if (item != null)
                {
                    AtomSetting.Atom.RenameOutputItem(item.Id,value);
                }
            }
        }
        public int Sequence { get; set; }
        public string Description { get; set; } = string.Empty;
        /// <summary>
        /// Setting true adds an output item named after _name, typed by GetOutputValueType, unless
        /// one already exists. Setting false removes the existing item. Setting the same value
        /// again changes nothing.
        /// </summary>
        public bool IsOutput
        {
            get => _isOutput;
            set
            {
                _isOutput = value;
                var item = GetOutputItem(_name);
                if (value)
                {
                    if (item == null)
                    {
                        var type = GetOutputValueType();
                        AtomSetting.Atom.AddOutputItem(_name, true, type, null);
                    }
                }
                else
                {
                    if (item != null)
                    {
                        AtomSetting.Atom.RemoveOutputItem(item.Id);
                    }
                }
            }
        }
        /// <summary>
        /// Set once by the constructor and written as the "Method" attribute; Deserialize does not
        /// read it back.
        /// </summary>
        public CollectiveOperationMethodEnums Method { get; }
        /// <summary>
        /// Holds the value from the last Execute, or null after a failed check or an exception.
        /// Later items fetch it through "@" references.
        /// </summary>
        public object OutputValue { get; set; }
        public ICollectiveOperationParameter OperationParameter { get; protected set; }
        public AtomCollectionToolSetting AtomSetting { get; }
        public StringOperationResultEnum Result { get; private set; }

        /// <summary>
        /// CreateParameter is called from here, before the subclass constructor body runs, so
        /// overrides may use only the setting and the this reference they are given.
        /// </summary>
        public CollectiveOperationItemBase(AtomCollectionToolSetting atomSetting, CollectiveOperationMethodEnums method)
        {
            AtomSetting = atomSetting;
            Method = method;
            OperationParameter = CreateParameter(atomSetting);
        }
        /// <summary>
        /// 执行算子运算
        /// </summary>
        /// <returns></returns>
        public object Execute()
        {
            // Result starts as OK and is replaced by a non-OK check result or by Failed in the
            // catch. The finally block stores it together with the output in every case, so
            // OutputValue is null whenever Result is not OK.
            var result = StringOperationResultEnum.OK;
            object outputValue = null;
            try
            {
                result = OperationParameter.CheckParametersValid();
                if (result != StringOperationResultEnum.OK)
                    return outputValue;
                // Retyping runs only after the check passes and before OnExecute, so the output
                // item already has its array type when the value is produced.
                ChangeOutputType();
                outputValue = OnExecute();
                return outputValue;
            }
            catch (Exception)
            {
                result = StringOperationResultEnum.Failed;
                outputValue = null;
                return outputValue;
            }
            finally
            {
                Result = result;
                OutputValue = outputValue;
            }

        }
        /// <summary>
        /// 根据参数输入项取展示值
        /// </summary>
        /// <param name="parameterItem"></param>
        /// <returns></returns>
        public object GetParameterDisplayValue(IParameterItem parameterItem)
        {
            // Reference parameters show the raw CustomValue of their ref item without resolving
            // it, unlike GetParameterValue.
            if (parameterItem is IRefParameterItem refParameterItem)
            {
                return (refParameterItem.RefItem.CustomValue);
            }
            return parameterItem.Value;
        }
        /// <summary>
        /// 根据参数输入项获取实际的值
        /// </summary>
        /// <param name="parameterItem"></param>
        /// <returns></returns>
        public object GetParameterValue(IParameterItem parameterItem)
        {
            // Reference items are resolved through GetRefParameterOrignalValue; plain items return
            // their stored Value.
            if (parameterItem is IRefParameterItem refParameter)
            {
                return (GetRefParameterOrignalValue(refParameter));
            }
            return parameterItem.Value;
        }
        /// <summary>
        /// 取引用的原始值
        /// </summary>
        /// <param name="refParam"></param>
        /// <returns></returns>
        public object GetRefParameterOrignalValue(IRefParameterItem refParam)
        {
            var refItem = refParam.RefItem;
            // An empty reference string from AtomSetting means the ref item holds a custom value
            // rather than a link to referenced data.
            if (string.IsNullOrEmpty(AtomSetting.GetReference(refItem)))
            {
                var refValStr = (refItem.CustomValue ?? string.Empty).ToString();
                // A custom value starting with "@" names an earlier item. The first item in
                // AtomSetting.Items that has a lower Sequence and a Name equal to the whole
                // string, "@" included, supplies its OutputValue. For an item at Sequence 3
                // holding "@Sum", an item named "@Sum" at Sequence 1 matches, but one at Sequence
                // 4 does not.
                if (!string.IsNullOrEmpty(refValStr) && refValStr.StartsWith("@"))
                {
                    var seq = this.Sequence;
                    var refOutput = AtomSetting.Items.Where(x => x.Sequence < seq).FirstOrDefault(x => x.Name == refValStr);
                    if (refOutput != null)
                    {
                        return refOutput.OutputValue;
                    }
                }
                // With no "@" prefix, or no matching earlier item, the custom value itself is
                // returned.
                return refItem.CustomValue;
            }
            // A non-empty reference is resolved by the atom setting's referenced-data lookup.
            return AtomSetting.Atom.Setting.GetReferencedData(refItem);
        }
        /// <summary>
        /// 获取可转换的参数项的源类型数据转目标类型后的值
        /// </summary>
        /// <param name="parameterItem"></param>
        /// <returns></returns>
        public object GetConvertableParameterFormatValue(IConvertableParameterItem parameterItem)
        {
            // Only linked references are formatted. A ref item without a reference string takes
            // the GetRefParameterOrignalValue path, and non-reference items return their Value
            // through GetParameterValue.
            if (parameterItem is IRefParameterItem refParameter)
            {
                var refItem = refParameter.RefItem;
                var reference = AtomSetting.GetReference(refItem);
                if (string.IsNullOrEmpty(reference))
                {
                    return GetRefParameterOrignalValue(refParameter);
                }
                var referencedDataSrv = ServiceManager.Instance.GetService<IReferencedDataService>();
                var refValue = AtomSetting.Atom.Setting.GetReferencedData(refItem);
                var sourceType = referencedDataSrv.GetSourceType(reference);
                // An unknown source type or a null referenced value yields null rather than a
                // string.
                if (sourceType == null || refValue == null)
                {
                    return null;
                }
                var convertService = ServiceManager.Instance.GetService<ITypeConverterService>();
                // The converter service first maps the source type, then a converter to string is
                // requested. If there is no converter, or it rejects the value, the plain ToString
                // text is returned.
                sourceType = convertService.GetAvailableType(sourceType);
                var convertor = convertService.CreateConverter(sourceType, typeof(string));
                if (convertor == null || convertor.CanConvert(refValue) == false)
                {
                    return refValue.ToString();
                }
                // The parameter's FormatContext controls the string form when its Setting is
                // present; a null Setting passes a null context.
                refValue = convertor.Convert(refValue, parameterItem.Setting?.FormatContext);
                return refValue;

            }
            return GetParameterValue(parameterItem);
        }

        public XElement Serialize()
        {
            // Writes Method, Name, Sequence, IsOutput and Description as attributes and nests the
            // parameter set's own element; Deserialize reads the same shape back.
            var root = new XElement(SegCollectiveOperationItem);
            root.SetAttributeValue("Method", Method);
            root.SetAttributeValue("Name", Name);
            root.SetAttributeValue("Sequence", Sequence);
            root.SetAttributeValue("IsOutput", IsOutput);
            root.SetAttributeValue("Description", Description);
            var seg = OperationParameter.Serialize();
            root.Add(seg);
            return root;
        }

        /// <summary>
        /// Name and IsOutput are assigned through their setters, so loading renames, adds or
        /// removes the atom output item as a side effect. Loading calls OnDeserialize at
        /// the end.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            // Name is assigned before IsOutput because the IsOutput setter looks up the output
            // item by the current name. Swapping the two lines would add or remove the item under
            // the previous name.
            Name = ele.GetAttributeValue("Name", string.Empty);
            // A missing Sequence attribute loads as 0, which places the item before every positive
            // sequence in "@" lookups.
            Sequence = ele.GetAttributeValue("Sequence", 0);
            IsOutput = ele.GetAttributeValue("IsOutput", false);
            Description = ele.GetAttributeValue("Description", string.Empty);
            // The parameter element is found by its name, so the parameter set reads only its own
            // segment.
            var parentEle = ele.Element(CollectiveOperationParameterBase.SegCollectiveOperationParameter);
            OperationParameter.Deserialize(parentEle);
            OnDeserialize(ele);
        }
        /// <summary>
        /// Copies only Description and the parameters and leaves Name, Sequence and IsOutput as
        /// they are, so no output item is renamed, added or removed.
        /// </summary>
        public void DeserializeCopyed(XElement ele)
        {
            Description = ele.GetAttributeValue("Description", string.Empty);
            var parentEle = ele.Element(CollectiveOperationParameterBase.SegCollectiveOperationParameter);
            OperationParameter.Deserialize(parentEle);
            OnDeserialize(ele);
        }

        /// <summary>
        /// 输入参数类型兼容的Type列表
        /// </summary>
        public IList<Type> InputCompatibleTypes
        {
            // A new list is built on each read, so a caller that changes the list does not alter
            // what other callers see.
            get
            {
                return new List<Type>()
                {
                    typeof(List<string>),typeof(List<long>),typeof(List<ulong>),typeof(List<float>),typeof(List<double>),
                    typeof(List<int>),typeof(List<uint>),typeof(List<short>),typeof(List<ushort>),typeof(List<byte>),
                    typeof(List<Char>),typeof(List<bool>),
                    typeof(string[]),typeof(long[]),typeof(ulong[]),typeof(float[]),typeof(double[]),
                    typeof(int[]),typeof(uint[]),typeof(short[]),typeof(ushort[]),typeof(byte[]),typeof(char[]),typeof(bool[]),
                    typeof(IList<string>),typeof(IList<long>),typeof(IList<ulong>),typeof(IList<float>),typeof(IList<double>),
                    typeof(IList<int>),typeof(IList<uint>),typeof(IList<short>),typeof(IList<ushort>),typeof(IList<byte>),typeof(IList<Char>),typeof(IList<bool>),
                    typeof(IList<FAIData>)
                };
            }
        }
        /// <summary>
        /// 获取List、Array、IList类型的元素类型
        /// </summary>
        /// <param name="listType"></param>
        /// <returns></returns>
        public static Type GetListElementType(Type listType)
        {
            // Returns the element type only when it is one of mFilterTypes. List<int> or int[]
            // give int, List<DateTime> gives null, and a type that is not a list gives null.
            Type finalType = null;
            var type = GetElementType(listType);
            if (type != null)
            {
                finalType = mFilterTypes.FirstOrDefault(t => t == type);
            }
            return finalType;
        }
        public static bool TypeIsEnumerable(Type type)
        {
            if (type == null)
            {
                return false;
            }
            // Any IList counts, which includes arrays and List<T>, and IList<T> types count
            // through the generic check. A string is not an IList, so it is treated as a single
            // value.
            return typeof(IList).IsAssignableFrom(type) || type.IsGenericType && type.GetGenericTypeDefinition().IsAssignableFrom(typeof(IList<>));
        }
        public static Type GetElementType(Type listType)
        {
            Type type = null;
            if (TypeIsEnumerable(listType))
            {
                // Arrays report their element type; other list types use their first generic
                // argument, so a non-generic IList such as ArrayList yields null.
                if (listType.IsArray)
                {
                    type = listType.GetElementType();
                }
                else
                {
                    var args = listType.GetGenericArguments();
                    if (args.Length > 0)
                    {
                        type = args[0];
                    }
                }
            }
            return type;
        }
        /// <summary>
        /// 复制时改变的信息
        /// </summary>
        /// <param name="seq"></param>
        /// <param name="name"></param>
        protected void Clone_ChangeInfo(int seq, string name)
        {
            // After Deserialize the clone carries the source's name, so going through the Name
            // setter would rename the source's output item; writing _name directly avoids that.
            // Setting IsOutput afterwards adds an output item for the new name, so "Result"
            // becomes "Copy_Result" with its own output.
            this.Sequence = seq;
            _name = "Copy_" + name;
            this.IsOutput = true;
        }
        /// <summary>
        /// Returns null here; each concrete item overrides it to copy itself at the given sequence.
        /// </summary>
        public virtual IOperationItem Clone(int squence)
        {
            return null;
        }
        #region 方法
        /// <summary>
        /// 根据源类型创建泛型list
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        protected IList CreateGenericList(object list)
        {
            // Builds a new List<T> of the source's element type and copies the items in order, so
            // operations change the copy and never the input; int[] {1, 2, 3} gives List<int> {1,
            // 2, 3}. A type with no element type gives null, and a null source throws on GetType,
            // which Execute reports as Failed.
            IList genericList = null;
            var type = GetElementType(list.GetType());
            if (type != null)
            {
                genericList = Activator.CreateInstance(typeof(List<>).MakeGenericType(type)) as IList;
                if (genericList != null && list is IList iList)
                {
                    foreach (var item in iList)
                    {
                        genericList.Add(item);
                    }
                }
            }
            return genericList;
        }
        /// <summary>
        /// 改变输出类型
        /// </summary>
        protected virtual void ChangeOutputType()
        {
            // Only input-based parameter sets whose Name matches an output item are retyped; for
            // example, an input List<double> makes the output item's type double[]. Element types
            // outside mFilterTypes leave the type as it is, and the type is changed only when it
            // differs.
            if (OperationParameter is ICollectiveOperationInputParameter inputParameter)
            {
                var outputItem = AtomSetting.Atom.OutputItems.GetItemByName(Name);
                if (outputItem != null)
                {
                    var list = CreateGenericList(GetParameterValue(inputParameter.Input) as IList);
                    var listType = list.GetType();
                    var elementType = GetListElementType(listType);
                    if (elementType != null)
                    {
                        var arrayType = elementType.MakeArrayType();
                        if (outputItem.Type != arrayType)
                        {
                            outputItem.ChangeType(arrayType);
                        }
                    }
                }
            }
        }
        protected abstract ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom);
        protected abstract object OnExecute();
        protected virtual void OnDeserialize(XElement ele)
        {}
        protected virtual void OnSerialize(XElement obj)
        {}
        /// <summary>
        /// Type given to a newly added output item when IsOutput is set; ChangeOutputType may later
        /// replace it with an array type during Execute.
        /// </summary>
        protected virtual Type GetOutputValueType()
        {
            return typeof(object);
        }
        /// <summary>
        /// A null or empty name returns null without asking the atom for an output item.
        /// </summary>
        private IOutputItem GetOutputItem(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return AtomSetting.Atom.OutputItems.GetItemByName(name);
        }
        #endregion
    }
}

/*
 * One step in a string-tool atom's chain of operations. Each item owns a parameter object that its
 * subclass creates. Execute validates that object, runs OnExecute and stores Result and
 * OutputValue. A parameter value resolves to one of three things: a literal custom value, the
 * stored output of an earlier item named with the "@" prefix, or data bound through the atom's
 * setting. While IsOutput is true, the item is mirrored as an output item on the atom under its
 * current Name, and renaming the item renames that entry.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public abstract class StringOperationItemBase : IStringOperationItem, ISerialize
    {
        private bool _isOutput;
        private string _name;
        public const string SegStringOperationItem = "StringOperationItem";
        public string Id { get; set; }
        public string Name
        {
            get => _name;
            // If an atom output item is registered under the previous name, it is renamed to the
            // new value so the mirror stays attached. A null or empty previous name skips the
            // lookup.
            set
            {
                var old = _name;
                _name = value;

                var item = GetOutputItem(old);
                if (item != null)
                    AtomSetting.Atom.RenameOutputItem(item.Id, value);
            }
        }

        protected void Clone_ChangeInfo(int seq)
        {
            Sequence = seq;
            _name = $"@{Method}{seq}";
            OperationParameter.SetOwner(this);
            IsOutput = true;
        }

        public int Sequence { get; set; }

        public bool IsOutput
        {
            get => _isOutput;
            // Calling this again with the same value does nothing. It adds only when no output
            // item with the current name exists, and removes only when one does.
            set
            {
                _isOutput = value;
                var item = GetOutputItem(_name);
                if (value)
                {
                    if (item == null)
                        AtomSetting.Atom.AddOutputItem(_name, false, GetOutputValueType(), null, false);
                }
                else
                {
                    if (item != null)
                        AtomSetting.Atom.RemoveOutputItem(item.Id);
                }
            }
        }

        public StringOperationMethodEnums Method { get; }

        public object OutputValue { get; set; }

        public string OutputStringValue
        {
            get
            {
                if (OutputValue != null)
                    return OutputValue.ToString();

                return null;
            }
        }

        public IStringOperationParameter OperationParameter { get; set; }

        protected abstract IStringOperationParameter CreateParameter(StringToolAtomSetting atom);

        public StringToolAtomSetting AtomSetting { get; }

        public StringOperationResultEnum Result { get; private set; }

        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Name is set before OperationParameter exists. With _name still null, the setter's lookup
        /// returns early and renames nothing.
        /// </summary>
        public StringOperationItemBase(StringToolAtomSetting atomSetting, StringOperationMethodEnums method)
        {
            AtomSetting = atomSetting;
            Method = method;
            Name = method.ToString();
            OperationParameter = CreateParameter(atomSetting);
        }

        /// <summary>
        /// The finally block stores Result and OutputValue on every path. An invalid parameter
        /// check leaves the check's code with a null output. Any exception thrown by OnExecute is
        /// swallowed and recorded as Failed with a null output.
        /// </summary>
        public object Execute()
        {
            StringOperationResultEnum result = StringOperationResultEnum.OK;
            object outputValue = null;
            try
            {
                result = OperationParameter.CheckParametersValid();
                if (result != StringOperationResultEnum.OK)
                    return outputValue;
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

        public object GetParameterDisplayValue(IParameterItem parameterItem)
        {
            if (parameterItem is IRefParameterItem refParam)
            {
                return refParam.RefItem.CustomValue;
            }

            return parameterItem.Value;
        }

        public object GetParameterValue(IParameterItem parameterItem)
        {
            if (parameterItem is IRefParameterItem refParam)
            {
                return GetRefParameterOrignalValue(refParam);
            }

            return parameterItem.Value;
        }

        public object GetRefParameterOrignalValue(IRefParameterItem refParam)
        {
            var refItem = refParam.RefItem;
            var refParamId = AtomSetting.GetReference(refItem);
            if (string.IsNullOrEmpty(refParamId))
            {
                string refValStr = (refItem.CustomValue ?? string.Empty).ToString();
                if (!string.IsNullOrEmpty(refValStr) && refValStr.StartsWith(StringToolAtomSetting.NamePrefix))
                {
                    var seq = this.Sequence;
                    var item = AtomSetting.Items.Where(x => x.Sequence < seq).FirstOrDefault(x => x.Name == refValStr);
                    if (item != null)
                    {
                        return item.OutputValue;
                    }

                    return null;
                }

                return refItem.CustomValue;
            }

            return AtomSetting.Atom.Setting.GetReferencedData(refItem);
        }

        /// <summary>
        /// Bound references are converted to text. The source type is looked up, normalized by
        /// GetAvailableType, and converted to string with the parameter's FormatContext. If there
        /// is no converter or the data is unsupported, ToString is used instead. A missing source
        /// type or missing data gives null. Unbound and non-reference parameters use plain value
        /// resolution.
        /// </summary>
        public object GetConvertableParameterFormatValue(IConvertableParameterItem parameterItem)
        {
            if (parameterItem is IRefParameterItem refParam)
            {
                var refItem = refParam.RefItem;
                var refParamId = AtomSetting.GetReference(refItem);
                if (string.IsNullOrEmpty(refParamId))
                {
                    return GetRefParameterOrignalValue(refParam);
                }

                var bindDataOutputService = ServiceManager.Instance.GetService<IReferencedDataService>();
                object data = AtomSetting.Atom.Setting.GetReferencedData(refItem);

                var sourceType = bindDataOutputService.GetSourceType(refParamId);
                if (sourceType == null || data == null)
                    return null;
                var typeSerivce = ServiceManager.Instance.GetService<ITypeConverterService>();
                sourceType = typeSerivce.GetAvailableType(sourceType);
                var typeConverter = typeSerivce.CreateConverter(sourceType, typeof(string));
                if (typeConverter == null || !typeConverter.CanConvert(data))
                {
                    return data.ToString();
                }
                else
                {
                    data = typeConverter.Convert(data, parameterItem.Setting?.FormatContext);
                    return data;
                }
            }

            return GetParameterValue(parameterItem);
        }

        #region serialize
        public XElement Serialize()
        {
            var operEle = new XElement(SegStringOperationItem);
            operEle.SetAttributeValue("Method", Method);
            operEle.SetAttributeValue("Name", Name);
            operEle.SetAttributeValue("Sequence", Sequence);
            operEle.SetAttributeValue("IsOutput", IsOutput);
            operEle.SetAttributeValue("Description", Description);

            operEle.Add(OperationParameter.Serialize());
            return operEle;
        }

        /// <summary>
        /// The Method attribute is not read here, because the factory already chose the subclass
        /// from it. Name is applied before IsOutput so that the output item is looked up and added
        /// under the loaded name.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            Name = ele.GetAttributeValue("Name", string.Empty);
            Sequence = ele.GetAttributeValue("Sequence", 0);
            IsOutput = ele.GetAttributeValue("IsOutput", false);
            Description = ele.GetAttributeValue("Description", string.Empty);
            var operParamEle = ele.Element(StringOperationParameterBase.SegStringOperationParameter);
            OperationParameter.Deserialize(operParamEle);
            OnDeserialize(ele);
        }

        protected virtual void OnDeserialize(XElement ele)
        {

        }

        protected virtual void OnSerialize(XElement obj)
        {

        }

        protected abstract object OnExecute();

        /// <summary>
        /// Subclasses can override this to register their output item with a non-string type.
        /// </summary>
        protected virtual Type GetOutputValueType()
        {
            return typeof(string);
        }
        #endregion

        /// <summary>
        /// Empty names short-circuit to null without touching the atom.
        /// </summary>
        IOutputItem GetOutputItem(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            return AtomSetting.Atom.OutputItems.GetItemByName(name);
        }

        protected void DoBaseClone(StringOperationItemBase item)
        {
        }

        /// <summary>
        /// The base returns null, so only subclasses that override this support cloning.
        /// </summary>
        public virtual IStringOperationItem Clone(int squence)
        {
            return null;
        }

        public virtual bool ValidateParametersRefItem()
        {
            bool result = true;
            return result & OperationParameter.ValidateRefItem();

        }
    }
}

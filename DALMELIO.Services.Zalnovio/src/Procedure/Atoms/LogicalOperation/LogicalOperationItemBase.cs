/*
 * Base class for a logical operation step in a tool atom. Its Name and IsOutput setters keep a
 * matching output item on the atom in sync. Execute checks that the parameters are valid, runs the
 * derived OnExecute, applies Not, and always records Result and OutputValue and raises
 * ExecutedEvent. Parameter values are read from atom references, from literals, or from earlier
 * items named with "@", and referenced data can be converted to string. The item's state
 * round-trips through XML.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    public abstract class LogicalOperationItemBase : ILogicalOperationItem
    {
        private bool _isOutput;
        private string _name;
        private string _defaultName = "Logic";
        public const string SegLogicalOperationItem = "LogicalOperationItem";
        public string Id { get; set; }
        public virtual string DefaultName => _defaultName;
        /// <summary>
        /// The setter finds the output item under the old name and renames it. Renaming "Logic" to
        /// "A" renames the atom's "Logic" output. When the old name is null or empty, nothing is
        /// renamed.
        /// </summary>
        public string Name
        {
            get => _name; set
            {
                var oldName = _name;
                _name = value;
                var item = this.GetOutputItem(oldName);
                if (item != null)
                {
                    this.AtomSetting.Atom.RenameOutputItem(item.Id, value);
                }
            }
        }
        public int Sequence { get; set; }
        /// <summary>
        /// Setting true adds an output item of GetOutputValueType under the current name, unless
        /// one already exists. Setting false removes the existing output item.
        /// </summary>
        public bool IsOutput
        {
            get => _isOutput; set
            {
                _isOutput = value;
                var item = this.GetOutputItem(_name);
                if (value == true)
                {
                    if (item == null)
                    {
                        this.AtomSetting.Atom.AddOutputItem(_name, true, GetOutputValueType());
                    }
                }
                else
                {
                    if (item != null)
                    {
                        this.AtomSetting.Atom.RemoveOutputItem(item.Id);
                    }
                }
            }
        }
        public bool Not { get; set; }

        /// <summary>
        /// 操作方式
        /// </summary>
        public LogicalOperationMethodEnums Method { get; }

        public string Description { get; set; } = string.Empty;
        public bool OutputValue { get; set; }

        public IOperationParameter OperationParameter { get; protected set; }
        public AtomLogicalOperationToolSetting AtomSetting { get; }
        public StringOperationResultEnum Result { get; set; }
        public LogicalOperationItemBase(AtomLogicalOperationToolSetting atomSetting, LogicalOperationMethodEnums method)
        {
            this.AtomSetting = atomSetting;
            this.Method = method;
            // This runs through the Name setter. Because _name is still null, no output item is
            // renamed. DefaultName is virtual, so a derived override such as "LogicBool" is used.
            this.Name = DefaultName;
            // The abstract CreateParameter is called before the derived constructor body runs, so
            // overrides must not depend on state that the derived constructor sets.
            this.OperationParameter = CreateParameter(atomSetting);
        }
        protected void Clone_ChangeInfo(int seq, string name)
        {
            this.Sequence = seq;
            // The literal text "seq" is appended, so "LogicBool" becomes "LogicBoolseq". Assigning
            // the field skips the rename in the Name setter, and the IsOutput setter then adds an
            // output under the new name.
            this._name = name + "seq";
            this.IsOutput = true;
        }
        protected abstract IOperationParameter CreateParameter(AtomLogicalOperationToolSetting atom);
        protected abstract bool OnExecute();
        public event ExecutedEventHandler ExecutedEvent;
        /// <summary>
        /// Invalid parameters return false without calling OnExecute, so Not is not applied. The
        /// finally block still stores Result, OutputValue and raises the event, after an exception
        /// as well.
        /// </summary>
        public bool Execute()
        {
            var result = StringOperationResultEnum.OK;
            bool value = false;
            try
            {
                result = OperationParameter.CheckParametersValid();
                if (result != StringOperationResultEnum.OK)
                {
                    return value;
                }
                value = this.Not ? !OnExecute() : OnExecute();
                return value;
            }
            catch (Exception)
            {
                result = StringOperationResultEnum.Failed;
                value = false;
                return false;
            }
            finally
            {
                Result = result;
                OutputValue = value;
                ExecutedEvent?.Invoke(this);
            }
        }
        /// <summary>
        /// For reference items, the raw CustomValue is shown instead of the resolved data.
        /// </summary>
        public object GetParameterDisplayValue(IParameterItem parameterItem)
        {
            if (parameterItem is IRefParameterItem refMethParam)
            {
                return refMethParam.RefItem.CustomValue;
            }
            else
            {
                return parameterItem.Value;
            }
        }
        public object GetParameterValue(IParameterItem parameterItem)
        {
            if (parameterItem is IRefParameterItem refMethParam)
            {
                return GetRefParameterOrignalValue(refMethParam);
            }
            else
            {
                return parameterItem.Value;
            }
        }
        public object GetRefParameterOrignalValue(IRefParameterItem refParam)
        {
            var refItem = refParam.RefItem;
            if (string.IsNullOrEmpty(this.AtomSetting.GetReference(refItem)))
            {
                var customValue = refItem.CustomValue ?? string.Empty;
                var refValStr = customValue.ToString();
                if (!string.IsNullOrEmpty(refValStr) && refValStr.StartsWith("@"))
                {
                    var seq = this.Sequence;
                    var refItemNew = this.AtomSetting.Items.Where(x => x.Sequence < seq).FirstOrDefault(x => x.Name == refValStr);
                    if (refItemNew != null)
                    {
                        return refItemNew.OutputValue;
                    }
                }
                return refItem.CustomValue;
            }
            else
            {
                return this.AtomSetting.Atom.Setting.GetReferencedData(refItem);
            }
        }
        /// <summary>
        /// With a reference key, the referenced data is converted from its source type to string
        /// using the item's FormatContext. A missing source type or value gives null, and a missing
        /// or unusable converter gives the value's ToString.
        /// </summary>
        public object GetConvertableParameterFormatValue(IConvertableParameterItem parameterItem)
        {
            if (parameterItem is IRefParameterItem refMethParam)
            {
                var refItem = refMethParam.RefItem;
                string key = this.AtomSetting.GetReference(refItem);
                if (string.IsNullOrEmpty(key))
                {
                    return GetRefParameterOrignalValue(refMethParam);
                }
                var refSevice = ServiceManager.Instance.GetService<IReferencedDataService>();
                var refValue = this.AtomSetting.Atom.Setting.GetReferencedData(refItem);
                var fromType = refSevice.GetSourceType(key);
                if (fromType == null || refValue == null)
                {
                    return null;
                }
                var typeService = ServiceManager.Instance.GetService<ITypeConverterService>();
                fromType = typeService.GetAvailableType(fromType);
                var converter = typeService.CreateConverter(fromType, typeof(string));
                if (converter == null || !converter.CanConvert(refValue))
                {
                    return refValue.ToString();
                }
                refValue = converter.Convert(refValue, parameterItem.Setting?.FormatContext);
                return refValue;
            }
            else
            {
                return GetParameterValue(parameterItem);
            }
        }

        /// <summary>
        /// Method is written but not read back, because it is fixed by the constructor.
        /// </summary>
        public XElement Serialize()
        {
            XElement ele = new XElement(SegLogicalOperationItem);
            ele.SetAttributeValue("Method", Method);
            ele.SetAttributeValue("Name", Name);
            ele.SetAttributeValue("Sequence", Sequence);
            ele.SetAttributeValue("IsOutput", IsOutput);
            ele.SetAttributeValue("Description", Description);
            ele.SetAttributeValue("Not", Not);
            ele.Add(OperationParameter.Serialize());
            return ele;
        }
        public void Deserialize(XElement ele)
        {
            // Name is set before IsOutput, so the setters rename and then create or remove the
            // output item under the loaded name.
            Name = ele.GetAttributeValue("Name", string.Empty);
            Sequence = ele.GetAttributeValue<int>("Sequence", 0);
            IsOutput = ele.GetAttributeValue<bool>("IsOutput", false);
            Description = ele.GetAttributeValue("Description", string.Empty);
            Not = ele.GetAttributeValue<bool>("Not", false);
            var paraEle = ele.Element("OperationParameter");
            OperationParameter.Deserialize(paraEle);
            OnDeserialize(ele);
        }

        /// <summary>
        /// Keeps this item's Name, Sequence and IsOutput, and copies only Description, Not and the
        /// parameters.
        /// </summary>
        public void DeserializeCopyed(XElement ele)
        {
            Description = ele.GetAttributeValue("Description", string.Empty);
            Not = ele.GetAttributeValue<bool>("Not", false);
            var paraEle = ele.Element("OperationParameter");
            OperationParameter.Deserialize(paraEle);
            OnDeserialize(ele);
        }
        public virtual bool CheckValid()
        {
            return true;
        }

        protected virtual void OnDeserialize(XElement ele)
        {

        }
        protected virtual void OnSerialize(XElement obj)
        {

        }
        protected virtual Type GetOutputValueType()
        {
            return typeof(bool);
        }
        public virtual IOperationItem Clone(int squence)
        {
            return null;
        }
        #region 私有方法
        /// <summary>
        /// An empty name gives no output item, so the Name and IsOutput setters skip the atom.
        /// </summary>
        private IOutputItem GetOutputItem(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            else
            {
                return this.AtomSetting.Atom.OutputItems.GetItemByName(name);
            }
        }
        #endregion 私有方法
    }
}

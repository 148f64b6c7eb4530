/*
 * Provides the shared base for operation parameter sets: an ordered Parameters list whose changes
 * are forwarded through ParametersChanged, plus the AtomSetting and owner item they belong to.
 * Serialize writes an OperationParameter element containing a Parameters child with each item's
 * XML in list order, then calls the OnSerialize hook so subclasses can add more. Deserialize only
 * calls OnDeserialize, so each subclass reads its own items back. OperationInputParameter adds an
 * Input reference that is stored in its own Input element and must resolve to a non-null value to
 * pass validation.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation
{
    using DALMELIO.Core.Collections;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
    using System;
    using System.Xml.Linq;

    /// <summary>
    /// 操作参数基类
    /// 继承关系 object -> CommonOperationBase
    /// </summary>
    public class OperationParameterBase : IOperationParameter, ISerialize
    {
        /// <summary>
        /// The sender is this parameter set, not the list that raised the change.
        /// </summary>
        public event EventHandler<CollectionChangedArgs<IParameterItem>> ParametersChanged;

        public const string SegCollectiveOperationParameter = "OperationParameter";
        public const string SegParameters = "Parameters";

        /// <summary>
        /// 参数集合
        /// </summary>
        public NotificationList<IParameterItem> Parameters { get; }

        /// <summary>
        /// 原子配置
        /// </summary>
        public AtomInputSettingBase AtomSetting { get; }

        /// <summary>
        /// 所有者
        /// </summary>
        public IOperationItem Owner { get; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public OperationParameterBase(AtomInputSettingBase atomSetting, IOperationItem owner)
        {
            this.AtomSetting = atomSetting;
            this.Owner = owner;
            // OnParametersChanged is passed as the list's change callback, so every change to
            // Parameters reaches ParametersChanged.
            this.Parameters = new NotificationList<IParameterItem>(OnParametersChanged, 4);
        }

        private void OnParametersChanged(object sender, CollectionChangedArgs<IParameterItem> e)
        {
            this.ParametersChanged?.Invoke(this, e);
        }


        /// <summary>
        /// 检查参数的有效性
        /// </summary>
        /// <returns>效性集合结果</returns>
        public virtual StringOperationResultEnum CheckParametersValid()
        {
            // The base has nothing to check, so it reports OK; OperationInputParameter overrides
            // this to check its input.
            return StringOperationResultEnum.OK;
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="parameterItem">参数项</param>
        /// <returns>参数值</returns>
        protected object GetParameterValue(IParameterItem parameterItem)
        {
            // The value is resolved by the owner item; this set only passes the parameter item on.
            return this.Owner.GetParameterValue(parameterItem);
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns>XElement</returns>
        public XElement Serialize()
        {
            // The resulting layout is
            // <OperationParameter><Parameters>…</Parameters>…</OperationParameter>, with anything
            // added by OnSerialize placed after Parameters.
            XElement root = new XElement(OperationParameterBase.SegCollectiveOperationParameter);
            XElement elements = new XElement(OperationParameterBase.SegParameters);
            root.Add(elements);
            foreach (var parameter in this.Parameters)
            {
                elements.Add(parameter.Serialize());
            }

            // The hook runs after the Parameters child is in place, so subclass elements follow
            // it.
            this.OnSerialize(root);
            return root;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele">XElement</param>
        public void Deserialize(XElement ele)
        {
            // Nothing is read at this level; the layout written by Serialize is read back entirely
            // by the OnDeserialize overrides.
            this.OnDeserialize(ele);
        }

        /// <summary>
        /// 克隆一个参数实例
        /// </summary>
        /// <returns></returns>
        public virtual IOperationParameter CloneParammeter()
        {
            // The base gives no copy; subclasses that support cloning override this.
            return null;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="ele">XElement</param>
        protected virtual void OnSerialize(XElement ele)
        {
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele">XElement</param>
        protected virtual void OnDeserialize(XElement ele)
        {
        }
    }

    /// <summary>
    /// 输入参数基类
    /// 继承关系 object -> CommonOperationBase -> OperationBase -> OperationInputParameter
    /// </summary>
    public abstract class OperationInputParameter : OperationParameterBase, ICollectiveOperationInputParameter
    {
        /// <summary>
        /// 序列化配置输入节点的标记
        /// </summary>
        public const string SegInputName = "Input";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="atomSetting">原子配置</param>
        /// <param name="owner">所有者</param>
        public OperationInputParameter(AtomInputSettingBase atomSetting, IOperationItem owner)
            : base(atomSetting, owner)
        {
            // Input is not added to Parameters, so it is written separately in the Input element
            // and not in the Parameters list.
            this.Input = new RefParameterItem<string>(atomSetting);
        }

        /// <summary>
        /// 输入
        /// </summary>
        public RefParameterItem<string> Input { get; }

        /// <summary>
        /// 验证参数
        /// </summary>
        /// <returns></returns>
        public override StringOperationResultEnum CheckParametersValid()
        {
            // The input counts as valid when the owner resolves it to any non-null value; an empty
            // string still passes.
            var input = this.GetParameterValue(this.Input);
            if (input == null)
            {
                return StringOperationResultEnum.InputInValid;
            }

            return StringOperationResultEnum.OK;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="ele">XElement</param>
        protected override void OnSerialize(XElement ele)
        {
            // The Input element is added after anything the base writes; it wraps the input's own
            // serialized element.
            base.OnSerialize(ele);
            var elementInput = new XElement(OperationInputParameter.SegInputName);
            ele.Add(elementInput);
            elementInput.Add(this.Input.Serialize());
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele">XElement</param>
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);

            XElement elementInput = ele.Element(OperationInputParameter.SegInputName);
            // Reads the Parameter element inside Input, the same place OnSerialize wrote it. An
            // XML without an Input element throws here.
            this.Input.Deserialize(elementInput.Element("Parameter"));
        }
    }
}

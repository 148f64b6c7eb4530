/*
 * Holds the ordered parameter items of one collection operation and converts them to XML. Changes
 * to the parameter list are forwarded as ParametersChanged with this object as the sender, and
 * values are resolved by the owning item's GetParameterValue. Serialize writes each parameter in
 * list order, while Deserialize leaves all reading to the OnDeserialize hook, so subclasses read
 * their parameters back by position.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationParameterBase : ICollectiveOperationParameter
    {
        #region Members
        /// <summary>
        /// Element name that the owning item looks for when loading its parameters.
        /// </summary>
        public const string SegCollectiveOperationParameter = "OperationParameter";
        public const string SegParameters = "Parameters";
        #endregion

        public event EventHandler<CollectionChangedArgs<IParameterItem>> ParametersChanged;
        public NotificationList<IParameterItem> Parameters { get; }
        public AtomCollectionToolSetting AtomSetting { get; }
        public ICollectiveOperationItem Owner { get; }



        public CollectiveOperationParameterBase(AtomCollectionToolSetting atomSetting, ICollectiveOperationItem owner)
        {
            AtomSetting = atomSetting;
            Owner = owner;
            // The callback re-raises list changes, so adding or removing a parameter notifies
            // ParametersChanged subscribers.
            Parameters = new NotificationList<IParameterItem>(OnParametersChanged);
        }

        private void OnParametersChanged(object sender, CollectionChangedArgs<IParameterItem> e)
        {
            this.ParametersChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Returns OK by default, so Execute goes on unless a subclass reports a problem.
        /// </summary>
        public virtual StringOperationResultEnum CheckParametersValid()
        {
            return StringOperationResultEnum.OK;
        }

        protected object GetParameterValue(IParameterItem parameterItem)
        {
            return Owner.GetParameterValue(parameterItem);
        }
        public XElement Serialize()
        {
            var root = new XElement(SegCollectiveOperationParameter);

            var paramsEle = new XElement(SegParameters);
            root.Add(paramsEle);
            // Each parameter's element is appended in Parameters order; subclasses that load by
            // index depend on this order.
            foreach (var item in Parameters)
            {
                var seriEle = item.Serialize();
                paramsEle.Add(seriEle);
            }
            // The hook runs after all parameters are written, so subclasses can add to the
            // finished root.
            OnSerialize(root);
            return root;
        }

        public void Deserialize(XElement ele)
        {
            // Nothing is read here; each subclass restores its own items in OnDeserialize.
            OnDeserialize(ele);
        }
        public virtual ICollectiveOperationParameter CloneParammeter()
        {
            // Returns null unless a subclass overrides it.
            return null;
        }
        protected virtual void OnSerialize(XElement ele)
        {
        }
        protected virtual void OnDeserialize(XElement ele)
        {
        }
    }
}

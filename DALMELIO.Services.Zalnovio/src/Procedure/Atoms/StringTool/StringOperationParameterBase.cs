/*
 * Holds the parameter items of one operation and resolves their values through the owning item.
 * Changes to the list are raised as ParametersChanged. Serialize writes an OperationParameter
 * element with a Parameters child holding each item in list order, and then lets subclasses add
 * siblings. Deserialize only calls the subclass hook, and subclasses read the Parameter elements
 * back by position. Because of that, the order of Parameters.Add in each constructor is part of
 * the stored format.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class StringOperationParameterBase : IStringOperationParameter, ISerialize
    {
        public const string SegStringOperationParameter = "OperationParameter";
        public const string SegParameters = "Parameters";
        public NotificationList<IParameterItem> Parameters { get; }

        public StringToolAtomSetting AtomSetting { get; }

        public IStringOperationItem Owner { get; private set; }

        public event EventHandler<CollectionChangedArgs<IParameterItem>> ParametersChanged;

        public StringOperationParameterBase(StringToolAtomSetting atomSetting, IStringOperationItem owner)
        {
            AtomSetting = atomSetting;
            Owner = owner;
            // The list calls OnParametersChanged on each change, and that handler forwards the
            // change to subscribers with this object as sender.
            Parameters = new NotificationList<IParameterItem>(OnParametersChanged, 4);
        }

        /// <summary>
        /// Cloned parameters start with the source item as owner. This repoints value resolution to
        /// the new item.
        /// </summary>
        public void SetOwner(IStringOperationItem owner)
        {
            Owner = owner;
        }



        private void OnParametersChanged(object sender, CollectionChangedArgs<IParameterItem> e)
        {
            ParametersChanged?.Invoke(this, e);
        }


        public virtual StringOperationResultEnum CheckParametersValid()
        {
            return StringOperationResultEnum.OK;
        }

        /// <summary>
        /// Resolution goes through Owner, so references to "@" names are searched relative to the
        /// owner's Sequence.
        /// </summary>
        protected object GetParameterValue(IParameterItem parameterItem)
        {
            return Owner.GetParameterValue(parameterItem);
        }

        #region ISerialize
        public XElement Serialize()
        {
            XElement eleParam = new XElement(SegStringOperationParameter);
            XElement eleParamPaths = new XElement(SegParameters);
            eleParam.Add(eleParamPaths);
            foreach (var item in Parameters)
            {
                eleParamPaths.Add(item.Serialize());
            }

            // The hook runs after the Parameters child has been filled. Subclass elements such as
            // Input therefore follow it.
            OnSerialize(eleParam);
            return eleParam;
        }

        public void Deserialize(XElement ele)
        {
            OnDeserialize(ele);
        }

        protected virtual void OnSerialize(XElement ele)
        {

        }

        protected virtual void OnDeserialize(XElement ele)
        {

        }

        #endregion

        /// <summary>
        /// Returns null unless a subclass overrides it. Item Clone methods assign this result as
        /// their new parameter.
        /// </summary>
        public virtual IStringOperationParameter CloneParammeter()
        {
            return null;
        }

        public virtual bool ValidateRefItem()
        {
            return true;
        }

        /// <summary>
        /// Checks only the wrapped RefItem, using the rules of the atom setting.
        /// </summary>
        public bool SettingValidateRefItem(IRefParameterItem item)
        {
            return AtomSetting.ValidateRefItem(item.RefItem);
        }
    }
}

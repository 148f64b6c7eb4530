/*
 * Projects one named property out of every element of the input list into a new List of that
 * property's type. For example, a Width property of type double on each element gives a
 * List<double>. ChangeOutputType reads the same input and property name before execution. When the
 * property exists on the element type, it changes the output named after this item to an array of
 * the property's type. OnExecute and ChangeOutputType both resolve the element type through
 * GetElementType and look up the property by name, so they agree on which property is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationGetPropertyItem : CollectiveOperationItemBase
    {
        #region Properties
        public GetPropertyParameter OperationParameter { set => base.OperationParameter = value; get => (GetPropertyParameter)base.OperationParameter; }
        #endregion

        #region Ctor

        public CollectiveOperationGetPropertyItem(AtomCollectionToolSetting atomSetting) :
            base(atomSetting, CollectiveOperationMethodEnums.GetProperty)
        {

        }
        #endregion

        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new GetPropertyParameter(atom, this);
        }

        public override bool CheckValid()
        {
            bool ok = AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem);
            return ok;
        }
        protected override void ChangeOutputType()
        {
            IOutputItem output = this.AtomSetting.Atom.OutputItems.GetItemByName(this.Name);
            // Nothing happens when the atom has no output with this item's name, or, further down,
            // when the property is not found.
            if (output != null)
            {
                var inputValue = CreateGenericList(this.GetParameterValue(this.OperationParameter.Input));
                var property = this.GetParameterValue(this.OperationParameter.GetProperty);
                var propertyInfo = GetElementType(inputValue.GetType()).GetProperty(property.ToString());
                PropertyInfo elementPropertyInfo = propertyInfo;
                if (elementPropertyInfo != null)
                {
                    // MakeArrayType turns double into double[]. The output type is changed only
                    // when it differs from the current one.
                    Type type = elementPropertyInfo.PropertyType.MakeArrayType();
                    if (output.Type != type)
                    {
                        output.ChangeType(type);
                    }
                }
            }
        }

        protected override object OnExecute()
        {
            var list = CreateGenericList(this.GetParameterValue(this.OperationParameter.Input));
            string propertyName = this.GetParameterValue(this.OperationParameter.GetProperty).ToString();
            Type elementType = GetElementType(list.GetType());
            return GetGenericList(list, propertyName, elementType);
        }

        private IList GetGenericList(IList listDatas, string propertyName, Type elementType)
        {
            IList genericList = null;
            // GetProperty(string) matches public properties by exact, case-sensitive name. When
            // none matches, null is returned instead of a list.
            PropertyInfo propertyInfo = elementType.GetProperty(propertyName);
            if (propertyInfo != null)
            {
                Type t = typeof(List<>).MakeGenericType(new Type[]
				{
					propertyInfo.PropertyType
				});
                genericList = (Activator.CreateInstance(t) as IList);
                if (genericList != null)
                {
                    foreach (var item in listDatas)
                    {
                        // Each value is read by reflection from its element, so the result keeps
                        // the input order.
                        genericList.Add(propertyInfo.GetValue(item));
                    }
                }
            }
            return genericList;
        }

        public override IOperationItem Clone(int squence)
        {
            CollectiveOperationGetPropertyItem item = new CollectiveOperationGetPropertyItem(this.AtomSetting);

            var xml = this.Serialize();
            item.Deserialize(xml);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as GetPropertyParameter;
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }
    }
}

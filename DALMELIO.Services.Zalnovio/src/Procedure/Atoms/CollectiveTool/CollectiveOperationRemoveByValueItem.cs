/*
 * Removes given values from a copy of the input list. Either a single value or each element of a
 * list value is converted from its text to the list's element type and then removed from the copy,
 * so the input stays unchanged. Clone uses the same steps as the other items: an XML copy, a
 * cloned parameter set and a rename.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationRemoveByValueItem : CollectiveOperationItemBase
    {
        public new RemoveByValueParameter OperationParameter { get => (RemoveByValueParameter)base.OperationParameter; set => base.OperationParameter = value; }
        public CollectiveOperationRemoveByValueItem(AtomCollectionToolSetting atomSetting) : base(atomSetting, CollectiveOperationMethodEnums.RemoveByValue)
        {
        }
        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new RemoveByValueParameter(atom, this);
        }
        public override bool CheckValid()
        {
            // Only the input list and the value to remove are referenced parameters that need
            // validating.
            return this.AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem) &&
                this.AtomSetting.ValidateRefItem(this.OperationParameter.RefRemoveByValue.RefItem);
        }

        protected override object OnExecute()
        {
            var resultList = CreateGenericList(GetParameterValue(OperationParameter.Input) as IList);
            var refValue = GetParameterValue(OperationParameter.RefRemoveByValue);
            // Values are converted to the list's own element type, so they are compared as that
            // type rather than as the text or object given.
            var elementType = CollectiveOperationItemBase.GetListElementType(resultList.GetType());
            var converter = TypeDescriptor.GetConverter(elementType);
            // Holding the value as dynamic lets the foreach below iterate whatever list type
            // arrives at run time; indexing the one-item list returns refValue itself.
            dynamic refRmvByVal = new List<object>() { refValue }[0];
            // Lists and arrays have each of their elements removed; a string is not an IList and
            // is removed as one value. A null value throws on GetType, which Execute reports as
            // Failed.
            if (TypeIsEnumerable(refRmvByVal.GetType()))
            {
                foreach (var item in refRmvByVal)
                {
                    RemoveValue(resultList, converter, item);
                }
            }
            else
            {
                RemoveValue(resultList, converter, refRmvByVal);
            }

            return resultList;
        }
        private void RemoveValue(IList list, TypeConverter converter, object item)
        {
            // Each call removes only the first equal element: List<int> {1, 2, 2, 3} with value
            // "2" becomes {1, 2, 3}, and a value list {"2", "3"} gives {1, 2}. Text the converter
            // cannot parse throws, which Execute reports as Failed.
            var removeValue = converter.ConvertFrom(item.ToString());
            if (list.Contains(removeValue))
            {
                list.Remove(removeValue);
            }
        }
        public override IOperationItem Clone(int squence)
        {
            var cloneItem = new CollectiveOperationRemoveByValueItem(AtomSetting);
            var xele = this.Serialize();
            cloneItem.Deserialize(xele);
            cloneItem.OperationParameter = this.OperationParameter.CloneParammeter() as RemoveByValueParameter;
            cloneItem.Clone_ChangeInfo(squence, Name);
            return cloneItem;
        }
    }
}

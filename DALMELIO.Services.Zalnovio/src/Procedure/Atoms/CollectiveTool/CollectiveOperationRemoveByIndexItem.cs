/*
 * Removes a run of elements from the input list, starting at a given index and spanning a given
 * count. OnExecute copies the input with CreateGenericList and removes from the copy, so the input
 * list is unchanged. Clone copies the item through XML, swaps in a cloned parameter set and
 * renames the copy.
 */
using System.Collections;
using System.Collections.Generic;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationRemoveByIndexItem : CollectiveOperationItemBase
    {
        public new RemoveByIndexParameter OperationParameter { get => (RemoveByIndexParameter)base.OperationParameter; set => base.OperationParameter = value; }
        public CollectiveOperationRemoveByIndexItem(AtomCollectionToolSetting atomSetting) : base(atomSetting, CollectiveOperationMethodEnums.RemoveByIndex)
        {
        }
        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new RemoveByIndexParameter(atom, this);
        }
        public override bool CheckValid()
        {
            // All three references must be valid in the atom setting: the input list, the start
            // index and the count.
            return this.AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem) &&
                    this.AtomSetting.ValidateRefItem(this.OperationParameter.RefStartIndex.RefItem) &&
                    this.AtomSetting.ValidateRefItem(this.OperationParameter.RefCount.RefItem);
        }

        protected override object OnExecute()
        {
            var resultList = CreateGenericList(GetParameterValue(OperationParameter.Input) as IList);
            // Both values must be boxed ints; any other type throws InvalidCastException, which
            // Execute turns into Failed.
            var startIndex = (int)GetParameterValue(OperationParameter.RefStartIndex);
            var endIndex = (int)GetParameterValue(OperationParameter.RefCount);
            // Removing at the same index count times deletes a contiguous run, because later
            // elements shift down: [10, 20, 30, 40, 50] with start 1 and count 2 gives [10, 40,
            // 50]. A count of 0 or less removes nothing, and running past the end throws, which
            // Execute reports as Failed.
            for (int i = 0; i < endIndex; i++)
            {
                resultList.RemoveAt(startIndex);
            }
            return resultList;
        }
        public override IOperationItem Clone(int squence)
        {
            var cloneItem = new CollectiveOperationRemoveByIndexItem(AtomSetting);
            var xele = this.Serialize();
            cloneItem.Deserialize(xele);
            cloneItem.OperationParameter = this.OperationParameter.CloneParammeter() as RemoveByIndexParameter;
            // Runs last, after the parameters are in place, so the output item is created under
            // the copied name.
            cloneItem.Clone_ChangeInfo(squence, Name);
            return cloneItem;
        }
    }
}

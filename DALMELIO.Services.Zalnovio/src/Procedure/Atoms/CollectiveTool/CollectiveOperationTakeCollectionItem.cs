/*
 * Takes the elements between two indices, both inclusive, from the input list. OnExecute reads the
 * start and end as ints, scans every index of a copy of the input, keeps the elements inside the
 * range and returns them as a List<object>. Clone copies the item through XML, clones the
 * parameters and renames the copy.
 */
using System.Collections;
using System.Collections.Generic;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationTakeCollectionItem : CollectiveOperationItemBase
    {
        public new TakeCollectionParameter OperationParameter { get => (TakeCollectionParameter)base.OperationParameter; set => base.OperationParameter = value; }
        public CollectiveOperationTakeCollectionItem(AtomCollectionToolSetting atomSetting) : base(atomSetting, CollectiveOperationMethodEnums.TakeCollection)
        {
        }
        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new TakeCollectionParameter(atom, this);
        }
        public override bool CheckValid()
        {
            return AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem) &&
                    AtomSetting.ValidateRefItem(this.OperationParameter.RefStartIndex.RefItem) &&
                    AtomSetting.ValidateRefItem(this.OperationParameter.RefEndIndex.RefItem);
        }

        protected override object OnExecute()
        {
            var list = CreateGenericList(GetParameterValue(OperationParameter.Input) as IList);
            // Both indices must be boxed ints; other types throw, and Execute reports Failed.
            var startIndex = (int)GetParameterValue(OperationParameter.RefStartIndex);
            var endIndex = (int)GetParameterValue(OperationParameter.RefEndIndex);
            var takeList = new List<object>();
            for (int index = 0; index < list.Count; index++)
            {
                // Bounds are inclusive and checked per index, so out-of-range bounds never throw.
                // [5, 6, 7, 8] with start 1 and end 2 gives [6, 7], start 2 and end 9 gives [7,
                // 8], and a start greater than the end gives an empty list.
                if (index >= startIndex && index <= endIndex)
                {
                    takeList.Add(list[index]);
                }
            }
            // The result is a List<object> whatever the input's element type.
            return takeList;
        }
        public override IOperationItem Clone(int squence)
        {
            var item = new CollectiveOperationTakeCollectionItem(AtomSetting);
            var seriEle = this.Serialize();
            item.Deserialize(seriEle);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as TakeCollectionParameter;
            item.Clone_ChangeInfo(squence, Name);
            return item;
        }
    }
}

/*
 * Drops the last element of the input list. OnExecute works on a copy made by CreateGenericList,
 * so the input list stays as it was. Clone copies the item through XML, clones the parameter set
 * and renames the copy.
 */
using System.Collections;
using System.Collections.Generic;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationRemoveEndItem : CollectiveOperationItemBase
    {
        public new RemoveEndParameter OperationParameter { get => (RemoveEndParameter)base.OperationParameter; set => base.OperationParameter = value; }
        public CollectiveOperationRemoveEndItem(AtomCollectionToolSetting atomSetting) : base(atomSetting, CollectiveOperationMethodEnums.RemoveEnd)
        {
        }
        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new RemoveEndParameter(atom, this);
        }
        public override bool CheckValid()
        {
            // Only the input list reference is validated, because this operation uses no other
            // parameter.
            return this.AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem);
        }

        protected override object OnExecute()
        {
            var resultList = CreateGenericList(GetParameterValue(OperationParameter.Input) as IList);
            // [a, b, c] becomes [a, b]. An empty list gives index -1, which throws, and Execute
            // reports Failed with a null output.
            resultList.RemoveAt(resultList.Count - 1);
            return resultList;
        }
        public override IOperationItem Clone(int squence)
        {
            var cloneItem = new CollectiveOperationRemoveEndItem(AtomSetting);
            var xele = this.Serialize();
            cloneItem.Deserialize(xele);
            cloneItem.OperationParameter = this.OperationParameter.CloneParammeter() as RemoveEndParameter;
            cloneItem.Clone_ChangeInfo(squence, Name);
            return cloneItem;
        }
    }
}

/*
 * Empties a list taken from the Input reference and returns it as the item's result. CheckValid
 * checks only that reference, OnExecute clears the list built by CreateGenericList, and Clone
 * rebuilds the item through Serialize and Deserialize before giving it a cloned parameter and the
 * new sequence.
 */
using System.Collections;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    /// <summary>
    /// Returns an emptied list of the input's element type.
    /// </summary>
    public class CollectiveOperationClearItem : CollectiveOperationItemBase
    {
        #region Properties
        public ClearParameter OperationParameter { set => base.OperationParameter = value; get => (ClearParameter)base.OperationParameter; }
        #endregion

        #region Ctor

        public CollectiveOperationClearItem(AtomCollectionToolSetting atomSetting) :
            base(atomSetting, CollectiveOperationMethodEnums.Clear)
        {

        }
        #endregion

        #region Method

        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new ClearParameter(atom, this);
        }
        public override bool CheckValid()
        {
            // Only the Input reference is checked, since clearing needs no value or index.
            bool ok = AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem);
            return ok;
        }

        protected override object OnExecute()
        {
            // CreateGenericList is cleared and returned as the result. Whether the source
            // reference itself is emptied depends on whether CreateGenericList copies the list.
            var list = CreateGenericList(this.GetParameterValue(this.OperationParameter.Input) as IList);
            // Clearing the instance that is returned means the result holds zero elements whatever
            // the input list held.
            list.Clear();

            return list;
        }

        public override IOperationItem Clone(int squence)
        {
            CollectiveOperationClearItem item = new CollectiveOperationClearItem(this.AtomSetting);

            var xml = this.Serialize();
            item.Deserialize(xml);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as ClearParameter;
            // The new sequence and the source item's name are applied last, after the cloned
            // parameter is in place.
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }
        #endregion
    }
}

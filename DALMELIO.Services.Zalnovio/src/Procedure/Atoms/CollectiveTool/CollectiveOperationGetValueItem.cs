/*
 * Returns the element at a given index of the input list. ChangeOutputType sets the output named
 * after this item to the list's element type, so the output can carry the single value that
 * OnExecute returns. CheckValid requires both the list reference and the index reference to
 * validate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationGetValueItem : CollectiveOperationItemBase
    {
        #region Properties
        public GetValueParameter OperationParameter { set => base.OperationParameter = value; get => (GetValueParameter)base.OperationParameter; }
        #endregion

        #region Ctor

        public CollectiveOperationGetValueItem(AtomCollectionToolSetting atomSetting) :
            base(atomSetting, CollectiveOperationMethodEnums.GetValue)
        {

        }
        #endregion


        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new GetValueParameter(atom, this);
        }

        public override bool CheckValid()
        {
            bool ok = AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem);
            ok = ok && AtomSetting.ValidateRefItem(this.OperationParameter.RefValueIndex.RefItem);
            return ok;
        }
        protected override void ChangeOutputType()
        {
            ICollectiveOperationInputParameter parameter = this.OperationParameter;
            if (parameter != null)
            {
                IOutputItem output = this.AtomSetting.Atom.OutputItems.GetItemByName(this.Name);
                if (output != null)
                {
                    var inputValue = CreateGenericList(this.GetParameterValue(parameter.Input) as IList);
                    Type type = GetListElementType(inputValue.GetType());
                    // A null element type, or a type that already matches, leaves the output
                    // unchanged.
                    if (type != null && output.Type != type)
                    {
                        output.ChangeType(type);
                    }
                }
            }
        }
        protected override object OnExecute()
        {
            var inputValue = CreateGenericList(this.GetParameterValue(this.OperationParameter.Input) as IList);
            // This unboxing cast needs exactly a boxed int. A boxed long, or a string such as "2",
            // throws InvalidCastException.
            int index = (int)this.GetParameterValue(this.OperationParameter.RefValueIndex);
            // For example, [10, 20, 30] with index 2 gives 30. An index below 0, or at or beyond
            // Count, throws.
            return inputValue[index];
        }

        public override IOperationItem Clone(int squence)
        {
            // The copy is built in the same order as the other items: serialized copy first, then
            // the cloned parameter, then the new sequence and name.
            CollectiveOperationGetValueItem item = new CollectiveOperationGetValueItem(this.AtomSetting);

            var xml = this.Serialize();
            item.Deserialize(xml);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as GetValueParameter;
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }
    }
}

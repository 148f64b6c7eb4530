/*
 * Inserts a value, or each element of a collection value, into the input list at a given index and
 * returns the list. Values are converted into the list's element type through their string form
 * and a TypeConverter. A collection is inserted as one block that keeps its own order. CheckValid
 * needs the list, value and index references all to validate.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationInsertItem : CollectiveOperationItemBase
    {
        #region Properties
        public InsertItemParameter OperationParameter { set => base.OperationParameter = value; get => (InsertItemParameter)base.OperationParameter; }
        #endregion

        #region Ctor

        public CollectiveOperationInsertItem(AtomCollectionToolSetting atomSetting) :
            base(atomSetting, CollectiveOperationMethodEnums.Insert)
        {

        }
        #endregion

        #region Method
        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new InsertItemParameter(atom, this);
        }
        public override bool CheckValid()
        {
            bool ok = AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem);
            ok = ok && AtomSetting.ValidateRefItem(this.OperationParameter.RefEndValue.RefItem);
            ok = ok && AtomSetting.ValidateRefItem(this.OperationParameter.RefIndex.RefItem);
            return ok;
        }

        protected override object OnExecute()
        {
            var listDatas = CreateGenericList(this.GetParameterValue(this.OperationParameter.Input) as IList);
            var inputValue = this.GetParameterValue(this.OperationParameter.RefEndValue);
            // The index is unboxed, so it must be a boxed int. Valid positions run from 0 to
            // Count, and Count appends.
            var index = (int)this.GetParameterValue(this.OperationParameter.RefIndex);
            TypeConverter typeConverter = TypeDescriptor.GetConverter(GetListElementType(listDatas.GetType()));
            if (TypeIsEnumerable(inputValue.GetType()))
            {
                var list = inputValue as IList;
                for (int i = 0; i < list.Count; ++i)
                {
                    // Offsetting each insert by i keeps the block in order. For example, [1, 2, 3]
                    // with index 1 and {8, 9} gives [1, 8, 9, 2, 3].
                    listDatas.Insert(index + i, typeConverter.ConvertFrom(list[i].ToString()));
                }
            }
            else
            {
                // For example, [1, 2, 3] with index 3 and "4" gives [1, 2, 3, 4], while index 5
                // throws.
                listDatas.Insert(index, typeConverter.ConvertFrom(inputValue.ToString()));
            }
            return listDatas;
        }

        public override IOperationItem Clone(int squence)
        {
            CollectiveOperationInsertItem item = new CollectiveOperationInsertItem(this.AtomSetting);

            var xml = this.Serialize();
            item.Deserialize(xml);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as InsertItemParameter;
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }
        #endregion
    }
}

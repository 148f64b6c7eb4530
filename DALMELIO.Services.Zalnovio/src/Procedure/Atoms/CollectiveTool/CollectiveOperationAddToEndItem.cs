/*
 * Appends a value, or each element of a collection value, to the end of the input list and returns
 * that list. Each added value is converted through its string form into the list's element type by
 * a TypeConverter. A value of another type can therefore be added when its text parses. Clone
 * copies the item through its serialized form, replaces the parameter with a copy from
 * CloneParammeter, and then sets the new sequence and name.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;


namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationAddToEndItem : CollectiveOperationItemBase
    {
        #region Properties
        public AddToEndParameter OperationParameter { set => base.OperationParameter = value; get => (AddToEndParameter)base.OperationParameter; }
        #endregion

        #region Ctor

        public CollectiveOperationAddToEndItem(AtomCollectionToolSetting atomSetting) :
            base(atomSetting, CollectiveOperationMethodEnums.AddToEnd)
        {

        }
        #endregion

        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new AddToEndParameter(atom, this);
        }
        public override bool CheckValid()
        {
            // Both references must validate. Because && stops at the first failure, later
            // references are not checked once one fails.
            bool ok = AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem);
            ok = ok && AtomSetting.ValidateRefItem(this.OperationParameter.RefEndValue.RefItem);
            return ok;
        }

        protected override object OnExecute()
        {
            var listDatas = CreateGenericList(this.GetParameterValue(this.OperationParameter.Input) as IList);
            var endValue = this.GetParameterValue(this.OperationParameter.RefEndValue);
            TypeConverter typeConverter = TypeDescriptor.GetConverter(GetListElementType(listDatas.GetType()));
            // For example, with a List<int> holding [1, 2], the end value "3" gives [1, 2, 3], and
            // an int array {4, 5} gives [1, 2, 4, 5]. Text that does not parse as the element
            // type, such as "2.5", makes ConvertFrom throw.
            if (TypeIsEnumerable(endValue.GetType()))
            {
                foreach (var item in (IList)endValue)
                {
                    listDatas.Add(typeConverter.ConvertFrom(item.ToString()));
                }
            }
            else
            {
                listDatas.Add(typeConverter.ConvertFrom(endValue.ToString()));
            }
            return listDatas;
        }

        public override IOperationItem Clone(int squence)
        {
            CollectiveOperationAddToEndItem item = new CollectiveOperationAddToEndItem(this.AtomSetting);

            var xml = this.Serialize();
            item.Deserialize(xml);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as AddToEndParameter;
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }
    }
}

/*
 * Finds the position of a value in the input list and returns it as an int. The search value is
 * converted into the list's element type through its string form. IndexOf then gives the first
 * match, or -1 when there is none. The output type is fixed to int rather than derived from the
 * list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationGetIndexItem : CollectiveOperationItemBase
    {
        #region Properties
        public GetIndexParameter OperationParameter { set => base.OperationParameter = value; get =>(GetIndexParameter)base.OperationParameter; }
        #endregion

        #region Ctor

        public CollectiveOperationGetIndexItem(AtomCollectionToolSetting atomSetting) :
            base(atomSetting, CollectiveOperationMethodEnums.GetIndex)
        {

        }
        #endregion

        #region Method

        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new GetIndexParameter(atom, this);
        }

        public override bool CheckValid()
        {
            bool ok = AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem);
            ok = ok && AtomSetting.ValidateRefItem(this.OperationParameter.RefIndexValue.RefItem);
            return ok;
        }

        protected override object OnExecute()
        {
            var list = CreateGenericList(this.GetParameterValue(this.OperationParameter.Input) as IList);
            var value = this.GetParameterValue(this.OperationParameter.RefIndexValue);
            TypeConverter typeConverter = TypeDescriptor.GetConverter(GetListElementType(list.GetType()));
            // For example, in [5, 7, 7] the value "7" gives 1 and "9" gives -1. The converted
            // value is what IndexOf compares, so "7" can match the int 7 even though the raw
            // string would not.
            return list.IndexOf(typeConverter.ConvertFrom(value.ToString()));
        }

        /// <summary>
        /// This is left empty, so the output keeps the int type that GetOutputValueType reports.
        /// </summary>
        protected override void ChangeOutputType()
        {
        }
        protected override Type GetOutputValueType()
        {
            return typeof(int);
        }
        public override IOperationItem Clone(int squence)
        {
            CollectiveOperationGetIndexItem item = new CollectiveOperationGetIndexItem(this.AtomSetting);

            var xml = this.Serialize();
            item.Deserialize(xml);
            item.OperationParameter =this.OperationParameter.CloneParammeter() as GetIndexParameter;
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }
        #endregion

    }
}

/*
 * Sorts the input list and returns it, choosing the rule by element type. Booleans put true before
 * false. Strings sort by length and then by character code. Any other type uses the default
 * comparer of its values. The elements are copied into a List<object> and sorted there; the input
 * list is then cleared and refilled, so the returned list is the one obtained from
 * CreateGenericList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{
    public class CollectiveOperationAscendingOrderItem : CollectiveOperationItemBase
    {
        #region Properties
        public AscendingOrderParameter OperationParameter { set => base.OperationParameter = value; get => (AscendingOrderParameter)base.OperationParameter; }
        #endregion

        #region Ctor

        public CollectiveOperationAscendingOrderItem(AtomCollectionToolSetting atomSetting) :
            base(atomSetting, CollectiveOperationMethodEnums.AscendingOrder)
        {

        }
        #endregion

        #region Method

        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new AscendingOrderParameter(atom, this);
        }
        public override bool CheckValid()
        {
            bool ok = AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem);
            return ok;
        }

        protected override object OnExecute()
        {

            var inputValue = CreateGenericList(this.GetParameterValue(this.OperationParameter.Input) as IList);
            var elementType = GetListElementType(inputValue.GetType());
            List<object> sortObjects = new List<object>();
            foreach (var o in inputValue)
            {
                sortObjects.Add(o);
            }
            if (elementType == typeof(bool))
            {
                // OrderByDescending on bools puts true first, because true compares greater than
                // false.
                sortObjects = sortObjects.OrderByDescending(o => o).ToList();
            }
            else if (elementType == typeof(string))
            {
                // Shorter strings come first. Strings of equal length are compared char by char by
                // UTF-16 code, so the order is case-sensitive. For example, "Zb" sorts before "ab"
                // because 'Z' is 90 and 'a' is 97, and ["bb", "a", "ab"] becomes ["a", "ab",
                // "bb"].
                sortObjects.Sort((x, y) =>
                {
                    int lenx = x.ToString().Length;
                    int leny = y.ToString().Length;

                    if (lenx < leny)
                    {
                        return -1;
                    }
                    else if (lenx == leny)
                    {
                        int i = 0;
                        char[] cx = x.ToString().ToCharArray();
                        char[] cy = y.ToString().ToCharArray();
                        for (; i < lenx; ++i)
                        {
                            char tempx = cx[i];
                            char tempy = cy[i];
                            if (tempx < tempy)
                            {
                                return -1;
                            }
                            if (tempx > tempy)
                            {
                                return 1;
                            }
                        }
                    }
                    return 1;
                });
            }
            else
            {
                // This uses the default comparer, so the elements must implement IComparable.
                // Otherwise the sort throws.
                sortObjects = sortObjects.OrderBy(o => o).ToList();
            }
            // Clearing and refilling writes the sorted order back into the same list instance,
            // which is then returned.
            inputValue.Clear();
            sortObjects.ForEach(o =>
            {
                inputValue.Add(o);
            });


            return inputValue;
        }

        public override IOperationItem Clone(int squence)
        {
            CollectiveOperationAscendingOrderItem item = new CollectiveOperationAscendingOrderItem(this.AtomSetting);

            var xml = this.Serialize();
            item.Deserialize(xml);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as AscendingOrderParameter;
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }
        #endregion
    }
}

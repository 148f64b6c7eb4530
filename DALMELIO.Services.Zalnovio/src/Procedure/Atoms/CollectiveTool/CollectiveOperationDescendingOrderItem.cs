/*
 * Sorts the input list in descending order and returns it. OnExecute copies the elements into a
 * List<object>, picks a sort by the element type read from the list's runtime type (bool, string,
 * or any other type), then clears the list and adds the sorted elements back. CheckValid checks
 * only the Input reference, and Clone rebuilds the item through Serialize and Deserialize with a
 * cloned parameter.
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
    /// <summary>
    /// Mirror of the ascending item: sorts a copy of the input list descending.
    /// </summary>
    public class CollectiveOperationDescendingOrderItem : CollectiveOperationItemBase
    {

        #region Properties
        public DescendingOrderParameter OperationParameter { set => base.OperationParameter = value; get => (DescendingOrderParameter)base.OperationParameter; }
        #endregion

        #region Ctor

        public CollectiveOperationDescendingOrderItem(AtomCollectionToolSetting atomSetting) :
            base(atomSetting, CollectiveOperationMethodEnums.DescendingOrder)
        {

        }
        #endregion

        #region Method

        protected override ICollectiveOperationParameter CreateParameter(AtomCollectionToolSetting atom)
        {
            return new DescendingOrderParameter(atom, this);
        }
        public override bool CheckValid()
        {
            // Sorting reads only the input list, so no other reference is validated.
            bool ok = AtomSetting.ValidateRefItem(this.OperationParameter.Input.RefItem);
            return ok;
        }

        protected override object OnExecute()
        {
            var inputValue = CreateGenericList(this.GetParameterValue(this.OperationParameter.Input) as IList);
            // The elements are copied out first because the list is cleared before the sorted ones
            // are added back.
            List<object> sortObjects = new List<object>();
            foreach (var o in inputValue)
            {
                sortObjects.Add(o);
            }
            // A List<double>, for example, yields double and falls to the default
            // OrderByDescending branch.
            var elementType = GetListElementType(inputValue.GetType());
            if (elementType == typeof(bool))
            {
                // Bool sorts ascending here, so false comes before true, the reverse of the
                // ascending item.
                sortObjects = sortObjects.OrderBy(o => o).ToList();
            }
            else if (elementType == typeof(string))
            {
                // Longer strings come first. Among equal lengths, higher char codes come first, so
                // "aa" precedes "b".
                sortObjects.Sort((x, y) =>
                {
                    int lenx = x.ToString().Length;
                    int leny = y.ToString().Length;
                    // A shorter x falls through to the final return 1, so shorter strings go after
                    // longer ones, and "abc" precedes "zz".
                    if ( lenx > leny)
                    {
                        return -1;
                    }
                    else if (lenx == leny)
                    {
                        int i = 0;
                        char[] cx = x.ToString().ToCharArray();
                        char[] cy = y.ToString().ToCharArray();
                        // The loop compares char codes without culture rules, so "a" (97) precedes
                        // "A" (65).
                        for (; i < lenx; ++i)
                        {
                            char tempx = cx[i];
                            char tempy = cy[i];
                            if (tempx > tempy)
                            {
                                return -1;
                            }
                            if (tempx < tempy)
                            {
                                return 1;
                            }
                        }
                    }
                    // As in the ascending sort, equal strings return 1, so duplicates have no
                    // fixed order.
                    return 1;
                });
            }
            else
            {
                // The default comparer needs elements that implement IComparable and can be
                // compared with each other; otherwise the sort throws.
                sortObjects = sortObjects.OrderByDescending(o => o).ToList();

            }

            // Refilling the same instance returns the list that CreateGenericList produced, now in
            // sorted order.
            inputValue.Clear();
            sortObjects.ForEach(o =>
            {
                inputValue.Add(o);
            });
            return inputValue;
        }

        public override IOperationItem Clone(int squence)
        {
            CollectiveOperationDescendingOrderItem item = new CollectiveOperationDescendingOrderItem(this.AtomSetting);

            var xml = this.Serialize();
            item.Deserialize(xml);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as DescendingOrderParameter;
            // Clone_ChangeInfo is passed the new sequence together with this item's name.
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }
        #endregion
    }
}

/*
 * A concrete internal DataItem that adds no behaviour; its full constructor hands id, name, type
 * and value to the base, then sets the IsFixed and IsOtherItem flags.
 */
using System;
using System.Reflection.Emit;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio
{
    class CommonResultItem : DataItem, ICommonResultItem
    {
        public CommonResultItem()
        {
        }

        public CommonResultItem(string id, string name, bool isFixed, Type type, object value, bool isOtherItem = false) : base(id, name, type, value)
        {
            IsFixed = isFixed;
            IsOtherItem = isOtherItem;
        }
    }
}

/*
 * A public concrete DataItem with no added behaviour. Its full constructor lets value default to
 * null, so the base resets it to the type's default, then sets IsFixed and IsOtherItem.
 */
using System;
using System.Reflection.Emit;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio
{
    public class OutputItem : DataItem, IOutputItem
    {
        public OutputItem()
        {
        }

        public OutputItem(string id, string name, bool isFixed, Type type, object value = null, bool isOtherItem = false) : base(id, name, type, value)
        {
            IsFixed = isFixed;
            IsOtherItem = isOtherItem;
        }
    }
}

/*
 * Holds a fixed string value together with an optional display text and description; both optional
 * parts stay null when not supplied, and all three are read-only after construction.
 */
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class ConstStringValueInfo
    {
        public ConstStringValueInfo(string value, string displayValue = null, string description = null)
        {
            this.Value = value;
            this.DisplayValue = displayValue;
            this.Description = description;
        }

        public string Value { get; }
        public string DisplayValue { get; }
        public string Description { get; }
    }

}

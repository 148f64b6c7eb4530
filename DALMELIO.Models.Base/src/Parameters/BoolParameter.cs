/*
 * Boolean parameter that exposes its value as index 0 or 1 and, when reading text, treats only 0
 * and false, in any letter case, as false.
 */
using System;
using System.Globalization;
using DALMELIO.Models.Base.ParamMetas;

namespace DALMELIO.Models.Base.Parameters
{
    [Serializable]
    public class BoolParameter : Parameter<bool>
    {
        /// <summary>
        /// Any nonzero index sets true, so setting 2 reads back as 1.
        /// </summary>
        public override int Index
        {
            get
            {
                return Value == true ? 1 : 0;
            }
            set
            {
                Value = value == 0 ? false : true;
            }
        }
        
        public BoolParameter(ParameterMeta meta) : base(meta)
        {


        }

        public override string GetAsString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null or empty text leaves the value unchanged; any other text besides 0 and false, such
        /// as no, means true.
        /// </summary>
        public override void SetFromString(string textValue)
        {
            if(string.IsNullOrEmpty(textValue))
            {
                return;
            }

            Value = (textValue == "0" || textValue.ToLower() == "false") ? false : true;
        }

        public override void SetFromObject(object value)
        {
            var str = value as string;
            if (str != null)
            {
                Value = (str == "0" || str.ToLower() == "false") ? false : true;
            }
            else
            {
                // Non-string values go through Convert.ToBoolean, so an int 0 gives false and null
                // gives false.
                Value = Convert.ToBoolean(value);
            }
        }

        public override object GetAsObject()
        {
            return Value;
        }

        protected override bool Equals(bool value)
        {
            return Value == value;
        }
    }
}

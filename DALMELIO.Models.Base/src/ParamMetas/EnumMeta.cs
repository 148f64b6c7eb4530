/*
 * Describes a parameter whose values are a list of strings, stored with surrounding double quotes
 * removed, and creates StringParameter instances. GetDefault accepts default text that is one of
 * the listed values. Otherwise it logs an error and picks a fallback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class EnumMeta : ParameterMeta
    {
        public string[] Values { get; private set; }

        public bool DefaultMaxIfNotExists { get; set; }



        public EnumMeta(string name, string[] values)
        {
            Name = name;
            Values = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Trim strips every leading and trailing double quote, so quoted text is stored
                // bare.
                Values[i] = values[i].Trim('"');
            }
        }

        public EnumMeta(string name, List<string> values)
        {
            Name = name;
            Values = new string[values.Count];
            for (int i = 0; i < values.Count; i++)
            {
                Values[i] = values[i].Trim('"');
            }

        }

        /// <summary>
        /// Unlike the constructors, Update stores the array as given, without trimming quotes.
        /// </summary>
        public void Update(string[] values)
        {
            this.Values = values;
        }

        public override string ToString()
        {
            var body = new StringBuilder();
            body.Append(Name + " [");
            foreach (var item in Values)
            {
                body.AppendFormat("{0} ", item);
            }
            body.Append("]");

            return body.ToString();
        }

        /// <summary>
        /// Exact, case-sensitive comparison; returns -1 when the value is not listed.
        /// </summary>
        public int IndexOf(string value)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                if (Values[i] == value)
                    return i;
            }

            return -1;
        }

        public override object GetDefault(string defaultValue)
        {
            // Quotes are trimmed before matching; a null defaultValue throws here.
            defaultValue = defaultValue.Trim('"');

            var index = -1;
            for (int i = 0; i < this.Values.Length; i++)
			{
                if(this.Values[i] == defaultValue)
                {
                    index = i;
                    break;
                }
		    }

            if (index >= 0)
                return defaultValue;

            Logger.WriteLineError("Parameter {0}. the default value {1} is not defined.", Name, defaultValue);

            // With DefaultMaxIfNotExists set, text that is empty, contains TTA, or contains SRI
            // while the Vspeckle1New flag is not 1 maps to the fourth value, or to the last when
            // fewer than four exist (for two values that is index 1). Other unlisted text is
            // returned unchanged. Without the flag the first value is used.
            if (Values.Length > 0)
            {
                if (DefaultMaxIfNotExists)
                {
                    var showVspeckle =
                        ResourceManager.GetValue<int>("Product-OptionalFeatures", "Vspeckle1New", 0) == 1;
                    if (string.IsNullOrEmpty(defaultValue) || defaultValue.Contains("TTA")
                        || (defaultValue.Contains("SRI") && !showVspeckle))
                        return Values[Math.Min(Values.Length - 1, 3)];
                    else
                        return defaultValue;
                }

                return Values.First();
            }


            // With an empty value list the unlisted text is returned as is.
            return defaultValue;
        }

        public override ParameterBase CreateParameter()
        {
            return new StringParameter(this);
        }

        public override int GetSteps()
        {
            return Values.Length;
        }
    }
}

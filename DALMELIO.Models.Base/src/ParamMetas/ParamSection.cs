/*
 * Turns the text of one parameter definition into a typed metadata object and keeps those objects,
 * in order, for one named section. AddParam strips comment text and chooses the type from the
 * bracket contents or a leading keyword. It then hands the text to a Create method, which parses
 * its part, stamps RawValue with the original text and Section with this section's name, and
 * appends the result. ParamSection is the abstract base shared with ParamDefaultValueSection, and
 * CreateMeta parses a single definition through a temporary section.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class ParamMetaSection : ParamSection
    {
        public ParamMetaSection(string name)
        {
            this.Name = name;
            _parameters = new List<ParameterMeta>();
        }

        /// <summary>
        /// Any meta with the same name is removed before parsing, so a redefinition that fails to
        /// parse leaves the name with no meta at all. Returns true once a meta is added and false
        /// when parsing threw and the error was logged.
        /// </summary>
        public override bool AddParam(
            string paramName,
            string valueToBeParsed,
            bool escapeCharSensitive = true)
        {
            try
            {
                var foundIdx = _parameters.FindIndex(param => param.Name == paramName);
                if (foundIdx >= 0)
                {
                    _parameters.RemoveAt(foundIdx);
                }

                var textToBeParsed = TokenHelper.DeleteComment(valueToBeParsed);

                // Text containing '[' is classified by the first marker after it: a quote gives an
                // enum, a comma a linear set, a colon a range, and none of them an array. For
                // example [0, 10, 5] is linear, [0:100] a range, ["lo" "hi"] an enum and [1 2 4]
                // an array.
                int idxOfArraySyboml = textToBeParsed.IndexOf("[");
                if (idxOfArraySyboml >= 0)
                {
                    for (int i = idxOfArraySyboml + 1; i < textToBeParsed.Length; i++)
                    {
                        if (textToBeParsed[i] == '"')
                        {
                            CreateEnumMeta(paramName, textToBeParsed, valueToBeParsed);
                            return true;
                        }
                        if (textToBeParsed[i] == ',')
                        {
                            CreateLinearMeta(paramName, textToBeParsed, valueToBeParsed);
                            return true;
                        }

                        if (textToBeParsed[i] == ':')
                        {
                            CreateRangeMeta(paramName, textToBeParsed, valueToBeParsed);
                            return true;
                        }
                    }

                    CreateArrayMeta(paramName, textToBeParsed, valueToBeParsed);
                    return true;
                }

                // These keyword checks are only reached when the text has no '['.
                if (textToBeParsed.StartsWith("string"))
                {
                    CreateStringMeta(paramName, textToBeParsed, valueToBeParsed);
                    return true;
                }

                if (textToBeParsed.StartsWith("boolean"))
                {
                    CreateBoolMeta(paramName, valueToBeParsed);
                    return true;
                }

                // Any other text is kept as a string meta that only records its raw text.
                CreateUnknownMeta(paramName, valueToBeParsed);
                return true;
            }
            catch (Exception)
            {
                Logger.WriteLineError("Unknown format for '{0}'", valueToBeParsed);
            }

            return false;
        }

        private void CreateUnknownMeta(string name, string textToBeParsed)
        {
            var meta = new StringMeta(name);
            meta.Section = this.Name;
            meta.RawValue = textToBeParsed;
            _parameters.Add(meta);
        }

        private void CreateStringMeta(string name, string substring, string textToBeParsed)
        {
            var meta = new StringMeta(name);
            meta.Section = this.Name;
            meta.RawValue = textToBeParsed;
            _parameters.Add(meta);
        }

        /// <summary>
        /// Splits on spaces and tabs and drops empty pieces, so a run of blanks acts as one
        /// separator.
        /// </summary>
        private string[] Split(string rawValue)
        {
            return rawValue.Split(new[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Parses the blank-separated numbers between the first '[' and the last ']' with the
        /// invariant culture, so [1 2.5 4] gives 1, 2.5 and 4. A missing ']' makes the Substring
        /// length negative, and AddParam catches and logs the exception.
        /// </summary>
        private void CreateArrayMeta(string name, string substring, string textToBeParsed)
        {
            int strIdx = substring.IndexOf('[');
            strIdx += 1;
            int endIdx = substring.LastIndexOf(']');
            endIdx -= 1;
            var arrayValue = Split(substring.Substring(strIdx, endIdx - strIdx + 1));

            float[] values = new float[arrayValue.Length];
            for (int i = 0; i < arrayValue.Length; ++i)
            {
                values[i] = float.Parse(arrayValue[i], CultureInfo.InvariantCulture);
            }

            var meta = new ArrayMeta(name, values);
            meta.RawValue = textToBeParsed;
            meta.Section = Name;
            _parameters.Add(meta);
        }

        /// <summary>
        /// Collects each quoted word inside the brackets with its quotes kept, so ["lo" "hi"]
        /// yields "lo" and "hi". Text outside quotes, such as commas, is ignored, and an unmatched
        /// final quote ends the scan without adding a word.
        /// </summary>
        private void CreateEnumMeta(string name, string substring, string textToBeParsed)
        {
            int strIdx = substring.IndexOf('[');
            strIdx += 1;
            int endIdx = substring.LastIndexOf(']');
            endIdx -= 1;

            substring = substring.Substring(strIdx, endIdx - strIdx + 1);
            List<string> words = new List<string>();

            strIdx = 0;
            while (strIdx < substring.Length)
            {
                strIdx = substring.IndexOf('"', strIdx, substring.Length - strIdx);
                endIdx = substring.IndexOf('"', strIdx + 1, substring.Length - strIdx - 1);
                if (strIdx < 0 || endIdx < 0)
                {
                    break;
                }

                words.Add(substring.Substring(strIdx, endIdx - strIdx + 1));
                strIdx = endIdx + 1;
            }

            var meta = new EnumMeta(name, words);
            meta.RawValue = textToBeParsed;
            meta.Section = Name;
            _parameters.Add(meta);
        }

        private void CreateBoolMeta(string name, string textToBeParsed)
        {
            var meta = new BoolMeta(name);
            meta.Section = this.Name;
            meta.RawValue = textToBeParsed;
            _parameters.Add(meta);
        }

        /// <summary>
        /// Needs exactly three comma-separated values: the first two parse as floats and the third
        /// as an integer, so [0, 10, 5] gives 0, 10 and 5. Any other count throws FormatException.
        /// </summary>
        private void CreateLinearMeta(string name, string substring, string textToBeParsed)
        {
            int strIdx = substring.IndexOf('[');
            strIdx += 1;
            int endIdx = substring.LastIndexOf(']');
            endIdx -= 1;

            var values = substring.Substring(strIdx, endIdx - strIdx + 1).Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 3)
            {
                throw new FormatException(string.Format("Invalid data format: {0}, {1}", name, substring));
            }
            var begin = float.Parse(values[0], CultureInfo.InvariantCulture);
            var end = float.Parse(values[1], CultureInfo.InvariantCulture);
            var step = int.Parse(values[2], CultureInfo.InvariantCulture);
            var meta = new LinearMeta(name, begin, end, step);
            meta.RawValue = textToBeParsed;
            meta.Section = Name;
            _parameters.Add(meta);
        }

        /// <summary>
        /// Needs exactly two colon-separated floats, so [0:100] gives min 0 and max 100. Empty
        /// pieces are dropped, so [:100] has one value and throws FormatException.
        /// </summary>
        private void CreateRangeMeta(string name, string substring, string textToBeParsed)
        {
            var strIdx = substring.IndexOf('[');
            strIdx += 1;
            var endIdx = substring.LastIndexOf(']');
            endIdx -= 1;

            var values = substring.Substring(strIdx, endIdx - strIdx + 1).Split(new[] {':'}, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length != 2)
            {
                throw new FormatException(string.Format("Invalid data format: {0}, {1}", name, substring));
            }
            float min = float.Parse(values[0], CultureInfo.InvariantCulture);
            var max = float.Parse(values[1], CultureInfo.InvariantCulture);

            var meta = new RangeMeta(name, min, max);
            meta.RawValue = textToBeParsed;
            meta.Section = Name;

            _parameters.Add(meta);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Holds metas in the order they were added; Params hands out this same list, not a copy.
        /// </summary>
        private List<ParameterMeta> _parameters;

        public List<ParameterMeta> Params
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Returns null for null or empty text, and also when parsing failed, since the temporary
        /// section's list then stays empty. The name defaults to temp, and the meta's Section is
        /// the empty string.
        /// </summary>
        public static ParameterMeta CreateMeta(string textToBeParsed, string name = null)
        {
            if (!string.IsNullOrEmpty(textToBeParsed))
            {
                if (string.IsNullOrEmpty(name))
                {
                    name = "temp";
                }

                ParamMetaSection section = new ParamMetaSection("");
                section.AddParam(name, textToBeParsed);
                return section.Params.FirstOrDefault();
            }
            return null;
        }
    }

    /// <summary>
    /// Base for the section types the loader fills: subclasses set Name, and AddParam receives each
    /// name and value text read under the section header.
    /// </summary>
    public abstract class ParamSection : INamedObject<string>
    {
        public string Name { get; protected set; }

        public abstract bool AddParam(
            string name,
            string valueToBeParsed,
            bool escapeCharSensitive = true);
    }
}

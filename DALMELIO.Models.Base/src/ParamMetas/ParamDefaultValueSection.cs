/*
 * Keeps one section's default values as ordered name/value text pairs. AddParam replaces any pair
 * with the same name and appends the new one at the end, so a redefined name moves to the back.
 * Clone gives an independent list holding the same pairs.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class ParamDefaultValueSection : ParamSection
    {
        public List<KeyValuePair<string, string>> Parameters
        {
            get { return _parameters; }
            private set { _parameters = value; }
        }

        public ParamDefaultValueSection(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Returns false on every path, both after adding the pair and after logging a failure.
        /// </summary>
        public override bool AddParam(
            string name,
            string valueToBeParsed,
            bool escapeCharSensitive = true)
        {
            try
            {
                var foundIdx = _parameters.FindIndex(pair => pair.Key == name);
                if (foundIdx >= 0)
                {
                    // Removing the earlier match first keeps names added through this method
                    // unique, so the latest definition wins.
                    _parameters.RemoveAt(foundIdx);
                }

                var value = valueToBeParsed;
                if (escapeCharSensitive)
                {
                    // Only spaces are trimmed here, not tabs.
                    value = TokenHelper.DeleteComment(valueToBeParsed).Trim(new[] {' '});
                }

                _parameters.Add(new KeyValuePair<string, string>(name, value));
            }
            catch (Exception)
            {
                Logger.WriteLineError("Unknown format for '{0}'", valueToBeParsed);
            }

            return false;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The clone gets its own list, so adding or removing pairs on it leaves this section's
        /// list unchanged.
        /// </summary>
        public ParamDefaultValueSection Clone()
        {
            var clone = new ParamDefaultValueSection(Name)
            {
                Parameters = new List<KeyValuePair<string, string>>(),
            };
            foreach (var pair in _parameters)
            {
                clone.Parameters.Add(new KeyValuePair<string, string>(pair.Key, pair.Value));
            }

            return clone;
        }
        private List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();
    }
}

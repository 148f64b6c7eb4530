/*
 * Holds an ordered list of status bits under a name and display name; the index defaults to -1
 * when the two-argument constructor is used.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.CognexExt.Models.Devices.Communication
{
    public class BitDataStatusGroup
    {
        public string Name { get; }
        public string DisplayName { get; }
        public int Index { get; }
        public List<BitDataStatusItem> BitItems { get; }
        /// <summary>
        /// A linear search returns the first item with an equal name, so a duplicate name hides
        /// later items; the result is null when no name matches.
        /// </summary>
        public BitDataStatusItem this[string name] => BitItems.Find(x => x.Name == name);

        public BitDataStatusGroup(string name, string displayName) : this(name, displayName, -1) { }
        public BitDataStatusGroup(string name, string displayName, int index)
        {
            Name = name;
            DisplayName = displayName;
            BitItems = new List<BitDataStatusItem>();
            Index = index;
        }
        public void Add(BitDataStatusItem item)
        {
            BitItems.Add(item);
        }

        public void AddRange(params BitDataStatusItem[] items)
        {
            BitItems.AddRange(items);
        }
    }
}

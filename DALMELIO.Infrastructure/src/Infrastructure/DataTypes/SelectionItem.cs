/*
 * Pairs a display description with a string value and compares items by both. Integer values are
 * stored as invariant-culture strings, so 5 becomes "5" under any culture. The single-argument
 * constructors use the same text for both properties.
 */
using System;
using System.Globalization;

namespace DALMELIO.Infrastructure.DataTypes
{
    public class SelectionItem
    {
        public string Description { get; set; }
        public string Value { get; set; }

        public SelectionItem(string description, int value)
        {
            Description = description;
            Value = value.ToString(CultureInfo.InvariantCulture);
        }

        public SelectionItem(int value)
            : this(value.ToString(CultureInfo.InvariantCulture))
        {
        }

        public SelectionItem(string value)
        {
            Description = value;
            Value = value;
        }

        public SelectionItem()
        {
        }

        public override string ToString()
        {
            return Description;
        }

        protected bool Equals(SelectionItem other)
        {
            return String.Equals(Description, other.Description) && String.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplies the description hash by 397 before the XOR, so swapping description
                // and value usually changes the hash; a null part counts as 0.
                return ((Description != null ? Description.GetHashCode() : 0) * 397) ^ (Value != null ? Value.GetHashCode() : 0);
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a derived instance never equals a base
            // SelectionItem holding the same texts.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((SelectionItem)obj);
        }
    }
}

/*
 * Attribute that carries an optional string, set through the constructor or the property. The
 * parameterless constructor leaves it null.
 */
using System;

namespace DALMELIO.Core.Utilities
{
    public class TranslaterDescriptionAttribute : Attribute
    {
        public TranslaterDescriptionAttribute()
        {

        }

        public TranslaterDescriptionAttribute(string translaterDescription)
        {
            TranslaterDescription = translaterDescription;
        }

        public string? TranslaterDescription { get; set; }
    }
}

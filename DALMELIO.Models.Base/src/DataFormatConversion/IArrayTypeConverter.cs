/*
 * A converter that also reports the ElementType of the arrays it handles.
 */
using System;

namespace DALMELIO.Models.Base.DataFormatConversion
{
    public interface IArrayTypeConverter : ITypeConverter
    {
        Type ElementType { get; }
    }
}

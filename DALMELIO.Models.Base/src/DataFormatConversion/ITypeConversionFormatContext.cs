/*
 * A format context that serializes itself, carries a string name and produces a copy of itself
 * through Clone.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Models.Base.DataFormatConversion
{
    public interface ITypeConversionFormatContext : ISerialize, INamedObject<string>
    {
        ITypeConversionFormatContext Clone();
    }
}

/*
 * Pairs true and false values, each tagged with a string key through
 * TranslaterDescriptionAttribute.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Infrastructure.Enums
{
    public enum TrueFalseEnum
    {
        [TranslaterDescriptionAttribute("Common.True")] True,
        [TranslaterDescriptionAttribute("Common.False")] False,
    }
}

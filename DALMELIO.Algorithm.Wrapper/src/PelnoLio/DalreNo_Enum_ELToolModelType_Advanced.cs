/*
 * Model types COMMON_0 and FAST_1, whose values match their suffixes, each tagged with a
 * TranslaterDescription key string.
 */
using DALMELIO.Core.Utilities;

namespace PelnoLio
{
    [TranslaterDescription("Atom.ELTool.ModelType")]
    public enum DalreNo_Enum_ELToolModelType_Advanced
    {
        [TranslaterDescription("Atom.ELTool.ModelType.Common")]
        COMMON_0,
        [TranslaterDescription("Atom.ELTool.ModelType.Fast")]
        FAST_1
    }
}

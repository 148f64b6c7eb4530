/*
 * Precision levels whose name suffixes match their values, so MID is 0, LOW is 1 and HIGH is 2;
 * each key ends in the same digit.
 */
using DALMELIO.Core.Utilities;

namespace PelnoLio
{
    public enum DalreNo_Enum_ELDetToolPrecisionType_Advanced
    {
        [DALMELIO.Core.Utilities.TranslaterDescription("Atom.ELTool.PRECISION0")]
        VDET_MID_PRECISION_0,
        [DALMELIO.Core.Utilities.TranslaterDescription("Atom.ELTool.PRECISION1")]
        VDET_LOW_PRECISION_1,
        [DALMELIO.Core.Utilities.TranslaterDescription("Atom.ELTool.PRECISION2")]
        VDET_HIGH_PRECISION_2
    }
}

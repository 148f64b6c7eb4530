/*
 * Lists the two number display formats, decimal and percentage, each tagged with a
 * TranslaterDescription key.
 */
using System;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting.MultiConverter
{
    public enum DecimalFormat
    {
        [TranslaterDescriptionAttribute("Atom.MultiConverter.DecimalFormat.Decimal")]
        Decimal,
        [TranslaterDescriptionAttribute("Atom.MultiConverter.DecimalFormat.Percentage")]
        Percentage,
    }
}

/*
 * Declares the generate modes and a calculation contract. Its Caculate method pulls referenced
 * values through a getter, supplied by the caller, that maps a RefItemBase to an object.
 */
using System;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    public enum GenereateMode
    {
        EachRun,
        EveryDay,
        OnlyOne,
    }
    public interface IResultDataCaculate
    {
        void Caculate(Func<RefItemBase, object> refItemDataGetter);

    }
}

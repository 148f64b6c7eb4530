/*
 * Keeps a readable list of BuildInfo entries for atoms, with Add by atom, InfoType and text,
 * Remove by atom, a change event and reset through IResetService.
 */
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    public interface IBuildResultService : IResetService
    {
        event CollectionChangedEventHandler<BuildInfo<IAtom>> InfosChanged;
        IReadableList<BuildInfo<IAtom>> Infos { get; }
        void Add(IAtom atom, InfoType infoType, string info);
        void Remove(IAtom atom);
    }


}

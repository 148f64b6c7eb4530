/*
 * Runs string-key searches over atoms, variables, devices, HMI tools and recipe items, each
 * returning a List of ISearchResult for that type. Four of the eight methods return atom results,
 * each searching by a different criterion.
 */
using System.Collections.Generic;

using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Models.Base.Specific
{
    public interface ISearchService : IResetService
    {
        List<ISearchResult<IAtom>> SearchAtoms(string key);

        List<ISearchResult<IAtom>> SearchRefVariableAtoms(string key);

        List<ISearchResult<IVariableItem>> SearchVariables(string key);

        List<ISearchResult<IDevice>> SearchDevices(string key);

        List<ISearchResult<IHMITool>> SearchHMIs(string key);

        List<ISearchResult<IRecipeItem>> SearchRecipes(string key);

        List<ISearchResult<IAtom>> SearchPinsAtoms(string key);

        List<ISearchResult<IAtom>> SearchAtomTypeAtoms(string key);
    }
}

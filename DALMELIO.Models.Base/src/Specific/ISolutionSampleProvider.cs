/*
 * Supplies sample projects arranged as a list of project groups.
 */
using System.Collections.Generic;

using DALMELIO.Models.Base.Specific.SolutionManager;

namespace DALMELIO.Models.Base.Specific
{
    public interface ISolutionSampleProvider
    {
        IList<ProjectGroupInfo> ProjectGroups { get; }
    }
}

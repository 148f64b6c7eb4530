using System.Collections.Generic;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>Runs the steps of inner atoms of an atom, in order, on one image.</summary>
    public interface IInnerAtomStepManager
    {
        IEnumerable<IInnerAtomStep> InnerAtomStepsList { get; }

        bool AddStep(IInnerAtomStep step);

        bool RemoveStep(int index, bool disposeIt = false);

        bool StartRun();

        bool StopRun();

        bool GetSettingStatus();
    }
}

/*
 * Holds a list of process units that Reset disposes and then empties, so the set can be filled
 * again.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using System.Collections.Generic;

namespace DALMELIO.Services.Zalnovio.Procedure.Process
{
    public class ProcessSet : IProcessSet
    {
        public IList<IProcessUnit> ProcessUnits { get; }

        public ProcessSet()
        {
            ProcessUnits = new List<IProcessUnit>();
        }

        public void Reset()
        {
            // Each unit is disposed before Clear, while the list still refers to it.
            foreach (var unit in ProcessUnits)
            {
                unit.Dispose();
            }

            ProcessUnits.Clear();
        }
    }
}

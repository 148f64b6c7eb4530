/*
 * Setting type for the universal snap step, adding nothing to what AtomSnapSetting stores.
 */
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.DB;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public class AtomSnapUniversalSetting : AtomSnapSetting
    {
        public AtomSnapUniversalSetting()
        {
        }


    }
}

/*
 * Adds nothing to AtomSnapSetting; it gives AtomSnapVP its own setting type.
 */
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Algorithm.Models
{
    public class AtomSnapVPSetting : AtomSnapSetting
    {      
       
    }
}

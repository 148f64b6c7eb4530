/*
 * Cognex-specific snap setting that adds nothing to AtomSnapSetting.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.CognexExt.Models.Atoms;

public class AtomSnapCogSetting : AtomSnapSetting
{
}

/*
 * Light setup works either by parsing commands (0) or by direct setup (1).
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public enum LightSetupWorkMode
    {
        AtomLightMode_ParsingCommands = 0,
        AtomLightMode_DirectlySetup = 1
    }
}

/*
 * Empty abstract base that joins InputSettingBase with the IAtomInputSetting interface.
 */
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public abstract class AtomInputSettingBase : InputSettingBase, IAtomInputSetting
    {
    }
}

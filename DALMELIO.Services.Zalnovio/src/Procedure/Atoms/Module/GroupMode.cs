/*
 * Lists the static and dynamic group modes, each tagged with a TranslaterDescription key used by
 * the group module settings.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Module
{
    public enum GroupMode
    {
        [TranslaterDescriptionAttribute("Atom.GroupModule.SettingWindow.GroupMode.Static")]
        Static,
        [TranslaterDescriptionAttribute("Atom.GroupModule.SettingWindow.GroupMode.Dynamic")]
        Dynamic,
    }
}

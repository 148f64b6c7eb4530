/*
 * Snap settings view model for the Cognex extension that adds nothing of its own: it only passes
 * the atom to the AtomSettingSnapViewModel constructor, so all behaviour comes from that base.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public class AtomSettingSnapCogViewModel : AtomSettingSnapViewModel
    {
        public AtomSettingSnapCogViewModel(IAtom atom) : base(atom)
        {
        }
    }
}

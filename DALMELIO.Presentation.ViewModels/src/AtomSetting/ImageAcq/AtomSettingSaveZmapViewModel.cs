/*
 * Adapts the save-image settings panel to zmap data. It lets the base build its items first, then
 * takes the zmap setting, relabels the image input and refreshes visibility. The format list comes
 * from the setting type's static list.
 */
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class AtomSettingSaveZmapViewModel : AtomSettingSaveImageViewModel
    {
        private AtomSaveZmapSetting _setting = null;

        public AtomSettingSaveZmapViewModel(IAtom atom)
            : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            var atom = Atom;
            _setting = atom.Setting as AtomSaveZmapSetting;
            ImageVM.Description = "Atom.SaveZmap.Data";
            UpdateControlStatus();
        }

        protected override List<string> GetSupportFormats()
        {
            // Returns a new list, so callers that change it leave the static format list
            // untouched.
            return new List<string>(AtomSaveZmapSetting.SupportZmapSaveFormats);
        }
    }
}

/*
 * Settings view model for an atom whose setting converts a bitmap to an ICogImage; its screen
 * holds a single reference picker for the setting's Image, added in InitializeSettingItems.
 */
using DALMELIO.CognexExt.Models;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public class AtomSettingBitmapToICogImageViewModel : AtomSettingViewModelBase
    {
        public AtomSettingBitmapToICogImageViewModel(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// Adds the image picker only when the setting is an AtomBitmapToICogImageSetting;
        /// otherwise the screen has no items.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            var setting = InputSetting as AtomBitmapToICogImageSetting;
            if (setting != null)
            {
                // The picker gets the atom, its whole Setting and setting.Image as the chosen
                // reference; Description is the raw key text, not passed through TranslateHelper.
                var image = new AtomRefItemControlViewModel(Atom, Atom.Setting, setting.Image)
                {
                    Description = "Atom.BitmapToICogImage.Image"
                };
                Items.Add(image);
            }
        }
    }
}

/*
 * Holds the atom behind a set-pin wizard step, exposes the atom's setting, and translates resource
 * keys for the step's labels. Each step sets its own tag, index and header, and calls this OnClean
 * to release the atom.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public abstract class NavigateItemViewModel : NavigateBarItemViewModel
    {
        public NavigateItemViewModel(AtomBase atom)
        {
            Atom = atom;
            // Steps are visible as soon as they are built.
            IsVisible = true;
        }

        public AtomBase Atom { get; set; }

        public Models.Base.Specific.Procedure.IAtomInputSetting Setting
        {
            get
            {
                // Read on each access, so the value follows whatever setting the current Atom
                // holds.
                return Atom.Setting;
            }
        }

        public string Translate(string key)
        {
            return TranslateHelper.Translate(key, true, false);
        }

        /// <summary>
        /// Pairs each enum value with the translation of its name as the key. Enum values come back
        /// in ascending order of their numeric value. Because of yield, translation happens only as
        /// the result is enumerated.
        /// </summary>
        protected IEnumerable<KeyValuePair<System.Enum, string>> GetEnumValues(System.Type enumType)
        {
            var enums = System.Enum.GetValues(enumType).Cast<System.Enum>();
            foreach (var item in enums)
            {
                yield return new KeyValuePair<System.Enum, string>(item, Translate(item.ToString()));
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Atom is cleared after the base clean, so later Setting reads throw.
            Atom = null;
        }
    }
}

/*
 * Abstract base for checkerboard parameter editors. It keeps the CalibManager and reads the
 * parameter through it on each access, so the current parameter is always returned. Subclasses get
 * translated enum lists for selection and must implement Update themselves.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public abstract class CheckerboardParameterViewModel
        : ViewModel
    {
        public ICheckerboardParameter CheckerboardParameter
        {
            get { return CalibManager.CheckerboardParameter; }
        }

        public CalibManager CalibManager { get; private set; }

        public CheckerboardParameterViewModel(CalibManager calibManager)
        {
            CalibManager = calibManager;
        }

        /// <summary>
        /// Lazily pairs each value of the given enum type with its translated text, keyed by the
        /// value's name. For example, a value named X looks up "Atom.Calibration.X".
        /// </summary>
        protected IEnumerable<KeyValuePair<System.Enum, string>> GetEnumValues(System.Type enumType)
        {
            var values = System.Enum.GetValues(enumType).Cast<System.Enum>();

            foreach (var v in values)
            {
                yield return new KeyValuePair<System.Enum, string>(v, Translate(v.ToString()));
            }
        }

        public string Translate(string key)
        {
            return TranslateHelper.Translate($"Atom.Calibration.{key}");
        }

        public abstract void Update();

        protected override void OnClean()
        {
            base.OnClean();

            CalibManager = null;
        }

    }
}

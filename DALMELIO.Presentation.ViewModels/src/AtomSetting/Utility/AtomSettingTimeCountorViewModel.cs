/*
 * Shows one reference editor, bound to the StartTime reference of the time-counting atom's
 * setting, and adds it only when the input setting has the expected type.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    public class AtomSettingTimeCountorViewModel : AtomSettingViewModelBase
    {
        #region Fields

        private AtomTimeCountorSetting _setting;

        #endregion

        #region Constructors

        public AtomSettingTimeCountorViewModel(IAtom atom) : base(atom)
        {
        }

        #endregion

        #region Method

        protected override void InitializeSettingItems()
        {
            this._setting = this.InputSetting as AtomTimeCountorSetting;

            // For any other setting type the as cast yields null and no items are added.
            if (this._setting != null)
            {
                var refInputItem = new AtomRefItemControlViewModel(this.Atom, this._setting, _setting.StartTime)
                {
                    Description = "Atom.TimeCountor.StartTime"
                };

                this.Items.Add(refInputItem);
            }
        }
        #endregion
    }
}

/*
 * Builds the settings view model for a group-module atom. InitializeSettingItems casts the atom
 * and its setting to the group-module types and creates a diagram designer from the setting's flow
 * page before running the base initialization, and OnClean cleans that designer before the base
 * cleanup.
 */
#pragma warning disable CS8601 // 可能的 null 參考指派。
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using DALMELIO.Models.Base.Specific.Factory;


namespace DALMELIO.Presentation.ViewModels.AtomSetting.Module
{
    public class AtomSettingGroupModuleViewModel : AtomSettingViewModelBase, IAtomGroupSettingViewModel, IAtomSettingViewModel
    {
        protected override void OnClean()
        {
            // DesignerViewModel is only assigned in InitializeSettingItems, so cleaning assumes
            // initialization has run.
            DesignerViewModel.Clean();
            base.OnClean();
        }

        #region Property

        public GroupDiagramDesignerViewModel DesignerViewModel { get; private set; }

        public AtomSettingGroupModule MySetting { get; set; }

        public AtomGroupModule MyAtom { get; set; }

        #endregion Property

        #region Constructor

        public AtomSettingGroupModuleViewModel(IAtom atom) : base(atom)
        {

        }

        #endregion

        protected override void InitializeSettingItems()
        {
            MySetting = this.Atom.Setting as AtomSettingGroupModule;
            MyAtom = this.Atom as AtomGroupModule;

            // Requires an AtomGroupModule whose setting is an AtomSettingGroupModule; otherwise
            // the as-casts give null and reading MyGroupFlowPage throws.
            DesignerViewModel = new GroupDiagramDesignerViewModel(MySetting.MyGroupFlowPage, MyAtom, MySetting)
            {
                Description = MyAtom.DisplayName,
            };

            base.InitializeSettingItems();
        }


    }
}

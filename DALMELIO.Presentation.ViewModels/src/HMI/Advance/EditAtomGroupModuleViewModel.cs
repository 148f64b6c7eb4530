/*
 * Builds the editing view for a group module: a toolbox filtered for module editing next to the
 * group's designer, with the designer's setting-window, start and stop buttons hidden. The
 * constructor creates and configures both parts, and OnClean releases them together.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting.Module;
using DALMELIO.Presentation.ViewModels.AtomToolBox;
using DALMELIO.Models.Base.Specific.Procedure;
namespace DALMELIO.Presentation.ViewModels.HMI.Advance
{
    public class EditAtomGroupModuleViewModel : ViewModel
    {
        public EditAtomGroupModuleViewModel(IAtom groupModule)
        {
            ToolBoxVM = new EditModuleToolBoxViewModel();
            GroupModuleVM = new AtomSettingGroupModuleViewModel(groupModule);
            GroupModuleVM.DesignerViewModel.DragDropKey = "EditModule";
            GroupModuleVM.DesignerViewModel.OpenSettingWindowCommand.IsVisible = false;
            GroupModuleVM.DesignerViewModel.StartGroupCommand.IsVisible = false;
            GroupModuleVM.DesignerViewModel.StopGroupCommand.IsVisible = false;
        }

        public AtomToolBoxViewModel ToolBoxVM { get; private set; }
        public AtomSettingGroupModuleViewModel GroupModuleVM { get; private set; }

        protected override void OnClean()
        {
            // Base cleanup runs first. Then each child view model is cleaned, since both were
            // created in the constructor and belong to this view model.
            base.OnClean();
            ToolBoxVM.Clean();
            GroupModuleVM.Clean();
        }
    }
}

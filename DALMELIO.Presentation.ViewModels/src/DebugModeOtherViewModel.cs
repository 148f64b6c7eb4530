/*
 * Offers one debug command. It walks the atoms of the main flow page and asks each atom's setting
 * to drop its invalid references, when that setting implements IReferencable.
 */
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels
{
    public class DebugModeOtherViewModel : ViewModel
    {
        public DebugModeOtherViewModel()
        {
            CleanUpInvalidReferenceCommand = new ButtonCommand("CleanUpInvalidReference", OnCleanUpInvalidReferenceCommandExecuted);
        }
        public ICommand CleanUpInvalidReferenceCommand { get; }

        private void OnCleanUpInvalidReferenceCommandExecuted(object obj)
        {
            var _flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
            // Only the atoms of MainPage are visited; settings that are not IReferencable are
            // skipped by the null-conditional call below.
            foreach (var atom in _flowPageService.FlowPageSet.MainPage.Atoms)
            {
                (atom.Setting as IReferencable)?.CleanUpInvalidReference();
            }
        }
    }
}

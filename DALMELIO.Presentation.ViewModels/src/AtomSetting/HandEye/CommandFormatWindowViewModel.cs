/*
 * Wraps a CalibManager for a command format window. It builds one CalibStepViewModel per
 * calibration step, each sharing the manager's atom, and a list of command tips looked up in
 * CalibCommandBuilderHelper.CommandTips by each step's control word. Cleaning cleans every step
 * view model and then drops the collection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class CommandFormatWindowViewModel : ViewModel
    {
        public CommandFormatWindowViewModel(CalibManager calibManager)
        {
            CalibManager = calibManager;
            CalibStepVMs = new ObservableCollection<CalibStepViewModel>(calibManager.CalibSteps.Select(x=>new CalibStepViewModel(calibManager.Atom, x)));
            CommandTips = new ObservableCollection<CommandTip>();
            foreach (var step in CalibManager.CalibSteps)
            {
                // A tip is added only for the first step that uses a control word, so the list
                // holds each control word once, in first-use order.
                if (!CommandTips.Any(x => x.ControlWord == step.CommandFormat.Control))
                {
                    CommandTips.Add(CalibCommandBuilderHelper.CommandTips[step.CommandFormat.Control]);
                }
            }
        }

        public CalibManager CalibManager { get; set; }

        public ObservableCollection<CommandTip> CommandTips { get; set; }

        public ObservableCollection<CalibStepViewModel> CalibStepVMs { get; set; }

        protected override void OnClean()
        {
            base.OnClean();
            foreach (var calibCommandViewModel in CalibStepVMs)
            {
                calibCommandViewModel.Clean();
            }
            CalibStepVMs.Clear();
            CalibStepVMs = null;
        }
    }
}

/*
 * Builds the command-setup step of the hand-eye calibration navigator. It wraps the command,
 * index, X, Y and R reference items of the calibration setting in reference-item view models. It
 * forwards the manual flag and the command source mode straight to the shared CalibManager, so
 * this class keeps no copy of them. It also supplies a path for the motion sketch image, opens a
 * command-format popup through the interop and popup services, and releases its child view models
 * on clean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateCommandStepViewModel : NavigateItemViewModel
    {
        public NavigateCommandStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility)
          : base(calibManager, index, header, tip, isVisibility)
        {
            // The button name and handler are bound once here; the handler reads CalibManager at
            // click time, so it always sees that manager's current state.
            this.DetailCommand = new ButtonCommand("Detail", new Action<object>(this.OnDetailCommandExecuted), null, null, null);
            // CommandVM sets no DataSourceFilter, so it keeps whatever default the reference
            // control uses, unlike the four items below.
            this.CommandVM = new AtomRefItemControlViewModel(calibManager.Atom, calibManager.Setting, calibManager.Setting.Command, null)
            {
                Description = "Atom.Calibration.CommandSource"
            };
            // Index, X, Y and R each exclude DataSource.Manual from the selectable sources through
            // GetDataSourceFilterExcept, so these values must come from a non-manual source.
            this.IndexVM = new AtomRefItemControlViewModel(calibManager.Atom, calibManager.Setting, calibManager.Setting.Index, null)
            {
                Description = "Atom.Calibration.PLCCommandIndex",
                DataSourceFilter = RefItemControlViewModel.GetDataSourceFilterExcept(new List<DataSource>()
        {
          DataSource.Manual
        })
            };
            this.XVM = new AtomRefItemControlViewModel(calibManager.Atom, calibManager.Setting, calibManager.Setting.X, null)
            {
                Description = "Atom.Calibration.PLCCommandX",
                DataSourceFilter = RefItemControlViewModel.GetDataSourceFilterExcept(new List<DataSource>()
        {
          DataSource.Manual
        })
            };
            this.YVM = new AtomRefItemControlViewModel(calibManager.Atom, calibManager.Setting, calibManager.Setting.Y, null)
            {
                Description = "Atom.Calibration.PLCCommandY",
                DataSourceFilter = RefItemControlViewModel.GetDataSourceFilterExcept(new List<DataSource>()
        {
          DataSource.Manual
        })
            };
            this.RVM = new AtomRefItemControlViewModel(calibManager.Atom, calibManager.Setting, calibManager.Setting.R, null)
            {
                Description = "Atom.Calibration.PLCCommandR",
                DataSourceFilter = RefItemControlViewModel.GetDataSourceFilterExcept(new List<DataSource>()
        {
          DataSource.Manual
        })
            };
        }

        public ButtonCommand DetailCommand { get; set; }

        /// <summary>
        /// Holds no state of its own: reads and writes go to CalibManager, so every step view model
        /// sharing that manager sees the same value. No PropertyChanged is raised here.
        /// </summary>
        public bool IsManual
        {
            get => this.CalibManager.IsManual;
            set => this.CalibManager.IsManual = value;
        }

        /// <summary>
        /// Delegates to CalibManager in the same way as IsManual and raises no change notification
        /// itself.
        /// </summary>
        public CommandSourceMode CommandSourceMode
        {
            get => this.CalibManager.CommandSourceMode;
            set => this.CalibManager.CommandSourceMode = value;
        }

        public RefItemControlViewModel CommandVM { get; set; }

        public RefItemControlViewModel IndexVM { get; set; }

        public RefItemControlViewModel XVM { get; set; }

        public RefItemControlViewModel YVM { get; set; }

        public RefItemControlViewModel RVM { get; set; }

        /// <summary>
        /// Rebuilt on every read from the root path and the app setting, with an empty default. For
        /// example, RootPath "C:\App" with setting "Res\map.gif" gives "C:\App\Res\map.gif". If the
        /// setting is itself an absolute path, Path.Combine returns it unchanged, and GetFullPath
        /// normalises any ".." segments.
        /// </summary>
        public Uri GifUri
        {
            get
            {
                return new Uri(Path.GetFullPath(Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "CalibrationMotionSketchMap", ""))), UriKind.RelativeOrAbsolute);
            }
        }

        /// <summary>
        /// Opens the command-format popup by publishing a new CommandFormatWindowViewModel on the
        /// interop service before ShowWindow. It resets the view model to null once ShowWindow
        /// returns, so a fresh one is created on each click.
        /// </summary>
        private void OnDetailCommandExecuted(object obj)
        {
            IRealTimeInteropService service1 = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            service1.CalibrationCommandFormatWindowViewModel = new CommandFormatWindowViewModel(this.CalibManager);
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.CalibrationCommandFormatWindow);
            service1.CalibrationCommandFormatWindowViewModel = null;
        }

        /// <summary>
        /// Runs base cleanup first, then cleans and drops each child. The null-conditional calls
        /// let a second clean pass without an exception.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            this.CommandVM?.Clean();
            this.CommandVM = null;
            this.IndexVM?.Clean();
            this.IndexVM = null;
            this.XVM?.Clean();
            this.XVM = null;
            this.YVM?.Clean();
            this.YVM = null;
            this.RVM?.Clean();
            this.RVM = null;
        }
    }
}

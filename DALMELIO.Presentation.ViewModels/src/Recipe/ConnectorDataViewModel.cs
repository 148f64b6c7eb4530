/*
 * Wraps a connector's data for the recipe editor. The constructor builds one PinDataViewModel per
 * pin of the wrapped IConnectorData and creates six buttons whose handlers act on those pin view
 * models. The bulk actions set every pin's calculation function, reset every pin's X and Y
 * compensation to K=1, B=0 after a Yes confirmation, or copy per-pin values from and to a
 * comma-separated file whose twelve columns follow the header that export writes. Editing the
 * calculation function opens a designer window while this instance is published on the real-time
 * interop service. OnClean cleans the pin view models and then drops them.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Recipe
{
    public class ConnectorDataViewModel : ViewModel
    {
        #region Constructors

        public ConnectorDataViewModel(IConnectorData connectorData)
        {
            ConnectorData = connectorData;
            // Each pin view model wraps the same pin object from connectorData.Pins, so edits made
            // through PinDataVMs change the connector data that Export later reads directly.
            PinDataVMs = new ObservableCollection<PinDataViewModel>(connectorData.Pins.Select(p => new PinDataViewModel(p)));

            // The two edit buttons show only an icon and keep the translated text as their
            // description; the other four buttons keep the default display settings.
            EditCalculateFuncCommand = new ButtonCommand("EditCalculateFunc", OnEditCalculateFuncCommandExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.MultipleFile,
                Description = TranslateHelper.Translate("Recipe.EditCalculateFunc")
            };

            EditCompensationCommand = new ButtonCommand("EditCompensation", OnEditCompensationCommandExecuted)
            {
                IsShowText = false,
                Icon = IconEnum.MultipleFile,
                Description = TranslateHelper.Translate("Recipe.EditCompensation")
            };

            SetCalcFuncCommand = new ButtonCommand("SetCalcFunc", OnSetCalcFuncCommandExecuted)
            {
                Description = TranslateHelper.Translate("Recipe.SetCalcFunc")
            };

            ResetCompensationCommand = new ButtonCommand("ResetCompensation", OnResetCompensationCommandExecuted)
            {
                Description = TranslateHelper.Translate("Recipe.ResetCompensation")
            };

            ImportCommand = new ButtonCommand("Import", OnImportCommandExecuted)
            {
                Description = TranslateHelper.Translate("Recipe.Import")
            };

            ExportCommand = new ButtonCommand("Export", OnExportCommandExecuted)
            {
                Description = TranslateHelper.Translate("Recipe.Export")
            };
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The constructor replaces the empty collection from this initializer, and OnClean empties
        /// it again after cleaning each item.
        /// </summary>
        public ObservableCollection<PinDataViewModel> PinDataVMs { get; } = new ObservableCollection<PinDataViewModel>();

        #endregion Properties

        #region Commands

        public ICommand EditCalculateFuncCommand { get; }

        public ICommand EditCompensationCommand { get; }

        public ICommand SetCalcFuncCommand { get; }

        public ICommand ResetCompensationCommand { get; }

        public ICommand ImportCommand { get; }

        public ICommand ExportCommand { get; }

        #endregion Commands

        #region Methods

        public IConnectorData ConnectorData { get; }

        /// <summary>
        /// Passes straight through to the connector data and raises a change notification only when
        /// the new value differs.
        /// </summary>
        public uint DecimalDigits
        {
            get => ConnectorData.DecimalDigits;
            set
            {
                if (ConnectorData.DecimalDigits == value)
                    return;

                ConnectorData.DecimalDigits = value;
                RaisePropertyChanged("DecimalDigits");
            }
        }

        private void OnEditCalculateFuncCommandExecuted(object obj)
        {
            var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            // The designer window finds the connector to edit through the interop service, so this
            // instance is set before the window is shown and cleared as soon as ShowWindow
            // returns.
            service.ConnectorDataViewModel = this;
            ServiceManager.Instance.GetService<IWindowPopupService>()
                .ShowWindow(Models.Base.Specific.Enums.WindowType.ConnectorCalcFunctionDesigner);
            service.ConnectorDataViewModel = null;
        }

        private void OnEditCompensationCommandExecuted(object obj)
        {
        }

        private void OnSetCalcFuncCommandExecuted(object obj)
        {
            // The command parameter must be a ConnectorCalcFunc value, and any other type throws
            // on this cast. Each pin's CalcFunc setter also refreshes that pin's X and Y tolerance
            // notifications.
            var calcFunc = (ConnectorCalcFunc)obj;
            foreach (var pvm in PinDataVMs)
                pvm.CalcFunc = calcFunc;
        }

        private void OnResetCompensationCommandExecuted(object obj)
        {
            var messageBoxService = ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>();
            if (messageBoxService.ShowMessageBox(
                    TranslateHelper.Translate("Confirm"),
                    TranslateHelper.Translate("Recipe.AreYouSureToResetAllCompensation?"),
                    Core.Enums.MessageBoxButtonEnum.YesNo) == Core.Enums.MessageBoxResultExtend.Yes
               )
            {
                // Each assignment goes through SinglePinDataViewModel, which rewrites the matching
                // field of the pin's "K,B" compensation text and skips values that are already
                // equal.
                foreach (var pvm in PinDataVMs)
                {
                    pvm.XVM.CompensationK = 1;
                    pvm.XVM.CompensationB = 0;
                    pvm.YVM.CompensationK = 1;
                    pvm.YVM.CompensationB = 0;
                }
            }
        }

        private void OnImportCommandExecuted(object obj)
        {
            var initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if (DialogUtilities.OpenFile("Csv file(*.csv)|*.csv", initialDirectory, out string fileName))
            {
                // Skip(1) drops the header row. Columns are read by position: column 0 holds the
                // name and is ignored, column 1 holds the index used to find the pin, and the
                // remaining columns hold calc function, tolerance mode, then X standard,
                // tolerance, K and B, then the same four for Y, in the order Export writes them.
                var lines = File.ReadAllLines(fileName).Skip(1);
                foreach (var line in lines)
                {
                    var words = line.Split(',');
                    // For a row that begins "P1,3,", index is 3 and the first pin view model whose
                    // Index is 3 receives the values. Rows that match no pin are skipped, while a
                    // short row or an unparsable value throws, leaving earlier rows already
                    // applied.
                    var index = int.Parse(words[1]);
                    var pinVM = PinDataVMs.FirstOrDefault(x => x.Index == index);
                    if (pinVM != null)
                    {
                        // Enum.Parse accepts the member names that Export writes with default enum
                        // formatting, and the numbers are parsed with the invariant culture.
                        pinVM.CalcFunc = (ConnectorCalcFunc)Enum.Parse(typeof(ConnectorCalcFunc), words[2]);
                        pinVM.ToleranceMode = (ConnectorToleranceMode)Enum.Parse(typeof(ConnectorToleranceMode), words[3]);
                        pinVM.XVM.Standard = double.Parse(words[4], CultureInfo.InvariantCulture);
                        pinVM.XVM.Tolerance = double.Parse(words[5], CultureInfo.InvariantCulture);
                        pinVM.XVM.CompensationK = double.Parse(words[6], CultureInfo.InvariantCulture);
                        pinVM.XVM.CompensationB = double.Parse(words[7], CultureInfo.InvariantCulture);
                        pinVM.YVM.Standard = double.Parse(words[8], CultureInfo.InvariantCulture);
                        pinVM.YVM.Tolerance = double.Parse(words[9], CultureInfo.InvariantCulture);
                        pinVM.YVM.CompensationK = double.Parse(words[10], CultureInfo.InvariantCulture);
                        pinVM.YVM.CompensationB = double.Parse(words[11], CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        private void OnExportCommandExecuted(object obj)
        {
            // recipe.csv on the desktop is only the suggested name; through the ref parameter
            // SaveFile can hand back the path the user picked.
            var fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "recipe.csv");
            if (DialogUtilities.SaveFile(ref fileName, "Csv file(*.csv)|*.csv"))
            {
                var lines = new System.Collections.Generic.List<string>
                {
                    "Name,Index,CalcFunc,ToleranceMode,StandardX,ToleranceX,CompensationXK,CompensationXB,StandardY,ToleranceY,CompensationYK,CompensationYB"
                };
                // Reads the pin models directly rather than the view models. Each compensation
                // string is split on its comma into the K and B columns, so a compensation of
                // "1,0" writes the fields 1 and 0.
                foreach (var pd in ConnectorData.Pins)
                {
                    lines.Add(FormattableString.Invariant($"{pd.Name},{pd.Index},{pd.CalcFunc},{pd.ToleranceMode},{pd.X.Standard},{pd.X.Tolerance},") +
                              FormattableString.Invariant($"{pd.X.Compensation.Split(',')[0]},{pd.X.Compensation.Split(',')[1]},{pd.Y.Standard},{pd.Y.Tolerance},") +
                              $"{pd.Y.Compensation.Split(',')[0]},{pd.Y.Compensation.Split(',')[1]}");
                }

                // WriteAllLines creates the chosen file, or overwrites it if it already exists.
                File.WriteAllLines(fileName, lines);
            }
        }

        /// <summary>
        /// Cleaning each pin view model also cleans its X and Y view models, and only then is the
        /// collection cleared.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            foreach (var pvm in PinDataVMs)
            {
                pvm.Clean();
            }
            PinDataVMs.Clear();
        }

        #endregion Methods
    }
}

/*
 * Backs the pin-position settings window for an atom by wrapping its AtomPinPositionSetting: base
 * and tolerance references, a list of connector pin references, and a table of measured pins.
 * InitializeSettingItems must run before the other members are used, because it reads the setting,
 * builds the reference view models and subscribes to the atom's status changes; OnClean removes
 * those subscriptions. Adding or deleting a pin reference updates both the view-model list and the
 * setting. Each pin reference is watched so that a connector sharing a pin name with another
 * referenced connector is rejected. After a run ending OK or NG, the table is rebuilt from the
 * setting's DisplayPins.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Xml.Serialization;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Recipe;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector
{
    public class AtomPinPositionViewModel : AtomSettingViewModelBase
    {


        #region Field

        /// <summary>
        /// Taken from Atom.Setting in InitializeSettingItems. PositionParameter and DrawPinValid
        /// read and write straight through it, so it is null until that method has run.
        /// </summary>
        private AtomPinPositionSetting _setting;

        /// <summary>
        /// Created in InitializeSettingItems. Each entry is subscribed to RefVM_RefItemChanged, and
        /// OnClean unsubscribes every entry before clearing the list.
        /// </summary>
        private ObservableCollection<RefItemControlViewModel> _pinDataCollection;

        public override DALMELIO.Presentation.ViewModels.AtomSetting.AtomSettingWindowSize WindowSize => AtomSettingWindowSize.XLarge;

        /// <summary>
        /// Cached flag for the whole table. InitializeSettingItems sets it to true only when every
        /// displayed row has both X and Y in use.
        /// </summary>
        private bool _positionEnable;

        /// <summary>
        /// Replaced with a new collection of fresh row wrappers on each UpdateTable call.
        /// </summary>
        private ObservableCollection<PinDataViewModel> _displayPins;

        private IMessageBoxService _messageBoxService;

        #endregion

        #region Constructor

        public AtomPinPositionViewModel(IAtom atom)
            : base(atom)
        {
            AddCommand = new Command("Add", OnAddCommandExecutor, null, null);
            RefreshCommand = new ButtonCommand("Refresh", OnRefreshCommandExecuted, null, null)
            {
                Icon = DALMELIO.Infrastructure.Enums.IconEnum.Refresh,
                Description = "Refresh",
                IsShowText = true,
            };

            DeletePinCommand = new ButtonCommand("DeletePin", OnDeletePinCommandExecuted, null, null)
            {
                Icon = DALMELIO.Infrastructure.Enums.IconEnum.Delete,
                Description = "Delete",
                IsShowText = false,
            };
        }

        #endregion

        #region Property

        public ObservableCollection<RefItemControlViewModel> PinDataCollection
        {
            get => _pinDataCollection;
            set
            {
                if (_pinDataCollection != value)
                {
                    _pinDataCollection = value;
                    RaisePropertyChanged();
                }
            }
        }

        public RefItemControlViewModel BaseReferenceVM { get; private set; }

        public RefItemControlViewModel ToleranceReferenceVM { get; private set; }

        /// <summary>
        /// Writes go directly into the setting. Change notification is raised only when the value
        /// actually differs.
        /// </summary>
        public double PositionParameter
        {
            get => _setting.PositionParameter;
            set
            {
                if (_setting.PositionParameter != value)
                {
                    _setting.PositionParameter = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Created in InitializeSettingItems with a setter lambda and a getter lambda, so the
        /// checkbox reads and writes _setting.PositionABS directly.
        /// </summary>
        public CheckBoxHeaderViewModel PositionABSVM { get; private set; }

        public bool DrawPinValid
        {
            get { return _setting.DrawPinValid; }
            set
            {
                if (_setting.DrawPinValid != value)
                {
                    _setting.DrawPinValid = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ObservableCollection<PinDataViewModel> DisplayPins
        {
            get => _displayPins;
            set
            {
                if (_displayPins != value)
                {
                    _displayPins = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Setting this pushes the same in-use flag onto every row. Example: setting false on a
        /// three-row table turns off six flags, X and Y for each row.
        /// </summary>
        public bool PositionEnable
        {
            get => _positionEnable;
            set
            {
                if (_positionEnable != value)
                {
                    _positionEnable = value;
                    RaisePropertyChanged();
                    if (_displayPins != null)
                    {
                        foreach (var pin in _displayPins)
                        {
                            // Each InUse setter writes into the pin's underlying single-pin data
                            // and raises its own notification, so the change reaches the setting's
                            // pin objects.
                            pin.X.InUse = pin.Y.InUse = value;
                        }
                    }
                   
                }
            }
        }

        public ICommand AddCommand { get; }

        public ButtonCommand RefreshCommand { get; }

        public ButtonCommand DeletePinCommand { get; }

        #endregion

        #region Method

        /// <summary>
        /// Handlers are removed before each child is cleaned, so the atom and the reference view
        /// models stop calling into this instance once it is torn down.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            Atom.StatusChanged -= Atom_StatusChanged;
            BaseReferenceVM.Clean();
            ToleranceReferenceVM.Clean();
            PositionABSVM.Clean();

            if (_pinDataCollection != null)
            {
                foreach (var refVM in _pinDataCollection)
                {
                    refVM.RefItemChanged -= RefVM_RefItemChanged;
                    refVM.Clean();
                }
                _pinDataCollection.Clear();
            }
        }

        /// <summary>
        /// The order matters here. The pin collection must exist before AddPinDataToiCollection
        /// runs, and _setting must be read before the reference view models are built from it.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();

            _pinDataCollection = new ObservableCollection<RefItemControlViewModel>();
            _setting = Atom.Setting as AtomPinPositionSetting;
            Atom.StatusChanged += Atom_StatusChanged;
            BaseReferenceVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.BaseReference)
            {
                Description = "Atom.PinPosition.Base"
            };
            ToleranceReferenceVM = new AtomRefItemControlViewModel(Atom, _setting, _setting.ToleranceReference)
            {
                Description = "Atom.PinPosition.Tolerance"
            };

            PositionABSVM = new CheckBoxHeaderViewModel("Atom.PinPosition.PositionABS", x => _setting.PositionABS = x, () => _setting.PositionABS);

            // Wraps each pin reference already stored in the setting and subscribes the
            // duplicate-pin check to it.
            foreach (var item in _setting.PinDataCollection)
            {
                AddPinDataToiCollection(item);
            }

            UpdateTable();
            // Computes the initial PositionEnable from the rows. It writes the backing field
            // rather than the property, so the setter does not push the value back into the rows.
            // Example: if the second of three rows has Y.InUse false, the flag becomes false and
            // the method returns. An empty table leaves it true, and a null table leaves it at its
            // default of false.
            if (_displayPins != null)
            {
                _positionEnable = true;
                foreach (var pin in _displayPins)
                {
                    if (!pin.X.InUse || !pin.Y.InUse)
                    {
                        _positionEnable = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only runs that end with OK or NG rebuild the table. Any other status leaves the current
        /// rows in place.
        /// </summary>
        private void Atom_StatusChanged(object sender, EventArgs e)
        {
            if (Atom.Status == DALMELIO.Models.Base.Specific.Enums.AtomStatus.OK ||
                Atom.Status == DALMELIO.Models.Base.Specific.Enums.AtomStatus.NG)
            {
                UpdateTable();
            }
        }

        /// <summary>
        /// The setting creates the new reference first, and the view model then wraps that same
        /// object, so both lists stay in step.
        /// </summary>
        private void OnAddCommandExecutor(object obj)
        {
            var refItem = _setting.AddPinDataReference();
            AddPinDataToiCollection(refItem);
        }

        /// <summary>
        /// Acts only when the parameter is an AtomRefItemControlViewModel. It unsubscribes the
        /// handler, drops the entry from the list, and removes the reference from the setting.
        /// </summary>
        private void OnDeletePinCommandExecuted(object obj)
        {
            if (obj is AtomRefItemControlViewModel pinRefItem)
            {
                pinRefItem.RefItemChanged -= RefVM_RefItemChanged;
                PinDataCollection.Remove(pinRefItem);
                _setting.RemovePinDataReference(pinRefItem.RefItem as RefItem<IMergedConnectorData>);
            }
        }

        /// <summary>
        /// Runs the atom. The table itself is rebuilt only through Atom_StatusChanged, and only
        /// when the status becomes OK or NG.
        /// </summary>
        private void OnRefreshCommandExecuted(object obj)
        {
            Atom.Run(false);
        }

        /// <summary>
        /// Used both when loading the setting's existing references and by the Add command.
        /// </summary>
        public void AddPinDataToiCollection(RefItem<IMergedConnectorData> refItem)
        {
            var refItemControlViewModel = new AtomRefItemControlViewModel(Atom, _setting, refItem)
            {
                Description = "Pin"
            };
            refItemControlViewModel.RefItemChanged += RefVM_RefItemChanged;
            PinDataCollection.Add(refItemControlViewModel);
        }

        /// <summary>
        /// Rejects a connector that shares any pin name with another referenced connector. The
        /// check runs only when the reference itself changed and more than one pin reference
        /// exists. Example: the new connector has pins A1 and A2, and another has A2; the warning
        /// is shown and the new reference is cleared, while its entry stays in the list.
        /// </summary>
        private void RefVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.Reference && _pinDataCollection.Count > 1)
            {
                if (sender is AtomRefItemControlViewModel atomRefItemControl && atomRefItemControl.RefItem != null)
                {
                    if (_setting.GetReferencedData(atomRefItemControl.RefItem) is IMergedConnectorData connectorData && connectorData.Data.Pins.Count > 0)
                    {
                        // Holds the pin list of the newly referenced connector.
                        var connectorCount = connectorData.Data.Pins;
                        foreach (var existConnectorData in _setting.PinDataCollection)
                        {
                            // Skips the entry whose Id matches the changed reference, so a
                            // connector is never compared with itself.
                            if (atomRefItemControl.RefItem.Id != existConnectorData.Id)
                            {
                                var existConnector = _setting.GetReferencedData<IMergedConnectorData>(existConnectorData);
                                if (existConnector != null)
                                {
                                    foreach (var pin in existConnector.Data.Pins)
                                    {
                                        // A linear search per existing pin. The first name match
                                        // stops the whole check.
                                        if (connectorCount.FirstOrDefault(p => p.Name == pin.Name) != null )
                                        {
                                            _messageBoxService.ShowMessageBox("Atom.SetFixture.Warning".Translate(),
                                                "Atom.PinPosition.SamePin".Translate(), Core.Enums.MessageBoxButtonEnum.OK);
                                            // Clears the reference on the setting and returns at
                                            // once, so only one warning is shown.
                                            _setting.RemoveReference(atomRefItemControl.RefItem);
                                            return;
                                        }
                                    }
                                }
                               
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds new PinDataViewModel wrappers around the setting's current pin data, so any state
        /// held on the previous rows is lost.
        /// </summary>
        private void UpdateTable()
        {
            if (_setting.DisplayPins != null)
                DisplayPins = new ObservableCollection<PinDataViewModel>(_setting.DisplayPins.Select(p => new PinDataViewModel(p)));
            else
                DisplayPins = null;

            // The setter skips notification when the value is unchanged, for example null to null.
            // This explicit raise makes sure the view is told on every update.
            RaisePropertyChanged(nameof(DisplayPins));
        }

        #endregion
    }

    /// <summary>
    /// Exposes one axis of a pin. The measured values are read-only pass-throughs, while
    /// Compensation and InUse write through to the underlying data and notify.
    /// </summary>
    public class PositionSinglePinDataViewModel : SinglePinDataViewModel
    {
        public PositionSinglePinDataViewModel(ISinglePinData singlePinData) : base(singlePinData)
        {
        }

        public double RawValue => SinglePinData.RawValue;

        public string Compensation
        {
            get => SinglePinData.Compensation;
            set
            {
                if (SinglePinData.Compensation == value)
                    return;
                SinglePinData.Compensation = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Declared with new, so it hides the base member. Which one is called depends on the
        /// static type of the reference used.
        /// </summary>
        public new double CompensatedValue => SinglePinData.CompensatedValue;

        public double Diff => SinglePinData.Diff;

        public bool Result => SinglePinData.Result;

        public double ResultValue => SinglePinData.ResultValue;

        public bool InUse
        {
            get => SinglePinData.InUse;
            set
            {
                if (SinglePinData.InUse == value)
                    return;
                SinglePinData.InUse = value;
                RaisePropertyChanged();
            }
        }
        
    }

    /// <summary>
    /// Wraps one IPinData. The X and Y wrappers are created once in the constructor, while Name,
    /// Index and CalcFunc are read live from the pin data.
    /// </summary>
    public class PinDataViewModel : ViewModel
    {
        internal IPinData _pinData;
        private PositionSinglePinDataViewModel _x;
        private PositionSinglePinDataViewModel _y;

        public PinDataViewModel(IPinData pinData)
        {
            _pinData = pinData;
            _x = new PositionSinglePinDataViewModel(pinData.X);
            _y = new PositionSinglePinDataViewModel(pinData.Y);
        }

        public string Name => _pinData.Name;

        public int Index => _pinData.Index;

        public ConnectorCalcFunc CalcFunc => _pinData.CalcFunc;

        /// <summary>
        /// Replacing this wrapper does not change the underlying _pinData.X.
        /// </summary>
        public PositionSinglePinDataViewModel X
        {
            get => _x;
            set
            {
                if (_x != value)
                {
                    _x = value;
                    RaisePropertyChanged();
                }
            }
        }

        public PositionSinglePinDataViewModel Y
        {
            get => _y;
            set
            {
                if (_y != value)
                {
                    _y = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}

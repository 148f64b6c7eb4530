/*
 * Edits a multi-converter atom as a list of ConverterItemViewModel wrappers that mirror
 * AtomMultiConverterSetting.Converters. The add, remove and clone commands only call the setting.
 * The resulting list changes come back through ConvertesChanged, which adds or removes wrappers on
 * the main dispatcher. OnClean unsubscribes from that event and cleans every wrapper.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Setting;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting.MultiConverter;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Setting.MultiConverter
{
    /// <summary>
	/// Multi Convert node UI
	/// <para>
	///  #AtomSettingViewModel
	/// </para>
	/// </summary>
    public class AtomSettingMultiConverterViewModel : AtomSettingViewModelBase
    {
        #region Fields
        /// <summary>
        /// Taken from Atom.Setting in InitializeSettingItems. It stays null until then.
        /// </summary>
        private AtomMultiConverterSetting _setting;
        private ObservableCollection<ConverterItemViewModel> _converterItems = new ObservableCollection<ConverterItemViewModel>();
        private ConverterItemViewModel _selectedConverterItem;
        #endregion

        #region Construction
        /// <summary>
        /// Remove and Clone expect the ConverterItemViewModel to act on as their command parameter.
        /// Add ignores its parameter.
        /// </summary>
        public AtomSettingMultiConverterViewModel(IAtom atom) : base(atom)
        {
            AddCommand = new Command("Add", OnAdd);
            RemoveCommand = new ButtonCommand("Remove", OnRemove) { Icon = IconEnum.LogoutSmall, Description = "Delete" , IsShowText = false };
            CloneCommand = new ButtonCommand("Clone", OnClone) { Icon = IconEnum.Copy24, Description = "Copy" , IsShowText = false };
        }

        #endregion

        #region Properties


        public ObservableCollection<ConverterItemViewModel> ConverterItems
        {
            get { return _converterItems; }
            set
            {
                if (_converterItems != value)
                {
                    _converterItems = value;
                    RaisePropertyChanged(nameof(ConverterItems));
                }
            }
        }

        public ConverterItemViewModel SelectedConverterItem
        {
            get { return _selectedConverterItem; }
            set
            {
                if (_selectedConverterItem != value)
                {
                    _selectedConverterItem = value;
                    RaisePropertyChanged(nameof(SelectedConverterItem));
                }
            }
        }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.ExtraLarge;

        public ICommand AddCommand { get; set; }
        public ICommand RemoveCommand { get; set; }

        public ICommand CloneCommand { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Wrappers are built once for the converters already present. Later additions and removals
        /// reach the list only through OnConvertesChanged.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            _setting = Atom.Setting as AtomMultiConverterSetting;
            _setting.ConvertesChanged += OnConvertesChanged;
            foreach (var c in _setting.Converters)
            {
                _converterItems.Add(new ConverterItemViewModel(c));
            }
        }

        private void OnAdd(object obj)
        {
            _setting.AddConverter();
        }

        /// <summary>
        /// Parameters that are not a ConverterItemViewModel are ignored. The wrapper itself is
        /// removed later, when the setting raises ConvertesChanged.
        /// </summary>
        private void OnRemove(object obj)
        {
            var converter = obj as ConverterItemViewModel;
            if (converter != null)
            {
                _setting.RemoveConverter(converter.ConverterItem);
            }
        }

        private void OnClone(object obj)
        {
            var converter = obj as ConverterItemViewModel;
            if (converter != null)
            {
                _setting.CloneConverter(converter.ConverterItem);
            }
        }

        /// <summary>
        /// Invoke runs the update on the main dispatcher and waits for it, because ConverterItems
        /// is a bound ObservableCollection. Removed items are matched to wrappers by reference. A
        /// removed item with no wrapper is skipped, and each wrapper that is found is cleaned
        /// before it is removed.
        /// </summary>
        private void OnConvertesChanged(object sender, CollectionChangedArgs<ConverterItem> e)
        {
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                if (e.AddedItems != null)
                {
                    foreach (var item in e.AddedItems)
                    {
                        ConverterItems.Add(new ConverterItemViewModel(item));
                    }
                }

                if (e.RemovedItems != null)
                {
                    foreach (var item in e.RemovedItems)
                    {
                        var converter = ConverterItems.FirstOrDefault(x => x.ConverterItem == item);
                        if (converter != null)
                        {
                            converter.Clean();
                            ConverterItems.Remove(converter);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// The base class is cleaned first, then the handler is detached, then every wrapper is
        /// cleaned. The wrappers are not removed from ConverterItems.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            _setting.ConvertesChanged -= OnConvertesChanged;

            foreach (var item in ConverterItems)
            {
                item.Clean();
            }
        }
        #endregion
    }
}

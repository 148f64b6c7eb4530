/*
 * Defines view models for record items and for the settings of a record-to-bitmap atom.
 * RecordItemViewModel exposes the wrapped item's Name and Record, writing through and notifying on
 * every set; the common variant adds nothing, while the advanced variant also builds one view
 * model per graphic, chosen by the graphic's runtime type, and rebuilds that list when its item is
 * replaced. AtomSettingRecordToBitmapViewModel fills Items with a record reference editor, a mode
 * choice and width and height fields, showing width and height only while the mode is AutoStretch.
 */
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.CognexExt.Models;
using DALMELIO.CognexExt.Models.Atoms.RecordToBitmap;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    public abstract class RecordItemViewModel : ViewModel
    {
        public RecordItemViewModel(RecordItem item)
        {
            Item = item;
        }
        public RecordItem Item { get; set; }
        /// <summary>
        /// Name and Record have no equality check, so every assignment writes to Item and raises
        /// PropertyChanged.
        /// </summary>
        public string Name
        {
            get
            {
                return Item.Name;
            }
            set
            {
                Item.Name = value;
                RaisePropertyChanged();
            }
        }

        public string Record
        {
            get
            {
                return Item.Record;
            }
            set
            {
                Item.Record = value;
                RaisePropertyChanged();
            }
        }
    }


    public class CommonRecordItemViewModel : RecordItemViewModel
    {
        public CommonRecordItemViewModel(CommonRecordItem item) : base(item)
        {

        }

    }

    public class AdvancedRecordItemViewModel : RecordItemViewModel
    {
        /// <summary>
        /// Holds one view model per graphic of the item; graphics of any type other than the two
        /// checked below get no view model.
        /// </summary>
        public List<CogToolInfoViewModel> GraphicVMs { get; set; } = new List<CogToolInfoViewModel>();

        public AdvancedRecordItemViewModel(AdvancedRecordItem item) : base(item)
        {
            foreach (var g in item.Graphics)
            {
                // The checks run in order, so a graphic that is both a CogToolNoneGraphic and a
                // CogToolResultGraphicNonGeneric gets the none-graphic view model.
                if (g is CogToolNoneGraphic)
                {
                    GraphicVMs.Add(new CogToolNoneGraphicViewModel(g as CogToolNoneGraphic));
                }
                else if (g is CogToolResultGraphicNonGeneric)
                {
                    GraphicVMs.Add(new CogToolResultGraphicViewModel(g as CogToolResultGraphicNonGeneric));
                }
            }
        }

        /// <summary>
        /// Replaces the wrapped item and rebuilds GraphicVMs from its graphics, then tells a bound
        /// view that the item, name, record and graphics list have changed.
        /// </summary>
        public void UpdateGraphicViewModels(AdvancedRecordItem item)
        {
            Item = item;
            // Starting from a new list stops graphics of the previous item from staying next to
            // the new ones.
            GraphicVMs = new List<CogToolInfoViewModel>();

            foreach (var g in item.Graphics)
            {
                if (g is CogToolNoneGraphic)
                {
                    GraphicVMs.Add(new CogToolNoneGraphicViewModel(g as CogToolNoneGraphic));
                }
                else if (g is CogToolResultGraphicNonGeneric)
                {
                    GraphicVMs.Add(new CogToolResultGraphicViewModel(g as CogToolResultGraphicNonGeneric));
                }
            }

            RaisePropertyChanged(nameof(Item));
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(Record));
            RaisePropertyChanged(nameof(GraphicVMs));
        }

    }

    public class AtomSettingRecordToBitmapViewModel : AtomSettingViewModelBase
    {
        private EnumChoiceHeaderViewModel _modeVM;
        private IntTextBoxHeaderViewModel _widthVM;
        private IntTextBoxHeaderViewModel _heightVM;
        public AtomSettingRecordToBitmapViewModel(DALMELIO.Models.Base.Specific.Procedure.IAtom atom) : base(atom)
        {
        }
        /// <summary>
        /// Items are added only when InputSetting is an AtomRecordToBitmapSetting; otherwise Items
        /// is left as it was.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            var inputSetting = InputSetting as AtomRecordToBitmapSetting;
            if (inputSetting != null)
            {
                // nameof(Atom) gives "Atom", so this key is "Atom.RecordToBitmap.Record"; the
                // other keys follow the same form.
                var recordVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, inputSetting.Record) { Description = $"{nameof(Atom)}.{"RecordToBitmap"}.{"Record"}" };
                Items.Add(recordVM);
                // The setter closure uses _widthVM and _heightVM, which are assigned below, so it
                // needs both to exist before the choice setter is first invoked.
                _modeVM = new EnumSettableChoiceHeaderViewModel($"{nameof(Atom)}.{"RecordToBitmap"}.{"Mode"}", typeof(RecordToBitmapMode)
                    , x =>
                    {
                        inputSetting.Mode = (RecordToBitmapMode)x;
                        // Choosing AutoStretch shows both size fields; choosing any other mode
                        // hides them.
                        _widthVM.IsVisible = _heightVM.IsVisible = inputSetting.Mode == RecordToBitmapMode.AutoStretch;
                    }
                    , () =>
                    {
                        return inputSetting.Mode;
                    });
                Items.Add(_modeVM);
                _widthVM = new IntTextBoxHeaderViewModel($"{nameof(Atom)}.{"RecordToBitmap"}.{"Width"}", x =>
                {
                    inputSetting.Width = x;
                }
                     , () =>
                     {
                         return inputSetting.Width;
                     });
                // The initial visibility is set from the stored mode so the fields start in step
                // with it, without waiting for a mode change.
                _widthVM.IsVisible = inputSetting.Mode == RecordToBitmapMode.AutoStretch;
                Items.Add(_widthVM);
                _heightVM = new IntTextBoxHeaderViewModel($"{nameof(Atom)}.{"RecordToBitmap"}.{"Height"}", x =>
                {
                    inputSetting.Height = x;
                }
                     , () =>
                     {
                         return inputSetting.Height;
                     });
                _heightVM.IsVisible = inputSetting.Mode == RecordToBitmapMode.AutoStretch;
                Items.Add(_heightVM);
            }
        }

        private void VM_SelectItemChanged(object sender, EventArgs e)
        {
            var setting = InputSetting as AtomRecordToBitmapSetting;
            if (setting != null)
            {
                _widthVM.IsVisible = _heightVM.IsVisible = setting.Mode == RecordToBitmapMode.AutoStretch;
            }
        }
    }
}

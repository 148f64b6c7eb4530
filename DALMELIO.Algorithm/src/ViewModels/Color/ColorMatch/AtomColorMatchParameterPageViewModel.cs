using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DALMELIO.Algorithm.Models.Color;
using DALMELIO.Algorithm.UserControls.Color;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Color.ColorMatch
{
    public class AtomColorMatchParameterPageViewModel : AtomAlgoSettingPageViewModel
    {

        private EnumRadiosHeaderViewModel _colorModeVM;

        /// <summary>
        /// Typed copies of the parent's setting and atom; they are null after OnClean.
        /// </summary>
        AtomColorMatchSetting _setting;
        AtomColorMatch _atom;

        public override string DataTemplateKey => "AtomAlgo.ColorMatch.ParameterPage.DataTemplate";

        /// <summary>
        /// Starts with one entry per setting parameter, in the setting's order; later entries are
        /// appended by the change handler.
        /// </summary>
        public ObservableCollection<ColorMatchRegionParameterViewModel> RegionParametersVM { get; set; }

        public ButtonCommand AddCommand { get; set; }

        public ButtonCommand RemoveCommand { get; set; }

        public ButtonCommand EditCommand { get; set; }

        public EnumRadiosHeaderViewModel ColorModeVM => _colorModeVM;

        public DoubleTextBoxHeaderViewModel RVM { get; set; }

        public DoubleTextBoxHeaderViewModel GVM { get; set; }

        public DoubleTextBoxHeaderViewModel BVM { get; set; }

        public DoubleTextBoxHeaderViewModel HVM { get; set; }

        public DoubleTextBoxHeaderViewModel SVM { get; set; }

        public DoubleTextBoxHeaderViewModel IVM { get; set; }

        public AtomColorMatchParameterPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            _atom = parent.Atom as AtomColorMatch;
            _setting = parent.Setting as AtomColorMatchSetting;

            AddCommand = new ButtonCommand("AddRegionParameter", OnAddExecuted);
            EditCommand = new ButtonCommand("EditRegionParameter", OnEditExecuted);
            RemoveCommand = new ButtonCommand("RemoveRegionParameter", OnRemoveExecuted) { Icon = IconEnum.Delete, Description = "Delete" };

            // The initially selected radio comes from the mode already stored in the setting.
            _colorModeVM = new EnumRadiosHeaderViewModel("Atom.ColorMatch.ColorMode", typeof(ColorMode), _setting.ColorMode);
            _colorModeVM.SelectItemChanged += ColorModeVM_OnSelectItemChanged;

            // Each slider is bound to the setting through getter and setter lambdas, so nothing is
            // cached here; every slider takes values from 0 to 1 with three digits.
            RVM = new DoubleTextBoxHeaderViewModel("R", (v) =>
            {
                _setting.R = v;
            }, () =>
            {
                return _setting.R;
            })
            {
                InputControl = NumbericInputControlEnum.InputTrackSlider,
                MaxValue = 1,
                MinValue = 0,
                NumberOfDigits = 3,
                IsVisible = _setting.ColorMode == ColorMode.RGB
            };

            GVM = new DoubleTextBoxHeaderViewModel("G", (v) =>
            {
                _setting.G = v;
            }, () =>
            {
                return _setting.G;
            })
            {
                InputControl = NumbericInputControlEnum.InputTrackSlider,
                MaxValue = 1,
                MinValue = 0,
                NumberOfDigits = 3,
                IsVisible = _setting.ColorMode == ColorMode.RGB
            };

            BVM = new DoubleTextBoxHeaderViewModel("B", (v) =>
            {
                _setting.B = v;
            }, () =>
            {
                return _setting.B;
            })
            {
                InputControl = NumbericInputControlEnum.InputTrackSlider,
                MaxValue = 1,
                MinValue = 0,
                NumberOfDigits = 3,
                IsVisible = _setting.ColorMode == ColorMode.RGB
            };

            HVM = new DoubleTextBoxHeaderViewModel("H", (v) =>
            {
                _setting.H = v;
            }, () =>
            {
                return _setting.H;
            })
            {
                InputControl = NumbericInputControlEnum.InputTrackSlider,
                MaxValue = 1,
                MinValue = 0,
                NumberOfDigits = 3,
                IsVisible = _setting.ColorMode == ColorMode.HSI
            };

            SVM = new DoubleTextBoxHeaderViewModel("S", (v) =>
            {
                _setting.S = v;
            }, () =>
            {
                return _setting.S;
            })
            {
                InputControl = NumbericInputControlEnum.InputTrackSlider,
                MaxValue = 1,
                MinValue = 0,
                NumberOfDigits = 3,
                IsVisible = _setting.ColorMode == ColorMode.HSI
            };

            IVM = new DoubleTextBoxHeaderViewModel("I", (v) =>
            {
                _setting.I = v;
            }, () =>
            {
                return _setting.I;
            })
            {
                InputControl = NumbericInputControlEnum.InputTrackSlider,
                MaxValue = 1,
                MinValue = 0,
                NumberOfDigits = 3,
                IsVisible = _setting.ColorMode == ColorMode.HSI
            };

            RegionParametersVM = new ObservableCollection<ColorMatchRegionParameterViewModel>();
            for (int i = 0; i < _setting.Parameters.Count; i++)
            {
                var p = new ColorMatchRegionParameterViewModel(_setting.Parameters[i], parent.Atom);
                RegionParametersVM.Add(p);
            }

            // The handler is attached only after the list is filled, so only later changes reach
            // it.
            _setting.RegionParameterItemsChanged += _setting_RegionParameterItemsChanged;
        }

        /// <summary>
        /// 清理
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            // Handlers are detached first, so events raised during or after cleanup no longer
            // touch this page's collections.
            _colorModeVM.SelectItemChanged -= ColorModeVM_OnSelectItemChanged;
            _setting.RegionParameterItemsChanged -= _setting_RegionParameterItemsChanged;
            // Each region view model is cleaned before the list is cleared, because after Clear
            // the page holds no reference to it.
            foreach (var i in RegionParametersVM)
            {
                i.Clean();
            }
            RegionParametersVM.Clear();

            AddCommand.Clean();
            EditCommand.Clean();
            RemoveCommand.Clean();
            _colorModeVM.Clean();

            RVM.Clean();
            GVM.Clean();
            BVM.Clean();
            HVM.Clean();
            SVM.Clean();
            IVM.Clean();

            AddCommand = null;
            EditCommand = null;
            RemoveCommand = null;


            _atom = null;
            _setting = null;

        }

        private void OnAddExecuted(object obj)
        {
            // No view model is created here; the setting's change event adds it through
            // _setting_RegionParameterItemsChanged.
            _setting.AddRegionParameter();
        }

        private void OnRemoveExecuted(object obj)
        {
            // Removal is keyed by the region parameter's name, and anything other than a region
            // view model is ignored; the list entry goes away when the setting raises its change
            // event.
            if (obj is ColorMatchRegionParameterViewModel p)
                _setting.RemoveRegionParameter(p.Parameter.RegionParameter.Name);
        }

        private void OnEditExecuted(object obj)
        {
            if (obj is ColorMatchRegionParameterViewModel p)
            {
                // The region view model reloads the input image before the editor window opens, so
                // the dialog starts from the current image.
                p.RefreshInputImage();

                ServiceManager.Instance.GetService<IUiService>();

                // The window has a fixed 980 by 530 size and is owned by the currently active
                // window; if no window is active, the owner is null.
                var window = new ExtractRegionParameterWindow()
                {
                    DataContext = p,
                    Width = 980,
                    Height = 530,
                    Owner = System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive),
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };

                // ShowDialog blocks until the user closes the editor.
                window.ShowDialog();
                // Clearing the owner and the data context after closing removes the window's
                // references to the parent window and the view model.
                window.Owner = null;
                window.DataContext = null;
            }
        }

        private void _setting_RegionParameterItemsChanged(object sender, Core.Collections.CollectionChangedArgs<AtomColorMatchParameter> e)
        {
            // Removals are handled before additions; each removed parameter is matched by ID, and
            // IDs with no view model are skipped.
            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    var vm = RegionParametersVM.FirstOrDefault(p => p.ID == item.ID);
                    if (vm != null)
                    {
                        RegionParametersVM.Remove(vm);

                        // The view model is cleaned only after it has left the bound collection.
                        vm.Clean();
                    }
                }
            }
            if (e.AddedItems != null)
            {
                foreach (var item in e.AddedItems)
                {
                    // New entries are built with the cached _atom, which is the same atom the
                    // constructor took from the parent.
                    var p = new ColorMatchRegionParameterViewModel(item, _atom);
                    RegionParametersVM.Add(p);
                }
            }
        }

        private void ColorModeVM_OnSelectItemChanged(object sender, System.EventArgs e)
        {
            // The mode is written to the setting first; then slider visibility is updated from the
            // same selected value.
            _setting.ColorMode = (ColorMode)_colorModeVM.SelectedItem.Value;
            OnColorModeChanged();

        }

        /// <summary>
        /// Example: choosing HSI hides R, G and B and shows H, S and I; a mode that is neither RGB
        /// nor HSI hides all six.
        /// </summary>
        private void OnColorModeChanged()
        {
            var mode = (ColorMode)_colorModeVM.SelectedItem.Value;
            RVM.IsVisible = mode == ColorMode.RGB;
            GVM.IsVisible = mode == ColorMode.RGB;
            BVM.IsVisible = mode == ColorMode.RGB;
            HVM.IsVisible = mode == ColorMode.HSI; ;
            SVM.IsVisible = mode == ColorMode.HSI; ;
            IVM.IsVisible = mode == ColorMode.HSI; ;
        }
    }
}

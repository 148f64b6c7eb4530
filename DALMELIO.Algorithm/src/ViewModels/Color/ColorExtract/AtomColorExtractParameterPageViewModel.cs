/*
 * Backs the parameter page of a colour-extract algorithm setting. It keeps one
 * ColorExtractRegionParameterViewModel for each region parameter in the setting, and it exposes
 * add, edit and remove commands for them. The add and remove commands only call the setting. The
 * row list changes when the setting raises RegionParameterItemsChanged, which the constructor
 * subscribes to and OnClean unsubscribes from. Editing opens a modal window bound to the chosen
 * row.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DALMELIO.Algorithm.Models.Color;
using DALMELIO.Algorithm.UserControls.Color;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.ViewModels.Color.ColorExtract
{
    public class AtomColorExtractParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        #region 属性
        private AtomColorExtractSetting _setting;
        private AtomColorExtract _atom;
        /// <summary>
        /// Rows are built in the setting's Parameters order at construction. Rows for later
        /// additions are appended at the end by the change handler.
        /// </summary>
        public ObservableCollection<ColorExtractRegionParameterViewModel> RegionParametersVM { get; set; }

        public ButtonCommand AddCommand { get; set; }
        public ButtonCommand RemoveCommand { get; set; }
        public ButtonCommand EditCommand { get; set; }
        #endregion

        public override String DataTemplateKey => "AtomAlgo.ColorExtract.ParameterPage.DataTemplate";
        #region 构造
        public AtomColorExtractParameterPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            this.Description = "Atom.Algorithm2D.AlgorithmParameter";
            _atom = parent.Atom as AtomColorExtract;
            // The parent must hold an AtomColorExtractSetting, because the constructor reads
            // _setting.Parameters right away.
            _setting = parent.Setting as AtomColorExtractSetting;
            AddCommand = new ButtonCommand("AddRegionParameter", OnAddExecuted);
            EditCommand = new ButtonCommand("EditRegionParameter", OnEditExecuted);
            RemoveCommand = new ButtonCommand("RemoveRegionParameter", OnRemoveExecuted)
            {
                Icon = IconEnum.Delete,
                Description = "Delete"
            };

            ObservableCollection<ColorExtractRegionParameterViewModel> parameters = new ObservableCollection<ColorExtractRegionParameterViewModel>();
            // Builds one row for each existing parameter, index by index. The event handler
            // subscribed below only covers changes made after this point.
            for (int i = 0; i < _setting.Parameters.Count; ++i)
            {
                ColorExtractRegionParameterViewModel item = new ColorExtractRegionParameterViewModel(_setting.Parameters[i], parent.Atom);
                parameters.Add(item);
            }
            RegionParametersVM = parameters;
            // From here on the setting drives RegionParametersVM. OnClean must undo this
            // subscription, or the setting keeps a reference to this page and keeps updating it.
            _setting.RegionParameterItemsChanged += _setting_RegionParameterItemsChanged;
        }
        #endregion

        protected override void OnClean()
        {
            base.OnClean();
            // Unsubscribed first, because the handler uses RegionParametersVM and _atom, which are
            // cleared and nulled below.
            _setting.RegionParameterItemsChanged -= _setting_RegionParameterItemsChanged;
            foreach (var item in RegionParametersVM) { item.Clean(); }
            RegionParametersVM.Clear();
            AddCommand.Clean();
            EditCommand.Clean();
            RemoveCommand.Clean();
            AddCommand = null;
            EditCommand = null;
            RemoveCommand = null;
            _atom = null;
            _setting = null;
        }

        #region 事件函数
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="obj"></param>
        void OnAddExecuted(object obj)
        {    
            // Only the setting changes here. The new row appears when the setting reports the
            // added item through RegionParameterItemsChanged.
            _setting.AddRegionParameter();
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="obj"></param>
        private void OnRemoveExecuted(object obj)
        {
            // The command parameter is expected to be a row view model. Any other value, or null,
            // does nothing.
            ColorExtractRegionParameterViewModel temp = obj as ColorExtractRegionParameterViewModel;
            if (temp != null)
            {
                // Removal is keyed by the region parameter's Name. The row itself is dropped later
                // by the change handler, which matches it by ID.
                _setting.RemoveRegionParameter(temp.Parameter.RegionParameter.Name);
            }
        }
        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="obj"></param>
        private void OnEditExecuted(object obj)
        {
            ColorExtractRegionParameterViewModel r_item = obj as ColorExtractRegionParameterViewModel;
            if (r_item != null)
            {
                //外部更改SDic_Context引用地址，刷新属性
                r_item.RefreshInputImage();
                ServiceManager.Instance.GetService<IUiService>();
                // ShowDialog blocks until the window closes. Edits go straight to the row view
                // model through the DataContext.
                var window = new ExtractRegionParameterWindow()
                {
                    DataContext = r_item,
                    Width = 980,
                    Height = 530
                };
                // Owner is the first active window, or null when no window is active.
                window.Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.ShowDialog();
                // Clearing Owner and DataContext after the dialog returns removes the closed
                // window's references to the row and to the owning window.
                window.Owner = null;
                window.DataContext = null;
            }
        }
        private void _setting_RegionParameterItemsChanged(object sender, CollectionChangedArgs<ColorExtractParameter> e)
        {
            // Removed parameters are matched to rows by ID. Each added parameter gets a new row
            // built with this page's _atom.
            if (e.RemovedItems != null)
            {
                foreach (var item in e.RemovedItems)
                {
                    var parameter = RegionParametersVM.FirstOrDefault(p => p.ID == item.ID);
                    if(parameter!=null)
                    {
                        RegionParametersVM.Remove(parameter);
                    }
                    parameter.Clean();
                }
            }
            if(e.AddedItems!=null)
            {
                foreach (var item in e.AddedItems)
                {
                    ColorExtractRegionParameterViewModel r_item = new ColorExtractRegionParameterViewModel(item, this._atom);
                    RegionParametersVM.Add(r_item);
                }
            }
        }
        #endregion
    }
}

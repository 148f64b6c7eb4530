/*
 * Thumbnail tool that opens the add-product window through the window popup service. It also
 * carries an editable Content text stored on the tool's input setting, and its setting panel gets
 * one text box bound to Content.
 */
using System.Windows;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Recipe;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMIAddProductViewModel : HMIToolThumbnailViewModel
    {
        public HMIAddProductViewModel(IHMITool tool) : base(tool)
        {
            ShowAddProductWindowCommand = new ButtonCommand("ShowAddProductWindow", ShowAddProductWindow);
        }
        public ICommand ShowAddProductWindowCommand { get; private set; }
        /// <summary>
        /// This is null when the tool's InputSetting is not an HMIAddProductInputSetting, so
        /// Content requires that setting type.
        /// </summary>
        public HMIAddProductInputSetting Setting => HMITool.InputSetting as HMIAddProductInputSetting;

        public string Content { get => Setting.Content; set { if (Setting.Content != value) { Setting.Content = value; RaisePropertyChanged(); } } }

        private void ShowAddProductWindow(object obj)
        {
            var wp = ServiceManager.Instance.GetService<IWindowPopupService>();
            wp.ShowWindow(WindowType.HMIAddProductWindow);
        }
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            // The editor writes through the Content property, so each edit updates the stored
            // setting and raises the change notification.
            Items.Add(new StringTextBoxHeaderViewModel("HMI.AddProduct.Content", v => { Content = v; }, () => Content));
        }
    }
}

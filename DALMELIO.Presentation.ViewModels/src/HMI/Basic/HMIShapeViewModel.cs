/*
 * Builds the setting editors for a shape tool from its HMIShapeInputSetting: a shape-kind choice
 * and a rotation-angle box, both added to Items. The angle editor writes straight into the setting
 * through its lambdas. Shape choices flow through ShapeVM_SelectItemChanged, which also tells the
 * view to refresh, and OnClean detaches that handler.
 */
using System;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.HMI.Tools.Shape;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMIShapeViewModel : HMIToolThumbnailViewModel
    {
        public EnumChoiceHeaderViewModel ShapeVM { get; set; }
        public NumbericInputTextBoxHeaderViewModel<int> RotateAngleVM { get; set; }

        public NumbericInputTextBoxHeaderViewModel<int> InsideBorderThicknessVM { get; set; }

        public ColorPickerHeaderViewModel LineColorPickerHeaderVM { get; set; }

        public ColorPickerHeaderViewModel FillColorPickerHeaderVM { get; set; }

        public HMIShapeViewModel(IHMITool tool) : base(tool)
        {

        }

        /// <summary>
        /// Returns this instance; raising a change on it makes bindings that go through this
        /// property re-read everything after the shape changes.
        /// </summary>
        public HMIShapeViewModel ShapeViewModel
        {
            get => this;
        }

        #region ViewModel

        protected override void OnClean()
        {
            base.OnClean();

            if (ShapeVM != null)
            {
                ShapeVM.SelectItemChanged -= ShapeVM_SelectItemChanged;
            }
        }

        #endregion

        #region Initial

        HMIShapeInputSetting _setting;
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            _setting = HMITool.InputSetting as HMIShapeInputSetting;

            // The choice editor starts at the shape already stored in the setting.
            ShapeVM = new EnumChoiceHeaderViewModel("HMI.Shape.Shape",
                                                     typeof(ShapeEnum),
                                                     _setting.ShapeEnum);
            ShapeVM.SelectItemChanged += ShapeVM_SelectItemChanged;


            // Reads and writes _setting.RotateAngle directly, limited to 0 through 360 inclusive.
            RotateAngleVM = new IntTextBoxHeaderViewModel("HMI.Line.RotateAngle",
                                                    x => _setting.RotateAngle = x,
                                                    () => _setting.RotateAngle)
            {
                MinValue = 0,
                MaxValue = 360,
                InputControl = NumbericInputControlEnum.NumbericInput
            };

            Items.Add(ShapeVM);
            Items.Add(RotateAngleVM);
        }

        private void ShapeVM_SelectItemChanged(object sender, EventArgs e)
        {
            // The selected item's value is cast back to ShapeEnum before storing, and
            // ShapeViewModel is raised so the drawn shape updates.
            _setting.ShapeEnum = (ShapeEnum)ShapeVM.SelectedItem.Value;
            RaisePropertyChanged(nameof(ShapeViewModel));
        }
        #endregion
    }
}

/*
 * Builds the algorithm parameter page: a radio choice of VerticalControlType and two angle bounds,
 * each read and written straight through the shared setting via getter and setter callbacks. The
 * angle boxes are shown only while the choice is RefVertical. Switching to RefVertical adds the
 * atom's boolean AllVertical output if it is missing, and switching away removes it. The new
 * choice is stored in the setting last.
 */
using System;
using System.Linq;
using DALMELIO.Algorithm.FourSidesSeekCenter.Models;
using DALMELIO.Algorithm.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.FourSidesSeekCenter.ViewModels
{
    public class AtomFourSidesSeekCenterParamterPageViewModel : AtomAlgoSettingPageCommonViewModel
    {
        /// <summary>
        /// The same setting instance the other pages use; the callbacks below read and write it
        /// directly.
        /// </summary>
        private AtomFourSidesSeekCenterSetting _setting;
        public EnumRadiosHeaderViewModel VerticalControl
        {
            get;
            set;
        }

        // DoubleTextBoxHeaderViewModel 为双边距判断夹角值下限;
        public DoubleTextBoxHeaderViewModel LowLimitOfAngle
        {
            get;
            set;
        }

        // DoubleTextBoxHeaderViewModel 为双边距判断夹角值上限;
        public DoubleTextBoxHeaderViewModel UpperLimitOfAngle
        {
            get;
            set;
        }


        public AtomFourSidesSeekCenterParamterPageViewModel(AtomAlgoSettingViewModelBase parent, AtomFourSidesSeekCenterSetting setting) : base(parent, AlgoPageViewModelType.AlgoParam)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoParam;
            this._setting = setting;

            VerticalControl = new EnumRadiosHeaderViewModel("Atom.FourSidesSeekCenter.VerticalControl", typeof(VerticalControlType));
            // Starts on the enum entry that matches the stored setting.
            VerticalControl.SelectedIndex = Array.IndexOf(Enum.GetValues(typeof(VerticalControlType)), _setting.Vertical);
            // Subscribed after SelectedIndex is set, so the initial selection neither runs the
            // handler nor touches the outputs.
            VerticalControl.SelectItemChanged += Vertical_SelectedChanged;

            // The box keeps the low limit between 85 and 90, with two decimals and a step of 0.01;
            // edits go through OnSetLowLimitOfAngle and reads through OnGetLowLimitOfAngle.
            LowLimitOfAngle = new DoubleTextBoxHeaderViewModel("Atom.FourSidesSeekCenter.LowLimitOfAngle", OnSetLowLimitOfAngle, OnGetLowLimitOfAngle);
            LowLimitOfAngle.MaxValue = 90;
            LowLimitOfAngle.MinValue = 85;
            LowLimitOfAngle.NumberOfDigits = 2;
            LowLimitOfAngle.Increasement = 0.01;

            // The upper limit spans 90 to 95, so the two ranges share only 90 and the low limit
            // can never exceed the upper one.
            UpperLimitOfAngle = new DoubleTextBoxHeaderViewModel("Atom.FourSidesSeekCenter.UpperLimitOfAngle", OnSetUpperLimitOfAngle, OnGetUpperLimitOfAngle);
            UpperLimitOfAngle.MaxValue = 95;
            UpperLimitOfAngle.MinValue = 90;
            UpperLimitOfAngle.NumberOfDigits = 2;
            UpperLimitOfAngle.Increasement = 0.01;

            // Initial visibility follows the stored choice, and after that the change handler
            // keeps it in step.
            LowLimitOfAngle.IsVisible = _setting.Vertical == VerticalControlType.RefVertical;
            UpperLimitOfAngle.IsVisible = _setting.Vertical == VerticalControlType.RefVertical;

            // Added in display order: the choice first, then the low bound and the upper bound.
            Items.Add(VerticalControl);
            Items.Add(LowLimitOfAngle);
            Items.Add(UpperLimitOfAngle);
        }

        /// <summary>
        /// Reads the newly selected enum value, updates visibility and the AllVertical output, then
        /// saves the value, so the setting still holds the old choice while the outputs are
        /// changed.
        /// </summary>
        private void Vertical_SelectedChanged(object sender, EventArgs e)
        {
            var type = (VerticalControlType)VerticalControl.SelectedItem.Value;
            switch (type)
            {
                case VerticalControlType.RefVertical:
                    LowLimitOfAngle.IsVisible = true;
                    UpperLimitOfAngle.IsVisible = true;
                    // Looked up by name, so selecting RefVertical again does not add a second
                    // AllVertical output.
                    if (Parent.Atom.OutputItems.Items.FirstOrDefault(x => x.Name == "AllVertical") == null)
                    {
                        Parent.Atom.AddOutputItem("AllVertical", true, typeof(bool), "AllVertical");
                    }
                    break;
                case VerticalControlType.Horizontal:
                // Any value other than RefVertical is treated like Horizontal.
                default:
                    LowLimitOfAngle.IsVisible = false;
                    UpperLimitOfAngle.IsVisible = false;
                    var outPutItem = Parent.Atom.OutputItems.Items.FirstOrDefault(x => x.Name == "AllVertical");
                    if (outPutItem != null)
                    {
                        // Removal is by Id after the lookup by name; if no such output exists,
                        // nothing is removed.
                        Parent.Atom.RemoveOutputItem(outPutItem.Id);
                    }
                    break;
            }
            _setting.Vertical = type;
        }

        /// <summary>
        /// These callbacks, passed to the angle boxes, store and return the raw double with no
        /// check of their own.
        /// </summary>
        public void OnSetLowLimitOfAngle(double limit)
        {
            _setting.LowLimitOfAngle = limit;
        }

        public double OnGetLowLimitOfAngle()
        {
            return _setting.LowLimitOfAngle;
        }

        public void OnSetUpperLimitOfAngle(double limit)
        {
            _setting.UpperLimitOfAngle = limit;
        }

        public double OnGetUpperLimitOfAngle()
        {
            return _setting.UpperLimitOfAngle;
        }

    }
}

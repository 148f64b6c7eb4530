/*
 * Shows the value of an HMI label tool's first input as text, formatting numeric values with the
 * configured number of decimals. InitializeSettingItems builds a reference list editor over the
 * setting's Inputs and mirrors its create and remove events into that list. It also listens for
 * reference and value updates, and refreshes the text when the Zalnovio service returns to Idle.
 * IsValid records whether any input refers to one of the listed numeric types, and values are
 * rounded with the "F{n}" format only while it is true. Changing DecimalDigit writes to the
 * setting and reformats the current text.
 */
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.HMI.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Core.CustomEventArgs;

namespace DALMELIO.Presentation.ViewModels.HMI.Tools
{
    public class HMILabelViewModel : HMIToolThumbnailViewModel
    {
        #region property
        private HMILabelInputSetting _setting;
        /// <summary>
        /// Placeholder shown until a value has been read.
        /// </summary>
        private string _displayText = "Data";
        private RefControlListViewModel _refControlListVM;
        private bool _isValid;
        public string DisplayText
        {
            get
            {
                return _displayText;
            }
            set
            {
                if (_displayText != value)
                {
                    _displayText = value;
                    this.RaisePropertyChanged("DisplayText");
                }
            }
        }
        public int DecimalDigit
        {
            get
            {
                return this._setting.DecimalDigit;
            }
            set
            {
                if (this._setting.DecimalDigit != value)
                {
                    this._setting.DecimalDigit = value;
                    this.RaisePropertyChanged("DecimalDigit");
                    // Reformats the text already shown, e.g. "3.14159" with a new value of 2
                    // becomes "3.14". Text that does not parse is left as is.
                    if (this.IsValid && double.TryParse(this.DisplayText, out double v))
                    {
                        this.DisplayText = v.ToString(string.Format("F{0}", value));
                    }
                }
            }
        }
        /// <summary>
        /// Only these exact runtime types count as numeric; decimal, byte and all other types are
        /// shown through ToString.
        /// </summary>
        private IList<Type> _types = new List<Type>
        {
            typeof(double),
            typeof(float),
            typeof(long),
            typeof(ulong),
            typeof(int),
            typeof(uint),
            typeof(short),
            typeof(ushort),
        };
        public RefControlListViewModel RefControlListVM
        {
            get
            {
                return this._refControlListVM;
            }
            set
            {
                if (value != this._refControlListVM)
                {
                    this._refControlListVM = value;
                    this.RaisePropertyChanged("RefControlListVM");
                }
            }
        }
        public bool IsValid
        {
            get
            {
                return this._isValid;
            }
            set
            {
                if (value != this._isValid)
                {
                    this._isValid = value;
                    this.RaisePropertyChanged("IsValid");
                }
            }
        }
        /// <summary>
        /// A resource key for the label, not a number.
        /// </summary>
        public string DecimalPlaces
        {
            get
            {
                return "HMI.Label.DecimalPlaces";
            }
        }
        #endregion
        public HMILabelViewModel(IHMITool tool) : base(tool)
        {
        }
        protected override void InitializeSettingItems()
        {
            try
            {
                base.InitializeSettingItems();
                this._setting = this.HMITool.InputSetting as HMILabelInputSetting;
                // If the setting is not a label setting, this line throws. The catch below logs
                // that failure, like any other, and rethrows it.
                this._refControlListVM = new RefControlListViewModel(this._setting, this._setting.Inputs);
                this._refControlListVM.RefItemCRUDEvent += RefControlListVM_RefItemCRUDEvent;
                this._refControlListVM.RefItemUpdateEvent += RefControlListVM_RefItemUpdateEvent;
                // Subscribed on the shared service, so OnClean must remove it.
                ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += HMILabelViewModel_StatusChanged;
                // Runs before UpdateDecimalDigitValid, which then recomputes IsValid from every
                // input.
                UpdateDefaultValueDisplay();
                UpdateDecimalDigitValid();
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.GUI, "HMILabel", "0x00820003", ex.ToString());
                throw ex;
            }
        }

        private void HMILabelViewModel_StatusChanged(object sender, EventArgs e)
        {
            // Only a change to Idle refreshes the text; other status changes are ignored.
            if(ServiceManager.Instance.GetService<IZalnovioService>().Status == DALMELIO.Models.Base.Specific.RunningStatus.Idle)
            {
                UpdateDefaultValueDisplay();
            }
        }

        private void UpdateDefaultValueDisplay()
        {
            // Only the first input is displayed; the others only affect IsValid.
            var first = this._setting.Inputs.FirstOrDefault();
            if (first != null)
            {
                string valueStr = this._setting.GetReferencedData(first)?.ToString();
                // A null or empty value is still assigned to DisplayText, clearing the
                // placeholder.
                if (!string.IsNullOrEmpty(valueStr))
                {
                    var valueType = this._setting.GetReferencedType(first);
                    // A double 2.5 with DecimalDigit 3 becomes "2.500"; non-numeric types are
                    // shown unformatted. This method never sets IsValid to false.
                    if (this._types.Contains(valueType))
                    {
                        this.IsValid = true;
                        double v = 0;
                        if (double.TryParse(valueStr.ToString(), out v))
                        {
                            valueStr = v.ToString(string.Format("F{0}", this.DecimalDigit));
                        }
                    }
                }
                this.DisplayText = valueStr;
            }
        }
        private void UpdateDecimalDigitValid()
        {
            // True as soon as any input references a listed type; false when none does or the list
            // is empty.
            this.IsValid = false;
            foreach (RefItemControlViewModel refVM in this._refControlListVM.Items)
            {
                var type = this._setting.GetReferencedType(refVM.RefItem);
                if (type != null && this._types.Contains(type))
                {
                    this.IsValid = true;
                    return;
                }
            }
        }
        private void RefControlListVM_RefItemUpdateEvent(RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // A reference change only re-evaluates IsValid; the text is updated by later value
            // changes.
            if (mode == RefChangeMode.SourceId)
            {
                this.UpdateDecimalDigitValid();
            }
            else if (mode == RefChangeMode.Value)
            {
                var newValue = e.NewValue;
                if (e.NewValue != null)
                {
                    // While IsValid, a numeric value is formatted, e.g. int 7 with DecimalDigit 2
                    // gives "7.00". If that parse fails, the text is left unchanged. Other values
                    // are shown through ToString, and a null value clears the text.
                    if (this.IsValid)
                    {
                        var type = newValue.GetType();
                        if (this._types.Contains(type))
                        {
                            double v = 0;
                            if (double.TryParse(newValue.ToString(), out v))
                            {
                                this.DisplayText = v.ToString(string.Format("F{0}", this.DecimalDigit));
                                return;
                            }
                        }
                        else
                        {
                            this.DisplayText = e.NewValue.ToString();
                            return;
                        }
                    }
                    else
                    {
                        this.DisplayText = e.NewValue.ToString();
                        return;
                    }
                }
                else
                {
                    this.DisplayText = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Keeps the setting's Inputs in step with the editor; other operation types are ignored.
        /// </summary>
        private void RefControlListVM_RefItemCRUDEvent(RefControlListViewModel.RefItemOPType opType, RefItemBase refItem)
        {
            switch (opType)
            {
                case RefControlListViewModel.RefItemOPType.Create:
                    {
                        this._setting.Inputs.Add(refItem);
                        break;
                    }
                case RefControlListViewModel.RefItemOPType.Remove:
                    {
                        this._setting.Inputs.Remove(refItem);
                        break;
                    }
            }
        }
        protected override void OnClean()
        {
            base.OnClean();
            this._refControlListVM.Clean();
            this._refControlListVM.RefItemCRUDEvent -= RefControlListVM_RefItemCRUDEvent;
            this._refControlListVM.RefItemUpdateEvent -= RefControlListVM_RefItemUpdateEvent;
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= HMILabelViewModel_StatusChanged;
        }
    }
}

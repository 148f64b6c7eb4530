/*
 * One lamp channel row in the light setup list. It wraps a LampChannelSetup held by the setting,
 * so Enable and DisplayName write straight into the setting. The channel value is edited through
 * an AtomRefItemControlViewModel and read back by resolving its reference against the setting. Any
 * reference change raises the Value notification, so bindings re-read it.
 */
using System.ComponentModel;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;



namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class LampChannelSetupViewMode : ViewModel
    {
        private IInputSetting _setting;

        public LampChannelSetupViewMode(IAtom atom, IInputSetting setting, LampChannelSetup mlampChannelSetup)
        {
            _setting = setting;


            lampChannelSetup = mlampChannelSetup;

            // Manual, atom, variable and recipe sources are allowed for the channel value.
            ValueViewModel = new AtomRefItemControlViewModel(atom, setting, mlampChannelSetup.Value, null)
            {
                DataSourceFilter = DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe,
            };
            // Lower bound 0 matches the low end of the byte range of Value.
            ValueViewModel.MinValue = 0;
            ValueViewModel.RefItemChanged += ValueViewModel_RefItemChanged;

        }

        private void ValueViewModel_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            RaisePropertyChanged(nameof(Value));
        }

        LampChannelSetup lampChannelSetup { get; set; }

        public RefItemControlViewModel ValueViewModel { get; set; }

        public byte Value
        {
            get
            {
                // Resolves the reference through the setting and parses its text. A resolved 128
                // gives 128 and null gives 0, while text that is not a number from 0 to 255 makes
                // byte.Parse throw.
                var referencedData = _setting.GetReferencedData(lampChannelSetup.Value);
                if (referencedData != null)
                {
                    return byte.Parse(referencedData.ToString());
                }
                return 0;
            }
            set
            {
                // Stores the number as the control's custom value. The getter reads back through
                // the setting reference, not through this control.
                ValueViewModel.CustomValue = value;
                RaisePropertyChanged("Value");
            }
        }

        public bool Enable
        {
            get
            {
                return lampChannelSetup.Enable;
            }
            set
            {
                lampChannelSetup.Enable = value;
                RaisePropertyChanged("Enable");
            }
        }

        /// <summary>
        /// Read-only pass-throughs to the channel info, so no change notifications are raised for
        /// them.
        /// </summary>
        public int ChannelIndex
        {
            get
            {
                return lampChannelSetup.lampChannelInfo.ChannelIndex;
            }
        }

        public string Name
        {
            get
            {
                return lampChannelSetup.lampChannelInfo.Name;
            }
        }

        public string DisplayName
        {
            get
            {
                return lampChannelSetup.lampChannelInfo.DisplayName;
            }
            set
            {
                lampChannelSetup.lampChannelInfo.DisplayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        protected override void OnClean()
        {
            base.OnClean();

            // Detached so the control no longer raises Value notifications for this row after
            // cleanup.
            ValueViewModel.RefItemChanged -= ValueViewModel_RefItemChanged;
        }

    }


}

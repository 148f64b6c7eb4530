/*
 * Builds the light-channel editor for one template's light setting and sends each channel's
 * brightness straight to the hardware. MPALightSettingsViewModel rebuilds the setting's
 * ChannelInfos to match the light controller's current channels, keeping saved values by channel
 * index, and wraps each channel in an MPAChannelViewModel. Each channel view model writes value
 * changes into its channel info, sends them to the controller and reports them to the shared
 * MPAAdjustImageDataViewModel, whose DeviceModified flag it also sets.
 */
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.MPA;
using DALMELIO.Models.Base.Specific.Log;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DALMELIO.Core;
using DALMELIO.Core.UtilityService;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.MPA
{
    public class MPALightSettingsViewModel : ViewModel
    {
        private IMPALightSetting _lightSetting;
        private ObservableCollection<MPAChannelViewModel> _channels;
        private bool _isHiddenDisbledItem;
        private MPAAdjustImageDataViewModel _adjustImageDataViewModel;

        public MPALightSettingsViewModel(IMPALightSetting lightSetting, ILightController lightController, MPAAdjustImageDataViewModel adjustImageDataViewModel)
        {
            _adjustImageDataViewModel = adjustImageDataViewModel;
            _lightSetting = lightSetting;
            var channelInfos = new List<MPAChannelViewModel>();
            // Saved value and enable flag keyed by channel index; when the saved list holds the
            // same index twice, the first entry wins.
            var dicChannelInfo = new Dictionary<int, (int, bool)>();

            foreach (var channelInfo in lightSetting.ChannelInfos)
            {
                if (!dicChannelInfo.ContainsKey(channelInfo.Index))
                {
                    dicChannelInfo.Add(channelInfo.Index, (channelInfo.Value, channelInfo.IsEnable));
                }
            }

            // The saved list is cleared and refilled in controller order, so channels the
            // controller no longer has are dropped. Example: saved channel 1 (value 50, enabled)
            // and channel 3, with controller channels 1 and 2, give channel 1 at 50 and enabled,
            // channel 2 at 0 and disabled, and no channel 3.
            lightSetting.ChannelInfos.Clear();

            foreach (var ch in lightController.Channels)
            {
                // The display name is the translated channel label followed by the index and a
                // colon.
                MPAChannelInfo mpaChannelInfo = new MPAChannelInfo()
                {
                    DisplayName = $"{TranslateHelper.Translate("Light.Channel")}{ch.ChannelIndex}:",
                    Index = ch.ChannelIndex,
                };

                if (dicChannelInfo.ContainsKey(ch.ChannelIndex))
                {
                    var value = dicChannelInfo[ch.ChannelIndex];
                    mpaChannelInfo.Value = value.Item1;
                    mpaChannelInfo.IsEnable = value.Item2;
                }
                else
                {
                    // A channel with no saved entry starts at zero and disabled.
                    mpaChannelInfo.Value = 0;
                    mpaChannelInfo.IsEnable = false;
                }

                lightSetting.ChannelInfos.Add(mpaChannelInfo);

                // Owner records the light setting's name as it is at construction time.
                channelInfos.Add(new MPAChannelViewModel(mpaChannelInfo, lightController, ch, adjustImageDataViewModel) { Owner = _lightSetting.DisplayName });
            }

            Channels = new ObservableCollection<MPAChannelViewModel>(channelInfos);
        }

        public string DisplayName
        {
            get { return _lightSetting.DisplayName; }
            set
            {
                if (value != _lightSetting.DisplayName)
                {
                    _lightSetting.DisplayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                }
            }
        }

        public ObservableCollection<MPAChannelViewModel> Channels
        {
            get { return _channels; }
            set
            {
                if (value != _channels)
                {
                    _channels = value;
                    RaisePropertyChanged(nameof(Channels));
                }
            }
        }

        /// <summary>
        /// Whether to hide the disabled item
        /// </summary>
        public bool IsHiddenDisbledItem
        {
            get { return _isHiddenDisbledItem; }
            set
            {
                if (value != _isHiddenDisbledItem)
                {
                    _isHiddenDisbledItem = value;
                    RaisePropertyChanged(nameof(IsHiddenDisbledItem));
                }
            }
        }
    }

    public class MPAChannelViewModel : ViewModel
    {
        private IMPAChannelInfo _channelInfo;
        private LampChannelInfo _lampChannelInfo;
        private ILightController _lightController;
        private bool _isHiddenDisbledItem;
        private string _owner = string.Empty;
        private MPAAdjustImageDataViewModel _adjustImageDataViewModel;
        public MPAChannelViewModel(IMPAChannelInfo channelInfo, ILightController lightController, LampChannelInfo lampChannelInfo, MPAAdjustImageDataViewModel adjustImageDataViewModel)
        {
            _adjustImageDataViewModel = adjustImageDataViewModel;
            _channelInfo = channelInfo;
            _lampChannelInfo = lampChannelInfo;
            _lightController = lightController;
        }
        public string Owner
        {
            get { return _owner; }
            // Plain text set by the parent view model, with no change notification.
            set { _owner = value; }
        }
        public string DisplayName
        {
            get { return _channelInfo.DisplayName; }
            set
            {
                if (value != _channelInfo.DisplayName)
                {
                    _channelInfo.DisplayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                }
            }
        }

        public int Value
        {
            get { return _channelInfo.Value; }
            // On a real change, the device is flagged as modified and the stored value updated.
            // When both a controller and a lamp channel exist, the value is also sent to the
            // light.
            set
            {
                if (_channelInfo.Value != value)
                {
                    _adjustImageDataViewModel.DeviceModified = true;
                    _channelInfo.Value = value;
                    RaisePropertyChanged(nameof(Value));

                    if (_lampChannelInfo != null && _lightController != null)
                    {
                        // The int is narrowed to a byte for the controller; in an unchecked
                        // context only the low 8 bits remain, so 300 would be sent as 44.
                        _lightController.SetChannel(_lampChannelInfo, (byte)value);
                    }
                }
                // SetData runs on every assignment, even an unchanged one. The channel is named as
                // the controller name, a hyphen and the channel display name, for example
                // "Light1-Channel2:".
                _adjustImageDataViewModel.SetData(MPAUpdateDataType.ChannelValueChange, $"{_lightController.DisplayName}-{DisplayName}", value);

            }
        }

        /// <summary>
        /// Whether to hide the disabled item
        /// </summary>
        public bool IsHiddenDisbledItem
        {
            get { return _isHiddenDisbledItem; }
            set
            {
                if (value != _isHiddenDisbledItem)
                {
                    _isHiddenDisbledItem = value;
                    RaisePropertyChanged(nameof(IsHiddenDisbledItem));
                }
            }
        }

        public bool IsEnabled
        {
            get { return _channelInfo.IsEnable; }
            // Only stores the enable flag; unlike Value, it sends nothing to the controller and
            // does not mark the device as modified.
            set
            {
                if (_channelInfo.IsEnable != value)
                {
                    _channelInfo.IsEnable = value;
                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }
    }
}

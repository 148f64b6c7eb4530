/*
 * Shows a list of light sources with their channels and turns channel check box clicks into view
 * model commands. InitialImageList can fill the list directly with three lights of two channels
 * each.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.MPA;
using DALMELIO.Windows.Infrastructure.Behaviors;

namespace DALMELIO.Presentation.Shell.UserControls.MPA
{
    public partial class MPALightSettingView : UserControl
    {
        /// <summary>
        /// Builds the view from its XAML; the light list shows the data context's LightSettingList
        /// until InitialImageList replaces it.
        /// </summary>
        public MPALightSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A channel switched on or off by hand tells the image's settings, with the channel.
        /// </summary>
        private void ChannelCheckBox_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = (CheckBox)sender;
            var viewModel = DataContext as MPAAdjustImageDataViewModel;
            // Click fires after the check box has toggled, so IsChecked is already the new state;
            // a null (indeterminate) state counts as unchecked.
            var command = checkBox.IsChecked == true ? viewModel?.CheckedChannelCommand : viewModel?.UnCheckedChannelCommand;
            // Nothing runs if the DataContext is not an MPAAdjustImageDataViewModel. The argument
            // carries the check box, the event and the check box's own data context, which is the
            // channel row.
            command?.Execute(new CommandParameterArgs(checkBox, e, checkBox.DataContext));
        }

        public void InitialImageList()
        {
            var deviceLights = new List<DeviceLight>
            {
                new DeviceLight
                {
                    LightID = "光源1",
                    Channels = new List<DeviceLight.Channel>
                    {
                        new DeviceLight.Channel { ChannelID = "通道1", Value = 123, IsEnabled = false },
                        new DeviceLight.Channel { ChannelID = "通道2", Value = 23, IsEnabled = true }
                    }
                },
                new DeviceLight
                {
                    LightID = "光源2",
                    Channels = new List<DeviceLight.Channel>
                    {
                        new DeviceLight.Channel { ChannelID = "通道1", Value = 43, IsEnabled = false },
                        new DeviceLight.Channel { ChannelID = "通道2", Value = 88, IsEnabled = true }
                    }
                },
                new DeviceLight
                {
                    LightID = "光源3",
                    Channels = new List<DeviceLight.Channel>
                    {
                        new DeviceLight.Channel { ChannelID = "通道1", Value = 213, IsEnabled = true },
                        new DeviceLight.Channel { ChannelID = "通道2", Value = 120, IsEnabled = false }
                    }
                }
            };

            // Setting ItemsSource from code replaces any binding on the list.
            lightListView.ItemsSource = deviceLights;
        }

        /// <summary>
        /// Plain data objects without change notification; edits made after the list is shown do
        /// not refresh the UI.
        /// </summary>
        public class DeviceLight
        {
            public string LightID { get; set; }
            public IList<Channel> Channels { get; set; }

            public class Channel
            {
                public string ChannelID { get; set; }
                public double Value { get; set; }
                public bool IsEnabled { get; set; }
            }
        }
    }
}

/*
 * Builds the five option groups of the device description page and writes the user's choices into
 * the shared glue configuration. Initialize must run first, because Update reads Items by fixed
 * position 0 to 4. The camera, light, pin, device type and motion groups must stay in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class DeviceDescriptionViewModel : GlueItemPageBaseViewModel
    {        
        public DeviceDescriptionViewModel(GlueConfigViewModel config) : base(config)
        {

        }

        public IList<DeviceDescriptionItemBaseViewModel> Items { get; private set; }

        public override void Initialize()
        {
            Items = new List<DeviceDescriptionItemBaseViewModel>();
            Items.Add(new CameraCountViewModel());
            Items.Add(new LightControlViewModel());
            Items.Add(new PinCountViewModel());
            Items.Add(new DeviceTypeViewModel());
            Items.Add(new MotionModeViewModel());

            RaisePropertyChanged(nameof(Items));
        }

        public override void Update()
        {
            var index0 = GetItemIndex(Items[0]);
            // Camera positions do not map linearly. Position 0 gives 1 and position 1 gives 2, but
            // position 2 gives 4. Any other result leaves CameraCount unchanged.
            if (index0 == 0 || index0 == 1)
                GlueConfig.DeviceDescriptionConfig.CameraCount = index0 + 1;
            else if (index0 == 2)
                GlueConfig.DeviceDescriptionConfig.CameraCount = 4;

            GlueConfig.DeviceDescriptionConfig.LightControlMode = GetItemIndex(Items[1]);
            GlueConfig.DeviceDescriptionConfig.NeedleCount = GetItemIndex(Items[2])+1;
            GlueConfig.DeviceDescriptionConfig.MechanismType = GetItemIndex(Items[3]);
            GlueConfig.DeviceDescriptionConfig.MotionMode = GetItemIndex(Items[4]);
        }

        /// <summary>
        /// Returns the position of the first selected option within its group. That position is the
        /// value the Update method saves.
        /// </summary>
        int GetItemIndex(DeviceDescriptionItemBaseViewModel deviceDescriptionVM)
        {
            var currentItem = deviceDescriptionVM.Items.FirstOrDefault(p => p.IsSelected);
            return deviceDescriptionVM.IndexOf(currentItem);
        }
    }
}

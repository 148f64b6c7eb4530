/*
 * The needle-configuration page. On entry it builds a capture-mode choice and a light-control
 * choice; on Next it stores the index of each choice's selected option in GlueConfig.NeedleConfig.
 */
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class NeedleConfigViewModel : GlueItemPageBaseViewModel
    {
        #region Constructors

        public NeedleConfigViewModel(GlueConfigViewModel config) : base(config)
        {
        }
        #endregion

        public IList<DeviceDescriptionItemBaseViewModel> Items { get; private set; }

        public override void Initialize()
        {
            // A new list is built on each entry, so earlier selections are not kept; the property
            // change makes the view rebind.
            Items = new List<DeviceDescriptionItemBaseViewModel>();
            Items.Add(new CaptureModeViewModel());

            Items.Add(new LightControlViewModel());

            this.RaisePropertyChanged(nameof(Items));
        }

        public override void Update()
        {
            GlueConfig.NeedleConfig.CaptureMode = GetItemIndex(Items[0]);
            GlueConfig.NeedleConfig.LightControlMode = GetItemIndex(Items[1]);
        }

        #region Private Methods
        /// <summary>
        /// With the dual camera module selected, which is the first option of its choice, this
        /// returns 0.
        /// </summary>
        private int GetItemIndex(DeviceDescriptionItemBaseViewModel deviceDescriptionVM)
        {
            var selectedItem = deviceDescriptionVM.Items.FirstOrDefault(p => p.IsSelected);
            return deviceDescriptionVM.IndexOf(selectedItem);
        }
        #endregion

    }
}

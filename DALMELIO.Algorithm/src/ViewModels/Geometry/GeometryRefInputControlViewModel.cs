/*
 * Wraps a reference item for a geometry input and keeps track of the space name of whatever
 * geometry it points to. The constructor builds the inner reference control, subscribes to its
 * RefItemChanged event and calls the handler once, so GeometrySpaceName is filled before any
 * change happens. On each change the handler reads Value again: a VPGeometry gives its SpaceName,
 * and anything else, null included, gives an empty string. Cleanup unsubscribes and then cleans
 * the inner control.
 */
using System;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.Algorithm.ViewModels.Geometry
{
    public class GeometryRefInputControlViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel, IVPGeometryRefItemControlViewModel
    {
        public DALMELIO.Presentation.ViewModels.Common.Reference.RefItemControlViewModel RefGeometryViewModel { get; set; }

        public GeometryRefInputControlViewModel(IAtom atom, AtomAlgoSettingBase setting, RefItemBase refGeometryViewModel)
        {
            RefGeometryViewModel = new AtomRefItemControlViewModel(atom, setting, refGeometryViewModel);
            RefGeometryViewModel.RefItemChanged += RefGeometryViewModel_RefItemChanged;
            // The direct call passes null for the sender and the event args; the handler reads
            // only RefGeometryViewModel.Value, so these nulls do no harm.
            RefGeometryViewModel_RefItemChanged(null, RefChangeMode.Add, null);
        }
        protected override void OnClean()
        {
            base.OnClean();
            // Unsubscribing before cleaning the inner control stops its later change events from
            // reaching this instance.
            RefGeometryViewModel.RefItemChanged -= RefGeometryViewModel_RefItemChanged;
            RefGeometryViewModel.Clean();
        }

        private void RefGeometryViewModel_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            try
            {
                // The as cast gives null for a missing value or a non-geometry value, and both
                // cases lead to the empty space name.
                VPGeometry geoInput = RefGeometryViewModel.Value as VPGeometry;
                if (geoInput != null)
                {
                    GeometrySpaceName = geoInput.SpaceName;
                }
                else
                {
                    GeometrySpaceName = string.Empty;
                }

            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }
        }

        private string geometrySapceName;

        public string GeometrySpaceName
        {
            get { return geometrySapceName; }
            set { geometrySapceName = value; this.RaisePropertyChanged(nameof(GeometrySpaceName)); }
        }

        /// <summary>
        /// Description forwards to the inner control, so setting it in an object initializer labels
        /// the reference control itself.
        /// </summary>
        public string Description
        {
            get => RefGeometryViewModel.Description;
            set => RefGeometryViewModel.Description = value;
        }
    }
}

/*
 * Holds one record that pairs a geometry view model and a VPGeometry object with a native IntPtr
 * handle and an interactive flag. It has plain auto-properties and no logic.
 */
using System;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels; 
using DALMELIO.Presentation.ViewModels.Geometry;

namespace BrasaVik.DisplayControl
{
    internal class Association
    {
        public Association()
        {
        }

        public VPGeometryViewModel AssociatedView { get; set; }

        public VPGeometry AfferentGeo { get; set; }

        public IntPtr EmergeGeo { get; set; }

        public bool IsInteractive { get; set; }

    }
}

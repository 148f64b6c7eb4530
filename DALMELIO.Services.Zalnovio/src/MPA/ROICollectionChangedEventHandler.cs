/*
 * Callback that reports the ROI geometries added to and removed from one group of an MPA image
 * view setting.
 */
using System.Collections.Generic;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Services.Zalnovio.MPA
{
    public delegate void ROICollectionChangedEventHandler(MPAImageViewSetting setting, ROIGroupType groupType, List<VPGeometry> added, List<VPGeometry> removed);
}

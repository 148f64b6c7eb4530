/*
 * Maps a VPGeometry model to its matching view model by testing the runtime type in a fixed order
 * and returning the first match. Order matters where one model type derives from another, because
 * an is-test also matches subclasses. So VPCoordinate is checked before VPPointR, VPPointR before
 * VPPoint, VPEllipticalArc before VPEllipse, and VPCircularArc before VPCircle, matching the
 * hierarchy of those view models. Any new type must be placed above every base type it derives
 * from, or the base check will capture it.
 */
using System;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// 视图模型工厂，通过 VPGeometry 生成对应的 VPGeometryViewModel
    /// </summary>
    public static class VPGeometryViewModelFactory
    {
        /// <summary>
        /// 通过几何图元创建对应视图模型
        /// </summary>
        /// <param name="geometry">几何图元</param>
        /// <returns>对应的视图模型</returns>
        public static VPGeometryViewModel CreateViewModel(VPGeometry geometry)
        {
            // A null geometry fails every is-test and reaches the ArgumentException at the end, as
            // does any type not listed.
            if (geometry is VPLabel)
                return new VPLabelViewModel(geometry as VPLabel);

            if (geometry is VPCaliperCircularArc)
                return new VPCaliperCircularArcViewModel(geometry as VPCaliperCircularArc);

            if (geometry is VPRect)
                return new VPRectViewModel(geometry as VPRect);

            if (geometry is VPRectAffine)
                return new VPRectAffineViewModel(geometry as VPRectAffine);

            if (geometry is VPArrow)
                return new VPArrowViewModel(geometry as VPArrow);

            if (geometry is VPCoordinate)
                return new VPCoordinateViewModel(geometry as VPCoordinate);

            if (geometry is VPPointR)
                return new VPPointRViewModel(geometry as VPPointR);

            if (geometry is VPPoint)
                return new VPPointViewModel(geometry as VPPoint);

            if (geometry is VPEllipticalArc)
                return new VPEllipticalArcViewModel(geometry as VPEllipticalArc);

            if (geometry is VPCircularArc)
                return new VPCircularArcViewModel(geometry as VPCircularArc);

            if (geometry is VPVector)
                return new VPVectorViewModel(geometry as VPVector);

            if (geometry is VPEllipse)
                return new VPEllipseViewModel(geometry as VPEllipse);

            if (geometry is VPCircle)
                return new VPCircleViewModel(geometry as VPCircle);

            if (geometry is VPLine)
                return new VPLineViewModel(geometry as VPLine);

            if (geometry is VPCaliperLineSegment)
                return new VPCaliperLineSegmentViewModel(geometry as VPCaliperLineSegment);

            if (geometry is VPLineSegment)
                return new VPLineSegmentViewModel(geometry as VPLineSegment);

            // Polygons are created with isROI left false, so their point collections start empty
            // until a point is inserted or removed.
            if (geometry is VPPolygon)
                return new VPPolygonViewModel(geometry as VPPolygon);

            if (geometry is VPPointRegion)
                return new VPPointRegionViewModel(geometry as VPPointRegion);

            throw new ArgumentException("Unsupported geometry type");
        }
    }
}

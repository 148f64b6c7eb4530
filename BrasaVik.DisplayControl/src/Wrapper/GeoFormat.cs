/*
 * Lists the geometry kinds that CreateGeo passes by value to native code. Members take implicit
 * values 0 to 17 in declaration order, so inserting or reordering members changes the number
 * native code receives.
 */
namespace BrasaVik.DisplayControl.Wrapper
{
    // 几何形状格式
    public enum GeoFormat
    {
        VPPoint,
        VPPointR,
        VPLineSegment,
        VPLine,
        VPCircle,
        VPCircularArc,
        VPEllipse,
        VPEllipticalArc,
        VPRect,
        VPRectAffine,
        VPPolygon,
        VPCircularAnnulusSection,
        VPCaliperLineSegment,
        VPCaliperCircularArc,
        VPArrow,
        VPLabel,
        VPCoordinate,
        VPPointRegion
    }
}

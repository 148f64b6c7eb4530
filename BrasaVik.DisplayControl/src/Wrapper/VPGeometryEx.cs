/*
 * Declares the native geometry calls in VP.ImageControl.dll as static externs. A geometry starts
 * as the IntPtr that CreateGeo returns for a GeoFormat. That handle is then passed to the shape
 * setters, the style and selection calls and the getters, and DisposeGeo takes it at the end.
 * Getters declared as Boolean return that flag alongside their out values. Enum parameters,
 * PointMode, PointRegionMode and LabelAlignment included, cross as their underlying integer
 * values.
 */
using DALMELIO.Core.Geometry;
using System;
using System.Runtime.InteropServices;
using DALMELIO.Core.DataTypes;

namespace BrasaVik.DisplayControl.Wrapper
{
    /// <summary>
    /// Every call except CreateGeo takes the geometry handle as its first argument. No call here
    /// records which GeoFormat a handle was created with, so matching a shape setter or getter to
    /// the handle's kind is left to the caller.
    /// </summary>
    public static class VPGeometryEx
    {
        // 几何图形
        // 创建图形
        [DllImport("VP.ImageControl.dll", EntryPoint = "CreateGeo")]
        public static extern IntPtr CreateGeo(GeoFormat format);

        /// <summary>
        /// isSelected, lineWidth, id and the outline color are required. Omitted arguments give a
        /// selection color of 0, 0, 255 and an all-zero fill, alpha included. id is an IntPtr
        /// passed through as a raw pointer-sized value.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetGeometryData")]
        public static extern void SetGeometryData(IntPtr geo,
            Boolean isSelected,
            Int32 lineWidth,
            IntPtr id,
            Byte colorR,
            Byte colorG,
            Byte colorB,
            Byte selectcR = 0,
            Byte selectcG = 0,
            Byte selectcB = 255,
            Byte fillR = 0,
            Byte fillG = 0,
            Byte fillB = 0,
            Byte fillalpha = 0);

        // 获取Geometry基础属性
        [DllImport("VP.ImageControl.dll", EntryPoint = "GetGeometryData")]
        public static extern void GetGeometryData(IntPtr geo, out Boolean selected, out float geox, out float geoy);
        // 控件化改造一期针对性需求
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetInteractive")]
        public static extern void SetInteractive(IntPtr geo, Boolean isEnable = false);

        /// <summary>
        /// Omitting isEnable passes false, as with SetInteractive and SetGeoSelected.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetTransformMartixEnable")]
        public static extern void SetTransformMartixEnable(IntPtr geo, Boolean isEnable = false);

        /// <summary>
        /// The six values are positional floats with no struct around them, so only their order
        /// m11, m12, m21, m22, offsetX, offsetY pairs them with the native parameters; a swapped
        /// pair still compiles.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetTransformMartix")]
        public static extern void SetTransformMartix(IntPtr geo,
            float m11, float m12, float m21, float m22, float offsetX, float offsetY);

        // 设置图元选中状态
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetGeoSelected")]
        public static extern void SetGeoSelected(IntPtr geo, Boolean status = false);


        // 设置Point图元
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPPointData")]
        public static extern void SetVPPointData(IntPtr geo,
            float x,
            float y,
            UInt32 sizeInpixel,
            PointMode mode = PointMode.PointSolidCross,
            Boolean iskeepRatio = false);

        /// <summary>
        /// Unlike SetVPPointData, mode has no default here, so every caller must pass a
        /// PointRegionMode explicitly.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPPointRegionData")]
        public static extern void SetVPPointRegionData(IntPtr geo,
            float cx,
            float cy,
            float width,
            float height,
            PointRegionMode mode);

        // 设置线段
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPLineSegmentData")]
        public static extern void SetVPLineSegmentData(IntPtr geo,
            float sx,
            float sy,
            float ex,
            float ey);
        // 设置直线
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPLineData")]
        public static extern void SetVPLineData(IntPtr geo,
            float x,
            float y,
            float rotation);

        // 设置矩形
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPRectData")]
        public static extern void SetVPRectData(IntPtr geo,
            float ox,
            float oy,
            float width,
            float height);

        /// <summary>
        /// Takes center, size, rotation and skew in the same order that GetRectAffineData returns
        /// them through its out parameters, so values read back can be passed straight in again;
        /// isShowArrow defaults to false and no getter returns it.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPRectAffineData")]
        public static extern void SetVPRectAffineData(IntPtr geo,
            float cx,
            float cy,
            float width,
            float height,
            float rotation,
            float skew,
            Boolean isShowArrow = false);

        // 设置圆
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPCircleData")]
        public static extern void SetVPCircleData(IntPtr geo,
            float cx,
            float cy,
            float radius);
        // 设置椭圆
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPEllipseData")]
        public static extern void SetVPEllipseData(IntPtr geo,
            float cx,
            float cy,
            float xradius,
            float yradius,
            float rotation);

        // 设置圆弧
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPCircularArcData")]
        public static extern void SetVPCircularArcData(IntPtr geo,
            float cx,
            float cy,
            float radius,
            float startangle,
            float anglespan);

        // 扇环
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPCircularAnnulusSectionData")]
        public static extern void SetVPCircularAnnulusSectionData(IntPtr geo,
            float cx,
            float cy,
            float radius,
            float startangle,
            float anglespan,
            float radialScale);

        // 设置箭头
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPArrowData")]
        public static extern void SetVPArrowData(IntPtr geo,
            float sx,
            float sy,
            float ex,
            float ey,
            Boolean iskeepRatio = false);

        /// <summary>
        /// Gives the arrow as a start point, a length len and an angle instead of the end point
        /// that SetVPArrowData takes; iskeepRatio again defaults to false.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPArrowDataByLen")]
        public static extern void SetVPArrowDataByLen(IntPtr geo,
            float sx,
            float sy,
            float len,
            float roation,
            Boolean iskeepRatio = false);

        // 设置多边形
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPPolygonData")]
        public static extern void SetVPPolygonData(IntPtr geo, IntPtr points, Int32 pCount, Boolean isclosed = true, Boolean ispointset = false);

        // 设置卡尺相关
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPCaliperLineSegmentData")]
        public static extern void SetVPCaliperLineSegmentData(IntPtr geo,
            float sx,
            float sy,
            float ex,
            float ey,
            Int32 count,
            float rectheight,
            float rectwidth);

        /// <summary>
        /// isinsideout defaults to true and is the one argument here that GetCaliperCircularArcData
        /// does not return.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPCaliperCircularArcData")]
        public static extern void SetVPCaliperCircularArcData(IntPtr geo,
            float cx,
            float cy,
            float radius,
            float startangle,
            float anglespan,
            Int32 count,
            float rectheight,
            float rectwidth,
            Boolean isinsideout = true);

        // 设置坐标系
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPCoordinateData")]
        public static extern void SetVPCoordinateData(IntPtr geo,
            float cx,
            float cy,
            float rotation,
            float skew);

        // 设置标记
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPLabelData", CharSet = CharSet.Unicode)]
        public static extern void SetVPLabelData(IntPtr geo,
            float x,
            float y,
            float r,
            String text,
            UInt32 txtLen,
            String fontName,
            UInt32 fontsize,
            LabelAlignment align = LabelAlignment.BottomLeft,
            Boolean enBColor = false,
            Boolean iskeepRatio = false);
        /// <summary>
        /// The attribute applies to the method below despite the blank line. Each channel defaults
        /// to 0xFF, so a call passing only geo sends 255, 255, 255. SetVPLabelData above marshals
        /// text and fontName as UTF-16 because of CharSet.Unicode, and the marshaler does not fill
        /// in txtLen, so the caller supplies it.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetVPLabelBackColor")]

        public static extern void SetVPLabelBackColor(IntPtr geo,
            Byte colorR = 0xFF,
            Byte colorG = 0xFF,
            Byte colorB = 0xFF);

        // 释放Geo
        [DllImport("VP.ImageControl.dll", EntryPoint = "DisposeGeo")]
        public static extern void DisposeGeo(IntPtr geo);

        // 获取元素信息
        [DllImport("VP.ImageControl.dll", EntryPoint = "VPCircle_GetRadius")]
        public static extern float VPCircle_GetRadius(IntPtr geo);

        /// <summary>
        /// C# treats out floats as assigned after the call whether or not native code wrote them.
        /// The Boolean result is the only other signal this call returns.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "GetRectAffineData")]
        public static extern Boolean GetRectAffineData(IntPtr geo,
            out float cx,
            out float cy,
            out float width,
            out float height,
            out float rotate,
            out float skew);

        // 获取卡尺相关
        [DllImport("VP.ImageControl.dll",
            EntryPoint = "GetCaliperLineSegmentData")]
        public static extern Boolean GetCaliperLineSegmentData(IntPtr geo,
            out float sx,
            out float sy,
            out float ex,
            out float ey,
            out Int32 count,
            out float rectheight,
            out float rectwidth);
        /// <summary>
        /// The eight out values match SetVPCaliperCircularArcData's parameters up to rectwidth, so
        /// they can be fed back unchanged; the out keyword split across two lines still binds to
        /// rectwidth.
        /// </summary>
        [DllImport("VP.ImageControl.dll",
            EntryPoint = "GetCaliperCircularArcData")]
        public static extern Boolean GetCaliperCircularArcData(IntPtr geo,
            out float cx,
            out float cy,
            out float radius,
            out float startangle,
            out float anglespan,
            out Int32 count,
            out float rectheight,
            out
            float rectwidth);

        // 获取标记
        [DllImport("VP.ImageControl.dll",
            EntryPoint = "GetLabelData")]
        public static extern Boolean GetLabelData(IntPtr geo,
            out float x,
            out float y,
            out float r);
        // 获取坐标系
        [DllImport("VP.ImageControl.dll",
            EntryPoint = "GetCoordinateData")]
        public static extern Boolean GetCoordinateData(IntPtr geo,
            out float sx,
            out float sy,
            out float r,
            out float skew);



        // 根据geo类型获取元素信息
        [DllImport("VP.ImageControl.dll",
            EntryPoint = "GetPointRegionData")]
        public static extern Boolean GetPointRegionData(IntPtr geo,
            out float cx,
            out float cy,
            out float width,
            out float height);

        // 获取矩形
        [DllImport("VP.ImageControl.dll",
            EntryPoint = "GetRectData")]
        public static extern Boolean GetRectData(IntPtr geo,
            out float ox,
            out float oy,
            out float width,
            out float height);
        // 获取椭圆
        [DllImport("VP.ImageControl.dll",
            EntryPoint = "GetEllipseData")]
        public static extern Boolean GetEllipseData(IntPtr geo,
            out float cx,
            out float cy,
            out float xradius,
            out float yradius,
            out float rotation);

        // 获取扇环
        [DllImport("VP.ImageControl.dll",
            EntryPoint = "GetCircularAnnulusSectionData")]
        public static extern Boolean GetCircularAnnulusSectionData(IntPtr geo,
            out float cx,
            out float cy,
            out float radius,
            out float startangle,
            out float anglespan,
            out float radialScale);

        // 获取多边形信息
        [DllImport("VP.ImageControl.dll",
            EntryPoint = "GetPolygonData")]
        public static extern Boolean GetPolygonData(IntPtr geo, out IntPtr points, out Int32 pCount, out Int32 selectIndex);

        // 更新节点相关
        [DllImport("VP.ImageControl.dll", EntryPoint = "SetPolygonPointByLast")]
        public static extern void SetPolygonPointByLast(IntPtr geo, float x, float y);

        /// <summary>
        /// Takes a DPoint by value rather than two floats, so its fields cross in whatever layout
        /// DPoint declares; SetPolygonPointByLast passes x and y directly, and SetVPPolygonData
        /// takes a raw points pointer with a count.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "AddByPoint")]
        public static extern void AddByPoint(IntPtr geo, DPoint point);

        /// <summary>
        /// Paired by name with FinishDrawMode. Both take only the handle and return nothing, so
        /// managed code holds no drawing state between the two calls.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "BeginDrawMode")]
        public static extern void BeginDrawMode(IntPtr geo);

        [DllImport("VP.ImageControl.dll", EntryPoint = "FinishDrawMode")]
        public static extern void FinishDrawMode(IntPtr geo);

        /// <summary>
        /// The four-byte BOOL result is marshaled to bool. This is the only call here that reports
        /// anything about a handle's kind before polygon calls such as GetPolygonData.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "IsPolygonGeo")]
        public static extern Boolean IsPolygonGeo(IntPtr geo);

        /// <summary>
        /// Takes no index argument; GetPolygonData's selectIndex is the only way shown to read
        /// which point is selected. The points IntPtr that GetPolygonData returns is neither copied
        /// nor freed by this class.
        /// </summary>
        [DllImport("VP.ImageControl.dll", EntryPoint = "DeletePolygonSelectedPoint")]
        public static extern void DeletePolygonSelectedPoint(IntPtr geo);

    }
}

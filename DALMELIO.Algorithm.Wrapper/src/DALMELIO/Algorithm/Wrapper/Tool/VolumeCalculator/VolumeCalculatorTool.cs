/*
 * Computes the volume of a 16-bit range image above a base plane, inside an optional ROI, by
 * calling a native 3D surface-volume function. ComputeVolume turns each input into a native
 * structure. The ROI becomes a rotated cuboid or cylinder with its ROI-to-Pixel transform, the
 * base plane is moved into sensor coordinates, and the height threshold goes into the parameter
 * struct. The single native call's status is checked, and only on success is the volume copied
 * into the result. VolumeCalculatorParameter carries the threshold to and from XML.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.VolumeCalculator
{
    public class VolumeCalculatorParameter
    {
        private const string SegParameter = "VolumeCalculatorParameter";
        private const string SegHeightThreshold = "HeightThreshold";

        public double HeightThreshold { set; get; } = 0.01;

        public XElement Serialize()
        {
            XElement element = new XElement(SegParameter);
            element.SetAttributeValue(SegHeightThreshold, HeightThreshold);
            return element;
        }

        /// <summary>
        /// Deserialize expects the parent element holding a VolumeCalculatorParameter child, not
        /// the element Serialize returns; the read passes 0.0 as its default, unlike the property's
        /// initial 0.01.
        /// </summary>
        public void Deserialize(XElement element)
        {
            XElement subElement = element.Element(SegParameter);
            HeightThreshold = XmlHelper.GetAttributeValue(subElement, SegHeightThreshold, 0.0);
        }
    }

    public class VolumeCalculatorResult : VPToolResultBase
    {
        public double Volume { set; get; }

        /// <summary>
        /// Both serialization hooks are empty, so Volume is not stored in XML.
        /// </summary>
        protected override void DoDeserialize(XElement element)
        {
        }

        protected override void DoSerialize(XElement element)
        {
        }
    }

    public class VolumeCalculatorTool : VP3DToolBase
    {
        public bool ComputeVolume(
            VPImage16Range vpRangeImage,
            VPPlane3D basePlane,
            VolumeCalculatorParameter parameter,
            VPGeometry roi,
            out VolumeCalculatorResult result,
            out string errorCode)
        {
            // The result is created up front, so on failure the caller still gets an object whose
            // Volume is 0.
            result = new VolumeCalculatorResult();
            errorCode = string.Empty;

            PellaZa.Ellevel3D_Structure_Roi roiStructure =  new PellaZa.Ellevel3D_Structure_Roi();
            if (roi != null)
            {
                // The ROI shape stays in its own space and is sent together with the
                // ROI-space-to-Pixel transform, with UsePixelCoordinate set to 1.
                VPTransform imageTransform = vpRangeImage.GetTransform(roi.SpaceName, "Pixel");
                roiStructure.UsePixelCoordinate = 1;
                roiStructure.Transform = ELLEVEL3DHelper.VPTransformToStructure3D(imageTransform);
                // Geometry other than VPRectAffine or VPCircle leaves Type and the shape fields at
                // their defaults, while the ROI flag passed below is still 1.
                if (roi is VPRectAffine rectROI)
                {
                    roiStructure.Type = PellaZa.Ellevel3D_Enum_PointSetRegionType.RotCuboidXY;
                    roiStructure.RotCuboid = new PellaZa.Ellevel3D_Structure_UniformRotateCuboid();
                    roiStructure.RotCuboid.Center = new PellaZa.Ellevel3D_Structure_PointXY
                    {
                        X = (float)rectROI.CenterX,
                        Y = (float)rectROI.CenterY
                    };
                    roiStructure.RotCuboid.Angle = (float)rectROI.Rotation;
                    // The rectangle's Height goes to the cuboid's Width, and its Width goes to the
                    // cuboid's Length.
                    roiStructure.RotCuboid.Width = (float)rectROI.Height;
                    roiStructure.RotCuboid.Length = (float)rectROI.Width;
                }
                else if (roi is VPCircle circleROI)
                {
                    roiStructure.Type = PellaZa.Ellevel3D_Enum_PointSetRegionType.CylinderXY;
                    roiStructure.Cylinder = new PellaZa.Ellevel3D_Structure_UniformCylinder();
                    roiStructure.Cylinder.Center = new PellaZa.Ellevel3D_Structure_PointXY
                    {
                        X = (float)circleROI.CenterX,
                        Y = (float)circleROI.CenterY
                    };
                    // A start of 0 and an end of 360 describe a full sweep of the given radius.
                    roiStructure.Cylinder.StartAngle = 0.0f;
                    roiStructure.Cylinder.EndAngle = 360;
                    roiStructure.Cylinder.Radius = (float)circleROI.Radius;
                }
            }

            // The base plane's normal and point are mapped with the same Current-to-Sensor3D
            // transform, so the plane reaches the native call in sensor coordinates; the values
            // are then narrowed to float.
            VPTransform3D transform = vpRangeImage.GetTransform3D("Current", "Sensor3D");
            VPVector3D normal = transform.Transform(basePlane.Normal);
            VPPoint3D point = transform.Transform(basePlane.Point);
            PellaZa.Ellevel3D_Structure_Plane3D baseplaneStructure = new PellaZa.Ellevel3D_Structure_Plane3D
            {
                Normal = new PellaZa.Ellevel3D_Structure_NormalXYZ
                {
                    X = (float)normal.X,
                    Y = (float)normal.Y,
                    Z = (float)normal.Z
                },
                Point = new PellaZa.Ellevel3D_Structure_PointXYZ
                {
                    X = (float)point.X,
                    Y = (float)point.Y,
                    Z = (float)point.Z
                }
            };

            PellaZa.Ellevel3D_Structure_SurfaceVolume_Parameter parameterStructure = new PellaZa.Ellevel3D_Structure_SurfaceVolume_Parameter
            {
                HeightThreshold = (float)parameter.HeightThreshold
            };

            PellaZa.Ellevel3D_Structure_SurfaceVolume_Result resultStructure = new PellaZa.Ellevel3D_Structure_SurfaceVolume_Result();

            // The ROI struct is passed by ref alongside a flag that is 1 when a ROI was given and
            // 0 otherwise.
            if (!Check(PellaZa.SurfaceVolumeFunctions.Ellevel3D_Function_ComputeVolume_Image(
                ELLEVEL3DHelper.VPImage16RangeToStructure(vpRangeImage),
                baseplaneStructure,
                ref roiStructure,
                roi != null ? 1 : 0,
                parameterStructure,
                LogFunc,
                ref resultStructure), out errorCode))
            {
                return false;
            }

            // Reached only when Check saw a zero status.
            result.Volume = resultStructure.volume;

            return true;

        }
    }
}

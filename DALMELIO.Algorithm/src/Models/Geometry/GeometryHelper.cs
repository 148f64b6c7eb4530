/*
 * Converts a geometry from its own space into a target space, or into the image's current space
 * when no target is given. The transform between the two named spaces comes from the image. A
 * coordinate result is turned into a point, and the result is tagged with the space it now belongs
 * to.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Core.Serialization;
using System.Xml.Linq;
using DALMELIO.Core;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using System.Diagnostics.CodeAnalysis;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public static class GeometryHelper
    {
        public static VPGeometry TransGeometrySpaceName(VPGeometry geometry, VPImage imgae, string targetSpaceName = null)
        {
            // This instance is replaced in both branches below by the transform from the image.
            VPTransform transform = new VPTransform();
            if (targetSpaceName == null)
            {
                transform = imgae.GetTransform(geometry.SpaceName, imgae.CurrentSpaceName);
            }
            else
            {
                transform = imgae.GetTransform(geometry.SpaceName, targetSpaceName);

            }
            // A circle is moved as a circle: the transform's affine map gives back an ellipse.
            VPGeometry result = geometry is VPCircle circle ? circle.Transform(transform) : transform.TransformGeometry(geometry);

            // A coordinate result is rebuilt as a VPPoint from the same X and Y, so callers get a
            // point geometry.
            if (result is VPCoordinate)
            {
                result = new VPPoint((result as VPCoordinate).X, (result as VPCoordinate).Y);
            }


            // Follows the same rule as the transform choice: the explicit target if given, else
            // the image's current space.
            result.SpaceName = targetSpaceName != null ? targetSpaceName : imgae.CurrentSpaceName;
            return result;

        }


    }
}

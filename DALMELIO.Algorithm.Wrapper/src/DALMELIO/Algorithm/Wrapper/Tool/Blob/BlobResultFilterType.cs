/*
 * Enumerates the blob result measures a filter can test: 41 members, numbered 0 to 40 in
 * declaration order. Each member carries two attributes. One is a TranslaterDescription key
 * string. The other is a BlobResultFilterType attribute naming the CLR type of that measure's
 * value, which is double, int or the BlobType enum. Code that reflects over a member can therefore
 * read its display key and its value type from the same enum field.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    /// <summary>
    /// Each member key is this enum-level key plus a dot and the member name, for example
    /// "...BlobResultFilterType" becomes "...BlobResultFilterType.Area"; new members should keep
    /// that pattern.
    /// </summary>
    [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType")]
    public enum BlobResultFilterType
    {
        /// <summary>
        /// Members have no explicit values, so inserting or reordering one renumbers every member
        /// after it, and anything that stores or passes these as integers would then name a
        /// different measure. Example: inserting a member before Perimeter shifts Perimeter from 1
        /// to 2 and PrincipleBoundingBoxAspect from 40 to 41.
        /// </summary>
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.Area")]
        [BlobResultFilterType(typeof(double))]
        Area,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.Perimeter")]
        [BlobResultFilterType(typeof(int))]
        Perimeter,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.BlobType")]
        [BlobResultFilterType(typeof(BlobType))]
        BlobType,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.Circularity")]
        [BlobResultFilterType(typeof(double))]
        Circularity,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.ChildNumber")]
        [BlobResultFilterType(typeof(int))]
        ChildNumber,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.Extent")]
        [BlobResultFilterType(typeof(double))]
        Extent,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.MassCenterX")]
        [BlobResultFilterType(typeof(double))]
        MassCenterX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.MassCenterY")]
        [BlobResultFilterType(typeof(double))]
        MassCenterY,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.InertiaMin")]
        [BlobResultFilterType(typeof(double))]
        InertiaMin,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.InertiaMax")]
        [BlobResultFilterType(typeof(double))]
        InertiaMax,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.InertiaX")]
        [BlobResultFilterType(typeof(double))]
        InertiaX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.InertiaY")]
        [BlobResultFilterType(typeof(double))]
        InertiaY,
        /// <summary>
        /// MedianX and MedianY record int, unlike the mass-center and inertia measures above, which
        /// record double.
        /// </summary>
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.MedianX")]
        [BlobResultFilterType(typeof(int))]
        MedianX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.MedianY")]
        [BlobResultFilterType(typeof(int))]
        MedianY,
        /// <summary>
        /// Members 14 to 22 form the first of three nine-member bounding-box groups, each in the
        /// same order: CenterX, CenterY, MinX, MaxX, MinY, MaxY, Width, Height, Aspect.
        /// </summary>
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.ImageBoundingBoxCenterX")]
        [BlobResultFilterType(typeof(double))]
        ImageBoundingBoxCenterX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.ImageBoundingBoxCenterY")]
        [BlobResultFilterType(typeof(double))]
        ImageBoundingBoxCenterY,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.ImageBoundingBoxMinX")]
        [BlobResultFilterType(typeof(double))]
        ImageBoundingBoxMinX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.ImageBoundingBoxMaxX")]
        [BlobResultFilterType(typeof(int))]
        ImageBoundingBoxMaxX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.ImageBoundingBoxMinY")]
        [BlobResultFilterType(typeof(double))]
        ImageBoundingBoxMinY,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.ImageBoundingBoxMaxY")]
        [BlobResultFilterType(typeof(double))]
        ImageBoundingBoxMaxY,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.ImageBoundingBoxWidth")]
        [BlobResultFilterType(typeof(double))]
        ImageBoundingBoxWidth,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.ImageBoundingBoxHeight")]
        [BlobResultFilterType(typeof(double))]
        ImageBoundingBoxHeight,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.ImageBoundingBoxAspect")]
        [BlobResultFilterType(typeof(double))]
        ImageBoundingBoxAspect,
        /// <summary>
        /// Second bounding-box group, members 23 to 31, in the same order as the group above but
        /// with the BoundingBox prefix.
        /// </summary>
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.BoundingBoxCenterX")]
        [BlobResultFilterType(typeof(double))]
        BoundingBoxCenterX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.BoundingBoxCenterY")]
        [BlobResultFilterType(typeof(double))]
        BoundingBoxCenterY,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.BoundingBoxMinX")]
        [BlobResultFilterType(typeof(double))]
        BoundingBoxMinX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.BoundingBoxMaxX")]
        [BlobResultFilterType(typeof(double))]
        BoundingBoxMaxX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.BoundingBoxMinY")]
        [BlobResultFilterType(typeof(double))]
        BoundingBoxMinY,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.BoundingBoxMaxY")]
        [BlobResultFilterType(typeof(double))]
        BoundingBoxMaxY,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.BoundingBoxWidth")]
        [BlobResultFilterType(typeof(double))]
        BoundingBoxWidth,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.BoundingBoxHeight")]
        [BlobResultFilterType(typeof(double))]
        BoundingBoxHeight,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.BoundingBoxAspect")]
        [BlobResultFilterType(typeof(double))]
        BoundingBoxAspect,
        /// <summary>
        /// Third group, members 32 to 40; PrincipleBoundingBoxAspect is the last member, so its
        /// value is 40 and the enum has 41 members.
        /// </summary>
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.PrincipleBoundingBoxCenterX")]
        [BlobResultFilterType(typeof(double))]
        PrincipleBoundingBoxCenterX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.PrincipleBoundingBoxCenterY")]
        [BlobResultFilterType(typeof(double))]
        PrincipleBoundingBoxCenterY,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.PrincipleBoundingBoxMinX")]
        [BlobResultFilterType(typeof(double))]
        PrincipleBoundingBoxMinX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.PrincipleBoundingBoxMaxX")]
        [BlobResultFilterType(typeof(double))]
        PrincipleBoundingBoxMaxX,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.PrincipleBoundingBoxMinY")]
        [BlobResultFilterType(typeof(double))]
        PrincipleBoundingBoxMinY,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.PrincipleBoundingBoxMaxY")]
        [BlobResultFilterType(typeof(double))]
        PrincipleBoundingBoxMaxY,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.PrincipleBoundingBoxWidth")]
        [BlobResultFilterType(typeof(double))]
        PrincipleBoundingBoxWidth,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.PrincipleBoundingBoxHeight")]
        [BlobResultFilterType(typeof(double))]
        PrincipleBoundingBoxHeight,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobResultFilterType.PrincipleBoundingBoxAspect")]
        [BlobResultFilterType(typeof(double))]
        PrincipleBoundingBoxAspect
    }
}

/*
 * Describes an image with raw pixel access (width, height, stride, bytes per pixel and data
 * pointer) and a tree of named coordinate spaces. Spaces are appended under a parent path, and one
 * of them is current. Transforms between two spaces, or to pixel space, are obtained from the
 * tree. Copies and clones choose whether the space tree is shared, cloned or reset. Listeners are
 * delegates that take the image and are registered and removed in pairs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.SpaceTree;

namespace DALMELIO.Core
{
    public delegate void ImageSpaceChangedDelegate(IVPImage image);

    public interface IVPImage : IDisposable, IImage
    {
        Guid ID { get; }

        int Width { get; }
        int Height { get; }
        int Stride { get; }

        VPSpaceTree SpaceTree { get; }

        int TotalBytes { get; }

        string CurrentSpaceName { get; }

        int BytePerPixel { get; }

        IntPtr DataPtr { get; }

        bool Disposed { get; }

        bool CanBeDisposedByToolBox { get; set; }

        VPTransform GetTransform(string from, string to);

        VPTransform GetTransformToPixel();

        List<string> GetAllSpaceNames();

        List<string> GetCustomSpaceNames();

        XElement Serialize();

        void Deserialize(XElement xml);

        IVPImage CopyRegion(VPRect rect, VPImageSpaceTreeCloneMode spaceTreeCloneMode = VPImageSpaceTreeCloneMode.Share);

        /// <summary>
        /// By default Clone asks for shared pixels and a shared space tree. To get an independent
        /// copy, pass false and Clone.
        /// </summary>
        IVPImage Clone(bool sharePixel = true, VPImageSpaceTreeCloneMode spaceTreeCloneMode = VPImageSpaceTreeCloneMode.Share);
        void AppendSpace(string parentFullPath, string atomID, string name, VPTransform transform ,bool setAsCurrentSpace=true);

        void SetSpaceTree(VPSpaceTree spaceTree);

        void SetPixelToRootTransform(VPTransform transform);

        void SetCurrentSpaceName(string currentSpaceName);

        void ConstructSpaceTreeFromImage(IVPImage image, VPTransform transformPixelToRoot);

        bool ContainsSpace(string spaceName);

        void Save(string filePath, int compressionRatio = 100);

        void AddListener(ImageSpaceChangedDelegate listener);
        void RemoveListener(ImageSpaceChangedDelegate listener);
    }

    public enum VPImageSpaceTreeCloneMode
    {
        Share,
        Clone,
        Reset,

        Full = Clone,
    }
}

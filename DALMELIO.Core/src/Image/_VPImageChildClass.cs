/*
 * Defines the concrete pixel formats on top of VPImage: 16-bit gray, 16-bit range, 24-bit color,
 * 32-bit color and 8-bit gray. Each class fixes BytePerPixel and a default packed stride, and
 * supplies the CreateImage and CreateEmptyImage factories that the base CopyRegion and Clone call
 * to build results of the same type. Pixel reads index the raw buffer as row times Stride plus
 * column times pixel size. The range image adds a 3D space tree, a current 3D name and a 3D
 * Pixel-to-Root space, and keeps them in step with the 2D ones through OnCopyRegion, OnClone,
 * ConstructSpaceTreeFromImage and Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.SpaceTree;

namespace DALMELIO.Core.Image
{
    /// <summary>
    /// 16-bit single-channel gray image; the default stride is width * 2 with no padding.
    /// </summary>
    public class VPImage16Gray : VPImage
    {
        /// <summary>
        /// The base constructor allocates the buffer through Initialize with this stride; for
        /// example width 640 gives 1280 bytes per row.
        /// </summary>
        public VPImage16Gray(int width, int height) : base(width, height, width * sizeof(ushort))
        {
            
        }

        /// <summary>
        /// The base copies height rows of stride bytes from data, so data must hold at least height
        /// * stride bytes laid out at that stride.
        /// </summary>
        public VPImage16Gray(int width, int height, int stride, IntPtr data) : base(width, height, stride, data)
        {
        }

        /// <summary>
        /// Leaves Width, Height and Stride at 0; CreateEmptyImage uses it so Clone can then set the
        /// size and swap in the source's buffer.
        /// </summary>
        protected VPImage16Gray() : base() { }

        /// <summary>
        /// Used by the base CopyRegion for the bytes copied per row and by Deserialize to check
        /// that Stride covers Width pixels.
        /// </summary>
        public override int BytePerPixel => 2;

        public ushort GetPixel(int x, int y)
        {
            if (_disposed)
            {
                return 0;
            }
            unsafe
            {
                // For example Stride 1280 bytes, x 5 and y 2 read ushort 640 * 2 + 5 = 1285.
                var ptr = (ushort*)DataPtr;
                // Stride is in bytes, so it is halved to index ushorts. There is no bounds check
                // on x and y.
                return ptr[Stride / 2 * y + x];
            }
        }

        /// <summary>
        /// The inner loop stops at Width, so padding bytes past the last pixel of a row are never
        /// read.
        /// </summary>
        public (int min, int max) GetMinMax()
        {
            if (_disposed)
            {
                return (0, 0);
            }

            unsafe
            {
                var ptr = (ushort*)DataPtr;
                ushort min = ushort.MaxValue;
                // With zero width or height no pixel is read and this returns (65535, 0).
                ushort max = ushort.MinValue;

                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                    {
                        ushort value = ptr[Stride / 2 * y + x];
                        if (value < min) min = value;
                        if (value > max) max = value;
                    }
                }

                return (min, max);
            }
        }

        /// <summary>
        /// Called by CopyRegion; the copy gets a packed stride of width * 2, so the source's row
        /// padding is not carried over.
        /// </summary>
        protected override VPImage CreateImage(int width, int height)
        {
            return new VPImage16Gray(width, height);
        }

        /// <summary>
        /// Called by Clone when pixels are shared; the new image gets no buffer of its own here.
        /// </summary>
        protected override VPImage CreateEmptyImage()
        {
            return new VPImage16Gray();
        }
    }

    /// <summary>
    /// 16-bit range image that adds a separate 3D space tree and its own Pixel-to-Root 3D space
    /// alongside the 2D ones.
    /// </summary>
    public class VPImage16Range : VPImage
    {
        /// <summary>
        /// 3D counterpart of PixelToRootSpace; starts as identity and is replaced or reset by
        /// OnCopyRegion, OnClone and ConstructSpaceTreeFromImage.
        /// </summary>
        internal VPSpace3D PixelToRootSpace3D { get; private set; } = new VPSpace3D(string.Empty, "Root", VPTransform3D.Identity, null);

        /// <summary>
        /// No change handler is attached to this initial tree; only SetSpaceTree3D and
        /// ConstructSpaceTreeFromImage attach SpaceTree3D_SpaceTreeChanged, so edits to this first
        /// tree raise no image event until one of them runs.
        /// </summary>
        public VPSpaceTree3D SpaceTree3D { get; private set; } = new VPSpaceTree3D();

        /// <summary>
        /// Tracked apart from the 2D CurrentSpaceName, so the two can name different spaces.
        /// </summary>
        public string CurrentSpaceName3D { get; private set; } = "Root";

        public VPImage16Range(int width, int height) : base(width, height, width * sizeof(ushort))
        {
        }

        public VPImage16Range(int width, int height, int stride, IntPtr data) : base(width, height, stride, data)
        {
        }

        protected VPImage16Range() : base() { }

        public override int BytePerPixel => 2;

        /// <summary>
        /// Same indexing as the 16-bit gray image, with Stride halved to count ushorts and no
        /// bounds check on x or y.
        /// </summary>
        public ushort GetPixel(int x, int y)
        {
            if (_disposed)
            {
                return 0;
            }

            unsafe
            {
                var ptr = (ushort*)DataPtr;
                return ptr[Stride / 2 * y + x];
            }
        }

        /// <summary>
        /// Because 0 and 65535 are skipped, an image whose pixels are all 0 or 65535, or an empty
        /// image, returns (65535, 0). For example pixels 0, 300, 65535 and 120 give (120, 300).
        /// </summary>
        public (int min, int max) GetMinMax()
        {
            if (_disposed)
            {
                return (0, 0);
            }
            unsafe
            {
                var ptr = (ushort*)DataPtr;
                ushort min = ushort.MaxValue;
                ushort max = ushort.MinValue;

                // 遍历所有像素（假设16位为Z值，0为无效，65535为无穷远）
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                    {
                        ushort value = ptr[Stride / 2 * y + x];

                        // 过滤无效值（0）和无穷远值（65535）
                        if (value == 0 || value == 65535)
                            continue; // 跳过无效值和无穷远值

                        if (value < min) min = value;
                        if (value > max) max = value;
                    }
                }

                return (min, max);
            }
        }

        //------------------------3D-------------------------
        public List<string> GetAllSpaceNames3D()
        {
            // Unlike the 2D queries, the 3D ones read SpaceTree3D with no disposed check.
            return this.SpaceTree3D.GetAllSpaceNames();
        }

        public List<string> GetCustomSpaceNames3D()
        {
            return this.SpaceTree3D.GetCustomSpaceNames();
        }

        /// <summary>
        /// Only "Current" is resolved here; "Sensor3D" is looked up as given, while GetTransform3D
        /// maps it to "Root/Sensor3D".
        /// </summary>
        public bool ContainsSpace3D(string spaceName)
        {
            if (spaceName == "Current")
            {
                spaceName = CurrentSpaceName3D;
            }
            return this.SpaceTree3D.GetAllSpaceNames().Contains(spaceName);
        }



        protected override VPImage CreateImage(int width, int height)
        {
            return new VPImage16Range(width, height);
        }

        protected override VPImage CreateEmptyImage()
        {
            return new VPImage16Range();
        }

        /// <summary>
        /// Sends 3D tree edits through the same image-space event as 2D edits, so one listener list
        /// serves both trees.
        /// </summary>
        private void SpaceTree3D_SpaceTreeChanged(VPSpaceTree3D spaceTree)
        {
            this.NotifyImageSpaceChanged();
        }

        /// <summary>
        /// Same routing as the 2D GetTransform but on the 3D tree, with "Sensor3D" mapped to
        /// "Root/Sensor3D".
        /// </summary>
        public VPTransform3D GetTransform3D(string from, string to)
        {
            // There is no disposed check, so after Dispose this still routes through SpaceTree3D.
            if (from == "Current")
            {
                from = CurrentSpaceName3D;
            }

            if (to == "Current")
            {
                to = CurrentSpaceName3D;
            }

            if (from == "Sensor3D") from = "Root/Sensor3D";
            if (to == "Sensor3D") to = "Root/Sensor3D";

            if (from == to)
            {
                return VPTransform3D.Identity;
            }

            if (from == "Pixel" && to == "Root")
            {
                return PixelToRootSpace3D.Transform.Clone();
            }

            if (from == "Root" && to == "Pixel")
            {
                var inverso = PixelToRootSpace3D.Transform.Clone();
                inverso.Invert();
                return inverso;
            }

            // Pixel is not in SpaceTree3D, so Pixel to X is the pixel-to-root 3D transform
            // followed by Root to X from the tree.
            if (from == "Pixel")
            {
                var transform = PixelToRootSpace3D.Transform.Clone();
                transform.Append(SpaceTree3D.GetTransform("Root", to));
                return transform;
            }

            if (to == "Pixel")
            {
                var transform = SpaceTree3D.GetTransform(from, "Root");
                var inverso = PixelToRootSpace3D.Transform.Clone();
                inverso.Invert();
                transform.Append(inverso);
                return transform;
            }

            return SpaceTree3D.GetTransform(from, to);
        }


        /// <summary>
        /// Since GetTransform3D rewrites "Sensor3D" to "Root/Sensor3D", this returns identity when
        /// the current 3D space is that path.
        /// </summary>
        public VPTransform3D GetTransformToSensor3D()
        {
            return this.GetTransform3D(this.CurrentSpaceName3D, "Sensor3D");
        }


        public void AppendSpace3D(string parentFullPath, string atomID, string name, VPTransform3D transform, bool setAsCurrentSpace = true)
        {
            // "Current" is resolved before the append so the new full path is built from a real
            // name.
            if (parentFullPath == "Current")
            {
                parentFullPath = CurrentSpaceName3D;
            }
            SpaceTree3D.AppendSpace(parentFullPath, atomID, name, transform);
            // The new space becomes current 3D space when setAsCurrentSpace is true.
            if (setAsCurrentSpace)
            {
                // For example parent "Root/Sensor3D" and name "Tool" make the current 3D space
                // "Root/Sensor3D/Tool".
                CurrentSpaceName3D = parentFullPath + "/" + name;
            }
        }

        public void SetSpaceTree3D(VPSpaceTree3D spaceTree)
        {
            // Unsubscribing before the swap stops the old tree from still raising this image's
            // events.
            SpaceTree3D.SpaceTreeChanged -= SpaceTree3D_SpaceTreeChanged;
            SpaceTree3D = spaceTree;

            if (!GetAllSpaceNames3D().Contains(CurrentSpaceName3D))
            {
                CurrentSpaceName3D = "Root";
            }
            // The handler follows the tree so only the current 3D tree raises image events.
            SpaceTree3D.SpaceTreeChanged += SpaceTree3D_SpaceTreeChanged;

            NotifyImageSpaceChanged();
        }

        /// <summary>
        /// Throws for a missing name; "Current" passes the check because ContainsSpace3D resolves
        /// it to the present 3D name.
        /// </summary>
        public void SetCurrentSpaceName3D(string currentSpaceName)
        {
            if (!ContainsSpace3D(currentSpaceName))
            {
                throw new Exception("SpaceName not exist:" + currentSpaceName);
            }
            CurrentSpaceName3D = currentSpaceName;
        }

        /// <summary>
        /// Sets the transform in place, so an image sharing this 3D space object through OnClone's
        /// Share mode sees the change too.
        /// </summary>
        public void SetPixelToRootTransform3D(VPTransform3D transform)
        {
            PixelToRootSpace3D.SetTransform(transform);
            NotifyImageSpaceChanged();
        }


        public void ConstructSpaceTreeFromImage(VPImage16Range image, VPTransform transformPixelToRoot, VPTransform3D transformPixelToRoot3D)
        {
            // The base call swaps the 2D tree, sets the 2D transform and notifies; the 3D steps
            // below then notify again, so listeners hear two events.
            base.ConstructSpaceTreeFromImage(image, transformPixelToRoot);
            SpaceTree3D.SpaceTreeChanged -= SpaceTree3D_SpaceTreeChanged;
            SpaceTree3D = image.SpaceTree3D;

            // This checks the 2D names for the 3D current name, and the result is then replaced
            // below by the source's 3D current name.
            if (!GetAllSpaceNames().Contains(CurrentSpaceName3D))
            {
                CurrentSpaceName3D = "Root";
            }
            // Removing before adding keeps a single subscription when the source's 3D tree was
            // already this image's own.
            SpaceTree3D.SpaceTreeChanged -= SpaceTree3D_SpaceTreeChanged;
            SpaceTree3D.SpaceTreeChanged += SpaceTree3D_SpaceTreeChanged;

            CurrentSpaceName3D = image.CurrentSpaceName3D;
            PixelToRootSpace3D.SetTransform(transformPixelToRoot3D);

            NotifyImageSpaceChanged();
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooked before base.Dispose; this runs on each call, even after the image is
            // already disposed.
            if (SpaceTree3D != null)
            {
                SpaceTree3D.SpaceTreeChanged -= SpaceTree3D_SpaceTreeChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Called by the base CopyRegion after the 2D tree is set; the cast works because
        /// CreateImage returns a VPImage16Range.
        /// </summary>
        protected override void OnCopyRegion(IVPImage image, VPImageSpaceTreeCloneMode spaceTreeCloneMode, int offsetX, int offsetY)
        {
            VPImage16Range rangeImage = image as VPImage16Range;

            // Mirrors the base modes: Share links to this image's 3D tree, Clone deep-copies it by
            // serializing and deserializing, and any other mode starts a new tree at "Root".
            if (spaceTreeCloneMode == VPImageSpaceTreeCloneMode.Share)
            {
                var newTransform = VPTransform3D.Identity;
                // Shifts the 3D Pixel-to-Root transform by the region origin in x and y only, with
                // z left at 0.
                newTransform.Translate(new VPVector3D(offsetX, offsetY, 0));
                rangeImage.PixelToRootSpace3D.SetTransform(newTransform);

                // The tree is set through SetSpaceTree3D so the copy's handler moves to the shared
                // tree.
                rangeImage.SetSpaceTree3D(this.SpaceTree3D);
                rangeImage.CurrentSpaceName3D = CurrentSpaceName3D;
            }
            else if (spaceTreeCloneMode == VPImageSpaceTreeCloneMode.Clone)
            {
                rangeImage.CurrentSpaceName3D = CurrentSpaceName3D;
                var spaceTree = new VPSpaceTree3D();
                spaceTree.Deserialize(SpaceTree3D.Serialize());
                rangeImage.SetSpaceTree3D(spaceTree);
            }
            else
            {
                rangeImage.CurrentSpaceName3D = "Root";
                rangeImage.SetSpaceTree3D(new VPSpaceTree3D());
            }
        }

        /// <summary>
        /// Runs only when Clone shares pixels; without sharing, Clone goes through CopyRegion,
        /// which calls OnCopyRegion instead.
        /// </summary>
        protected override void OnClone(IVPImage image, VPImageSpaceTreeCloneMode spaceTreeCloneMode)
        {
            VPImage16Range rangeImage = image as VPImage16Range;
            // Reset is the deep-copy mode here, matching the base Clone rather than CopyRegion.
            if (spaceTreeCloneMode == VPImageSpaceTreeCloneMode.Share)
            {
                rangeImage.CurrentSpaceName3D = CurrentSpaceName3D;
                rangeImage.SetSpaceTree3D(SpaceTree3D);
                // Share passes the same 3D space object, so changes to it show in both images.
                rangeImage.PixelToRootSpace3D = PixelToRootSpace3D;
            }
            else if (spaceTreeCloneMode == VPImageSpaceTreeCloneMode.Reset)
            {
                rangeImage.CurrentSpaceName3D = CurrentSpaceName3D;
                var spaceTree = new VPSpaceTree3D();
                spaceTree.Deserialize(SpaceTree3D.Serialize());
                rangeImage.SetSpaceTree3D(spaceTree);
            }
            else
            {
                rangeImage.CurrentSpaceName3D = "Root";
                rangeImage.SetSpaceTree3D(new VPSpaceTree3D());
            }
        }
    }
    /// <summary>
    /// Color image with three interleaved bytes per pixel and no min/max scan.
    /// </summary>
    public class VPImage24Color : VPImage
    {
        /// <summary>
        /// Three bytes per pixel; the default stride is width * 3 with no row alignment.
        /// </summary>
        public VPImage24Color(int width, int height) : base(width, height, width * 3)
        {

        }

        /// <summary>
        /// The caller's stride may include row padding, for example width 10 stored at stride 32;
        /// GetPixel indexes by Stride, so the padding is skipped.
        /// </summary>
        public VPImage24Color(int width, int height, int stride, IntPtr data) : base(width, height, stride, data)
        {
        }

        protected VPImage24Color() : base() { }

        public override int BytePerPixel => 3;
    
        /// <summary>
        /// For example Stride 30, x 2 and y 1 read bytes 36, 37 and 38.
        /// </summary>
        public (byte b, byte g, byte r) GetPixel(int x, int y)
        {
            if (_disposed)
            {
                return (0, 0, 0);
            }
            unsafe
            {
                var ptr = (byte*)DataPtr;
                // Bytes are returned in stored order as b, g, r.
                return (ptr[Stride * y + x * 3], ptr[Stride * y + x * 3 + 1], ptr[Stride * y + x * 3 + 2]);
            }
        }
        /// <summary>
        /// Called by CopyRegion; the copy gets a packed stride of width * 3.
        /// </summary>
        protected override VPImage CreateImage(int width, int height)
        {
            return new VPImage24Color(width, height);
        }

        protected override VPImage CreateEmptyImage()
        {
            return new VPImage24Color();
        }
    }

    /// <summary>
    /// Color image with four bytes per pixel; the fourth byte is written by SetPixel but not
    /// returned by GetPixel.
    /// </summary>
    public class VPImage32Color : VPImage
    {
        /// <summary>
        /// The default stride is width * 4, so rows have no padding.
        /// </summary>
        public VPImage32Color(int width, int height) : base(width, height, width * 4)
        {
        }

        public VPImage32Color(int width, int height, int stride, IntPtr data) : base(width, height, stride, data)
        {
        }

        protected VPImage32Color() : base() { }

        public override int BytePerPixel => 4;

        /// <summary>
        /// Returns only b, g and r; the fourth byte at offset 3 is never read.
        /// </summary>
        public (byte b, byte g, byte r) GetPixel(int x, int y)
        {
            if (_disposed)
            {
                return (0, 0, 0);
            }
            unsafe
            {
                var ptr = (byte*)DataPtr;
                // Reads the bytes at offsets 0..2 as b, g, r, matching SetPixel, which writes
                // b, g, r, a at offsets 0..3.
                return (ptr[Stride * y + x * 4], ptr[Stride * y + x * 4 + 1], ptr[Stride * y + x * 4 + 2]);
            }


        }
        protected override VPImage CreateImage(int width, int height)
        {
            // Called by CopyRegion; the copy gets a packed stride of width * 4.
            return new VPImage32Color(width, height);
        }

        protected override VPImage CreateEmptyImage()
        {
            return new VPImage32Color();
        }

        /// <summary>
        /// Writes all four bytes with no disposed check and no bounds check.
        /// </summary>
        public void SetPixel(int x, int y, byte b, byte g, byte r, byte a)
        {
            unsafe
            {
                // For example Stride 40, x 3 and y 2 write bytes 92 to 95 in the order b, g, r, a.
                var ptr = (byte*)DataPtr;
                ptr[Stride * y + x * 4] = b;
                ptr[Stride * y + x * 4 + 1] = g;
                ptr[Stride * y + x * 4 + 2] = r;
                ptr[Stride * y + x * 4 + 3] = a;
            }
        }
    }

    public class VPImage8Gray : VPImage
    {
        /// <summary>
        /// One byte per pixel, so the default stride equals width.
        /// </summary>
        public VPImage8Gray(int width, int height) : base(width, height, width)
        {

        }

        /// <summary>
        /// The caller's stride may be larger than width when the rows are padded.
        /// </summary>
        public VPImage8Gray(int width, int height, int stride, IntPtr data) : base(width, height, stride, data)
        {
        }

        protected VPImage8Gray() : base() { }

        public override int BytePerPixel => 1;

        public byte GetPixel(int x, int y)
        {
            if (_disposed)
            {
                return 0;
            }

            unsafe
            {
                var ptr = (byte*)DataPtr;
                // There is no bounds check; for example Stride 100, x 7 and y 3 read byte 307.
                return ptr[Stride * y + x];
            }
        }

        /// <summary>
        /// With zero width or height no pixel is read and this returns (255, 0).
        /// </summary>
        public (int min, int max) GetMinMax()
        {
            if (_disposed)
            {
                return (0, 0);
            }

            unsafe
            {
                var ptr = (byte*)DataPtr;
                byte min = byte.MaxValue;
                byte max = byte.MinValue;

                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width; x++)
                    {
                        // Stride is in bytes and pixels are one byte, so the row offset is Stride
                        // * y.
                        byte value = ptr[Stride / 1 * y + x];
                        if (value < min) min = value;
                        if (value > max) max = value;
                    }
                }

                return (min, max);
            }
        }
        /// <summary>
        /// Called by CopyRegion; the copy's stride equals its width.
        /// </summary>
        protected override VPImage CreateImage(int width, int height)
        {
            return new VPImage8Gray(width, height);
        }

        /// <summary>
        /// Called by Clone when pixels are shared; Clone then sets the size and the shared buffer.
        /// </summary>
        protected override VPImage CreateEmptyImage()
        {
            return new VPImage8Gray();
        }
    }

}

/*
 * Defines the abstract base for in-memory images that own a row-strided pixel buffer and a tree of
 * named coordinate spaces. A separate pixel-to-root space links pixel coordinates to the tree's
 * "Root", and GetTransform chains it with tree routes to map between any two spaces. Changes to
 * the space tree are forwarded through one stored delegate to image listeners, which are held by
 * weak reference. Pixel data is shared by reference count in Clone, copied row by row in
 * CopyRegion and Deserialize, and written to XML as Base64 along with the space tree. Once
 * disposed, most members return neutral values instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.SpaceTree;

namespace DALMELIO.Core.Image
{
    public abstract class VPImage : IVPImage, IDisposable, IImage
    {
        /// <summary>
        /// XML element and attribute names used by Serialize and Deserialize; Create dispatches on
        /// the value written under SegTypeName.
        /// </summary>
        public const string SegImage = "Image";
        public const string SegID = "ID";
        public const string SegWidth = "Width";
        public const string SegHeight = "Height";
        public const string SegStride = "Stride";
        public const string SegCurrentSpaceName = "CurrentSpaceName";
        public const string SegSpaceTree = "SpaceTree";
        public const string SegData = "Data";
        public const string SegTypeName = "TypeName";
        public const string SegPixelToRootSpace = "PixelToRootSpace";

        protected bool _disposed = false;

        /// <summary>
        /// The same delegate instance is added to and later removed from each tree, so it must be
        /// kept in a field rather than rebuilt on each call.
        /// </summary>
        SpaceTreeChangedDelegate _spaceTreeChanged;

        public abstract int BytePerPixel { get; }

        /// <summary>
        /// Subclasses return a new image of the given size with its own allocated buffer;
        /// CopyRegion writes rows into it and relies on its Stride.
        /// </summary>
        protected abstract VPImage CreateImage(int width, int height);

        /// <summary>
        /// Clone with shared pixels overwrites the size fields and ImagePtr of the image returned
        /// here, so any buffer it holds is not used.
        /// </summary>
        protected abstract VPImage CreateEmptyImage();

        public VPImage(int width, int height, int stride)
            : this()
        {
            Initialize(width, height, stride);
        }

        public VPImage(int width, int height, int stride, IntPtr data)
            : this()
        {
            Initialize(width, height, stride, data);
        }

        /// <summary>
        /// A new random identity is given to every image, including copies and clones; Deserialize
        /// replaces it with the stored one.
        /// </summary>
        public Guid ID { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Holds the transform from pixel coordinates to the tree's "Root". It is separate from
        /// SpaceTree, so a shared tree can serve images with different pixel offsets.
        /// </summary>
        internal VPSpace PixelToRootSpace { get; private set; } = new VPSpace(string.Empty, "Root", VPTransform.Identity, null);

        public VPSpaceTree SpaceTree { get; private set; } = new VPSpaceTree();

        public string CurrentSpaceName { get; private set; } = "Root";

        internal VPImagePtr ImagePtr { get; private set; } = new VPImagePtr();

        public bool CanBeDisposedByToolBox { get; set; } = true;

        /// <summary>
        /// Three collections work together: the weak list decides who is notified, while the other
        /// two hold strong references that keep each delegate alive as long as its target, or
        /// indefinitely for static methods.
        /// </summary>
        List<WeakReference<ImageSpaceChangedDelegate>> _weakListeners = new List<WeakReference<ImageSpaceChangedDelegate>>();
        System.Runtime.CompilerServices.ConditionalWeakTable<object, List<ImageSpaceChangedDelegate>> _listenerOwners = new System.Runtime.CompilerServices.ConditionalWeakTable<object, List<ImageSpaceChangedDelegate>>();
        List<ImageSpaceChangedDelegate> _staticListeners = new List<ImageSpaceChangedDelegate>();


        protected VPImage()
        {
            _spaceTreeChanged = SpaceTree_SpaceTreeChanged;
            SpaceTree.AddListener(_spaceTreeChanged);
        }

        ~VPImage()
        {
            Dispose(false);
        }

        /// <summary>
        /// For example, Height 480 and Stride 1920 give 921600 bytes; padding at row ends is
        /// included.
        /// </summary>
        public int TotalBytes { get => Height * Stride; }

        public IntPtr DataPtr { get => ImagePtr.DataPtr; }

        public int Width { get; private set; } = 0;

        public int Height { get; private set; } = 0;

        public int Stride { get; private set; } = 0;

        public bool Disposed => _disposed;

        private void SpaceTree_SpaceTreeChanged(VPSpaceTree spaceTree)
        {
            NotifyImageSpaceChanged();
        }

        /// <summary>
        /// "Current" is replaced by the current space name and a bare "Sensor2D" by "Root/Sensor2D"
        /// before comparing. Routes involving "Pixel" are built from PixelToRootSpace; all others
        /// go to SpaceTree. A returned transform is always a fresh object, so callers may change
        /// it.
        /// </summary>
        public VPTransform GetTransform(string from, string to)
        {
            if (_disposed)
            {
                return VPTransform.Identity;
            }

            if(from == "Current")
            {
                from = CurrentSpaceName;
            }

            if (to == "Current")
            {
                to = CurrentSpaceName;
            }

            if (from == "Sensor2D") from = "Root/Sensor2D";
            if (to == "Sensor2D") to = "Root/Sensor2D";

            if (from == to)
            {
                return VPTransform.Identity;
            }

            if (from == "Pixel" && to == "Root")
            {
                return PixelToRootSpace.Transform.Clone();
            }

            if (from == "Root" && to == "Pixel")
            {
                var inverso = PixelToRootSpace.Transform.Clone();
                inverso.Invert();
                return inverso;
            }

            // Pixel to some other space: the pixel-to-root transform is followed by the tree route
            // from "Root" to the target.
            if (from == "Pixel")
            {
                var transform = PixelToRootSpace.Transform.Clone();
                transform.Append(SpaceTree.GetTransform("Root", to));
                return transform;
            }

            // The reverse case: the tree route to "Root" is followed by the inverted pixel-to-root
            // transform.
            if (to == "Pixel")
            {
                var transform = SpaceTree.GetTransform(from, "Root");
                var inverso = PixelToRootSpace.Transform.Clone();
                inverso.Invert();
                transform.Append(inverso);
                return transform;
            }

            return SpaceTree.GetTransform(from, to);
        }

        /// <summary>
        /// The current space is mapped to pixel coordinates by the same chain GetTransform uses,
        /// without resolving "Sensor2D".
        /// </summary>
        public VPTransform GetTransformToPixel()
        {
            if (_disposed)
            {
                return VPTransform.Identity;
            }

            if (CurrentSpaceName == "Pixel")
            {
                return VPTransform.Identity;
            }
            if (CurrentSpaceName == "Root")
            {
                var inverso = PixelToRootSpace.Transform.Clone();
                inverso.Invert();
                return inverso;
            }
            else
            {
                // This asks SpaceTree for a route to "Root" and then appends the inverse of
                // pixel-to-root.
                var trans = SpaceTree.GetTransform(CurrentSpaceName, "Root");
                var inverso = PixelToRootSpace.Transform.Clone();
                inverso.Invert();
                trans.Append(inverso);
                return trans;
            }
        }

        /// <summary>
        /// The new space's full path is the parent path plus "/" plus name, so AppendSpace("Root",
        /// id, "Cam", t) makes "Root/Cam" current by default.
        /// </summary>
        public void AppendSpace(string parentFullPath, string atomID, string name, VPTransform transform, bool setAsCurrentSpace = true)
        {
            if (_disposed)
            {
                return;
            }
            if (parentFullPath == "Current")
            {
                parentFullPath = CurrentSpaceName;
            }
            SpaceTree.AppendSpace(parentFullPath, atomID, name, transform);
            // The new space becomes current only when setAsCurrentSpace is true.
            if (setAsCurrentSpace)
            {
                CurrentSpaceName = parentFullPath + "/" + name;
            }
        }

        /// <summary>
        /// Detaches the listener from the old tree before replacing it, so events from a tree this
        /// image no longer uses do not reach its listeners. If the current name is not in the new
        /// tree, it falls back to "Root".
        /// </summary>
        public void SetSpaceTree(VPSpaceTree spaceTree)
        {
            if (_disposed)
            {
                return;
            }
            SpaceTree.RemoveListener(_spaceTreeChanged);
            SpaceTree = spaceTree;

            if(!GetAllSpaceNames().Contains(CurrentSpaceName))
            {
                CurrentSpaceName = "Root";
            }
            SpaceTree.AddListener(_spaceTreeChanged);

            NotifyImageSpaceChanged();
        }

        /// <summary>
        /// Unlike most members, an unknown name raises an exception here instead of being ignored;
        /// "Current" is accepted because ContainsSpace resolves it.
        /// </summary>
        public void SetCurrentSpaceName(string currentSpaceName)
        {
            if (_disposed)
            {
                return;
            }
            if(!ContainsSpace(currentSpaceName))
            {
                throw new Exception("SpaceName not exist:"+currentSpaceName);
            }
            CurrentSpaceName = currentSpaceName;
        }

        /// <summary>
        /// The change is made on PixelToRootSpace, not on the tree, so listeners are notified here
        /// directly.
        /// </summary>
        public void SetPixelToRootTransform(VPTransform transform)
        {
            if (_disposed)
            {
                return;
            }
            PixelToRootSpace.SetTransform(transform);
            NotifyImageSpaceChanged();
        }

        public virtual void ConstructSpaceTreeFromImage(IVPImage image, VPTransform transformPixelToRoot)
        {
            if (_disposed)
            {
                return;
            }
            // The source image's tree object itself is taken over, not copied, so later edits
            // through either image are seen by both.
            SpaceTree.RemoveListener(_spaceTreeChanged);
            SpaceTree = image.SpaceTree;

            if (!GetAllSpaceNames().Contains(CurrentSpaceName))
            {
                CurrentSpaceName = "Root";
            }
            // Removing before adding keeps a single registration if this delegate was already
            // listening on the new tree.
            SpaceTree.RemoveListener(_spaceTreeChanged);
            SpaceTree.AddListener(_spaceTreeChanged);

            // The source's current space name overrides the fallback chosen above.
            CurrentSpaceName = image.CurrentSpaceName;
            PixelToRootSpace.SetTransform(transformPixelToRoot);

            NotifyImageSpaceChanged();
        }

        public XElement Serialize()
        {
            XElement xml = new XElement(SegImage);
            xml.SetAttributeValue(SegTypeName, GetType().Name);
            xml.SetAttributeValue(SegID, ID);
            xml.SetAttributeValue(SegWidth, Width);
            xml.SetAttributeValue(SegHeight, Height);
            xml.SetAttributeValue(SegStride, Stride);
            xml.SetAttributeValue(SegCurrentSpaceName, CurrentSpaceName);
            xml.Add(new XElement(SegPixelToRootSpace, PixelToRootSpace.Serialize()));
            xml.Add(SpaceTree.Serialize());
            // Only Width, Height and Stride describe the buffer, so these three attributes must be
            // written with it for Deserialize to rebuild the rows.
            xml.Add(new XElement(SegData, Convert.ToBase64String(ImagePtr.ToByteArray(Width, Height, Stride))));
            return xml;
        }

        /// <summary>
        /// Missing Width, Height, Stride or CurrentSpaceName attributes keep the present values,
        /// while the ID attribute and Data element must exist. The old buffer reference is released
        /// first and a new one is allocated by Initialize.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            ImagePtr.Release();

            ID = Guid.Parse(xml.Attribute(SegID).Value);
            Width = XmlHelper.GetAttributeValue(xml, SegWidth, Width);
            Height = XmlHelper.GetAttributeValue(xml, SegHeight, Height);
            Stride = XmlHelper.GetAttributeValue(xml, SegStride, Stride);
            CurrentSpaceName = XmlHelper.GetAttributeValue(xml, SegCurrentSpaceName, CurrentSpaceName);
            var pixelToRootNode = xml.Element(SegPixelToRootSpace);
            if (pixelToRootNode != null)
            {
                PixelToRootSpace.Deserialize(pixelToRootNode.Element("Space"));
            }

            SpaceTree.Deserialize(xml.Element("VPSpaceTree"));
            var pixelData = Convert.FromBase64String(xml.Element(SegData).Value);
            // Long arithmetic avoids int overflow. For example, Width 10 and BytePerPixel 3 need
            // Stride at least 30; with Height 5 and Stride 32 the data must hold at least 160
            // bytes.
            if (Width < 0 || Height < 0 || Stride < (long)Width * BytePerPixel ||
                pixelData.LongLength < (long)Height * Stride)
            {
                throw new FormatException("Image data does not match its dimensions.");
            }
            Initialize(Width,Height, Stride);
            unsafe
            {
                fixed (byte* imageBuffer = pixelData)
                {
                    // Rows are copied at the stored stride, so padding bytes come back exactly as
                    // they were saved.
                    for (int i = 0; i < Height; i++)
                    {
                        System.Buffer.MemoryCopy(
                           imageBuffer + i * Stride,
                           (ImagePtr.DataPtr + i * Stride).ToPointer(),
                           Stride,
                           Stride);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the size fields before asking ImagePtr to allocate, so TotalBytes and DataPtr agree
        /// with the new buffer.
        /// </summary>
        void Initialize(int width, int height, int stride)
        {
            Width = width;
            Height = height;
            Stride = stride;
            ImagePtr.Initialize(width, height, stride);
        }


        /// <summary>
        /// The source buffer is read with this image's Stride, so it must use the same row layout
        /// and hold at least Height times Stride bytes.
        /// </summary>
        void Initialize(int width, int height, int stride, IntPtr data)
        {
            Initialize(width, height,stride);
            unsafe
            {
                for (int i = 0; i < height; i++)
                {
                    System.Buffer.MemoryCopy(
                                (data + i * Stride).ToPointer(),
                                (ImagePtr.DataPtr + i * Stride).ToPointer(),
                                Stride,
                                Stride);
                }
            }
        }



        public List<string> GetAllSpaceNames()
        {
            if (_disposed)
            {
                return new List<string>();
            }
            return this.SpaceTree.GetAllSpaceNames();
        }

        public List<string> GetCustomSpaceNames()
        {
            if (_disposed)
            {
                return new List<string>();
            }
            return this.SpaceTree.GetCustomSpaceNames();
        }

        /// <summary>
        /// "Current" is resolved to the current space name before the lookup.
        /// </summary>
        public bool ContainsSpace(string spaceName)
        {
            if (_disposed)
            {
                return false;
            }
            if(spaceName == "Current")
            {
                spaceName = CurrentSpaceName;
            }
            return this.SpaceTree.GetAllSpaceNames().Contains(spaceName);
        }

        /// <summary>
        /// The region is clamped into the image first, and an empty or fully outside result throws.
        /// For example, in a 100x50 image, X -5 with width 120 becomes X 0 and width 100, while X
        /// 150 clamps to 100 and throws.
        /// </summary>
        public IVPImage CopyRegion(VPRect region, VPImageSpaceTreeCloneMode spaceTreeCloneMode = VPImageSpaceTreeCloneMode.Share)
        {

            if (_disposed)
            {
                return null;
            }

            int regX = Math.Min(Width,Math.Max(0, (int)region.X));
            int regY = Math.Min(Height, Math.Max(0, (int)region.Y));
            int regW = Math.Min(Width - regX, (int)region.Width);
            int regH = Math.Min(Height - regY, (int)region.Height);

            if (regX < 0 || regX >= Width || regY < 0 || regY >= Height || 
                regW <= 0 || regH <= 0 || regX + regW > Width || regY + regH > Height) 
            {
                throw new ArgumentOutOfRangeException("Region is out of image bounds.");
            }

            var copiedImage = CreateImage(regW, regH);

            unsafe
            {
                // Each row copies only regW times BytePerPixel bytes, starting at the region's
                // column in the source; any padding at the end of a destination row is left as
                // allocated.
                for (int row = 0; row < regH; row++)
                {
                    System.Buffer.MemoryCopy((DataPtr + (row + regY) * Stride + regX * BytePerPixel).ToPointer(),
                                     (copiedImage.DataPtr + row * copiedImage.Stride).ToPointer(),
                                     copiedImage.Stride,
                                     regW * BytePerPixel);
                }
            }

            // In Share mode, the copy's pixel origin is offset by the region corner, so a region
            // at (20, 10) gives a translation of (20, 10) into the shared tree's "Root".
            if (spaceTreeCloneMode == VPImageSpaceTreeCloneMode.Share)
            {
                var newTransform = VPTransform.Identity;
                newTransform.Translate(regX, regY);
                copiedImage.PixelToRootSpace.SetTransform(newTransform);

                // The tree is set through SetSpaceTree, so the copy's listener moves to the
                // shared tree.
                copiedImage.SetSpaceTree(this.SpaceTree);
                // Set after SetSpaceTree, so the name is copied as is even though the copy's
                // fallback check ran against its old name.
                copiedImage.CurrentSpaceName = CurrentSpaceName;
            }
            else if (spaceTreeCloneMode == VPImageSpaceTreeCloneMode.Clone)
            {

                // Set before SetSpaceTree, so it falls back to "Root" if the cloned tree lacks
                // this name.
                copiedImage.CurrentSpaceName = CurrentSpaceName;
                var spaceTree = new VPSpaceTree();
                // An independent tree is made by a serialize and deserialize round trip, so later
                // edits to either tree stay separate.
                spaceTree.Deserialize(SpaceTree.Serialize());
                copiedImage.SetSpaceTree(spaceTree);
            }
            else
            {
                copiedImage.CurrentSpaceName = "Root";
                copiedImage.SetSpaceTree(new VPSpaceTree());
            }

            OnCopyRegion(copiedImage, spaceTreeCloneMode, regX, regY);
            return copiedImage;
        }

        /// <summary>
        /// Hook for subclasses to copy extra state; offsetX and offsetY are the clamped region
        /// corner in source pixels.
        /// </summary>
        protected virtual void OnCopyRegion(IVPImage image, VPImageSpaceTreeCloneMode spaceTreeCloneMode, int offsetX, int offsetY)
        {

        }


        /// <summary>
        /// With sharePixel true, both images point at one reference-counted ImagePtr, so pixel
        /// writes through either are visible in both. With false, the work is done by CopyRegion
        /// over the whole image.
        /// </summary>
        public IVPImage Clone(bool sharePixel = true,VPImageSpaceTreeCloneMode spaceTreeCloneMode = VPImageSpaceTreeCloneMode.Share)
        {
            if (_disposed)
            {
                return null;
            }

            VPImage image = null;
            if (sharePixel)
            {
                image = CreateEmptyImage();
                image.Width = Width;
                image.Height = Height;
                image.Stride = Stride;
                // AddRef keeps the buffer alive until both images have released it in Dispose.
                image.ImagePtr = ImagePtr;
                image.ImagePtr.AddRef();

                if (spaceTreeCloneMode == VPImageSpaceTreeCloneMode.Share)
                {
                    image.CurrentSpaceName = CurrentSpaceName;
                    image.SetSpaceTree(SpaceTree);
                    // In Share mode, the clone also takes over this image's PixelToRootSpace
                    // object, so SetPixelToRootTransform on either image affects both.
                    image.PixelToRootSpace = PixelToRootSpace;
                }
                else if (spaceTreeCloneMode == VPImageSpaceTreeCloneMode.Reset)
                {

                    image.CurrentSpaceName = CurrentSpaceName;
                    var spaceTree = new VPSpaceTree();
                    spaceTree.Deserialize(SpaceTree.Serialize());
                    image.SetSpaceTree(spaceTree);
                }
                else
                {
                    image.CurrentSpaceName = "Root";
                    image.SetSpaceTree(new VPSpaceTree());
                }

                OnClone(image, spaceTreeCloneMode);
            }
            else
            {
                image = CopyRegion(new VPRect(0, 0, Width, Height), spaceTreeCloneMode) as VPImage;
            }


            return image;
        }

        protected virtual void OnClone(IVPImage image, VPImageSpaceTreeCloneMode spaceTreeCloneMode)
        {

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs at most once. It detaches from the tree, drops this image's buffer reference and
        /// clears the weak listener list; afterwards the guarded members return empty, null or
        /// identity values. Errors from RemoveListener are caught so that the release still
        /// happens.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }

            try
            {
                SpaceTree.RemoveListener(_spaceTreeChanged);
            }
            catch { }
            ImagePtr.Release();
            ImagePtr = null;
            SpaceTree = null;
            _weakListeners.Clear();
            _disposed = true;
        }

        /// <summary>
        /// Returns null when the type name is missing. Any name not matched below is read as
        /// VPImage32Color. The 1x1 image is only a starting point, because Deserialize reallocates
        /// it at the stored size.
        /// </summary>
        public static IVPImage Create(XElement xml)
        {
            var typeName = XmlHelper.GetAttributeValue<string>(xml, SegTypeName, null);
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return null;
            }
            else if(typeName == typeof(VPImage8Gray).Name)
            {
                var image = new VPImage8Gray(1, 1);
                image.Deserialize(xml);
                return image;
            }
            else if (typeName == typeof(VPImage16Gray).Name)
            {
                var image = new VPImage16Gray(1, 1);
                image.Deserialize(xml);
                return image;
            }
            else if (typeName == typeof(VPImage24Color).Name)
            {
               
                var image = new VPImage24Color(1, 1);
                image.Deserialize(xml);
                return image;
            }
            else
            {
                var image = new VPImage32Color(1, 1);
                image.Deserialize(xml);
                return image;
            }
        }

        /// <summary>
        /// Saving is handed to the registered algorithm service; without one, the call does
        /// nothing.
        /// </summary>
        public void Save(string filePath, int compressionRatio = 100)
        {
            if (_disposed)
            {
                return;
            }
            var algService = ServiceManager.Instance.GetService<IVPAlgorithmService>();
            if (algService != null)
            {
                algService.SaveVPImage(this, filePath, compressionRatio);
            }
        }

        public override string ToString()
        {
            return $"{GetType().Name}: {Width}x{Height}";
        }

        /// <summary>
        /// A null listener is stored only as a weak reference and is never raised.
        /// </summary>
        public void AddListener(ImageSpaceChangedDelegate listener)
        {
            if (_disposed)
            {
                return;
            }
            // Each delegate lives as long as its target, so the image does not keep listeners
            // alive.
            this._weakListeners.Add(new WeakReference<ImageSpaceChangedDelegate>(listener));
            if (listener != null)
            {
                if (listener.Target == null) { _staticListeners.Add(listener); }
                else { _listenerOwners.GetOrCreateValue(listener.Target).Add(listener); }
            }
        }

        /// <summary>
        /// Drops the strong reference that keeps the delegate alive and any weak entries whose
        /// target equals it.
        /// </summary>
        public void RemoveListener(ImageSpaceChangedDelegate listener)
        {
            if (_disposed)
            {
                return;
            }
            if (listener != null)
            {
                List<ImageSpaceChangedDelegate> owned;
                if (listener.Target == null) { _staticListeners.Remove(listener); }
                else if (_listenerOwners.TryGetValue(listener.Target, out owned)) { owned.Remove(listener); }
            }
            this._weakListeners.RemoveAll(wr => wr.TryGetTarget(out var wrTarget) && wrTarget == listener);
        }

        /// <summary>
        /// Iterates over a snapshot, so listeners may add or remove listeners during the callback
        /// without breaking the loop.
        /// </summary>
        void RaiseChanged()
        {
            foreach (var listenerRef in _weakListeners.ToList())
            {
                if (listenerRef.TryGetTarget(out var listener))
                {
                    listener(this);
                }
                else
                {
                    // 如果引用失效，清理掉这个引用
                    _weakListeners.Remove(listenerRef);
                }
            }
        }

        /// <summary>
        /// Called for both tree changes and pixel-to-root changes, so listeners get a single event
        /// kind for any change to the image's spaces.
        /// </summary>
        protected void NotifyImageSpaceChanged()
        {
            RaiseChanged();
        }
    }
}

/*
 * Holds one image, a list of regions of interest and a list of result graphics, and raises
 * RecordChanged after each SetImage, Add, Insert, Remove and Clear call, passing a mode plus the
 * removed and added values. Every image assignment moves an image-space listener from the old
 * image to the new one, and that listener re-raises image-space changes as
 * RecordChangeMode.ImageSpace. Serialize and Deserialize carry only the image and the result
 * graphics.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Algorithm.Wrapper.Record
{
    public class VPRecord : IVPRecord
    {
        /// <summary>
        /// Root element name written by Serialize; Deserialize does not check the name of the
        /// element it is given.
        /// </summary>
        public const string SegRecord = "Record";
        public const string SegResultGraphics = "ResultGraphics";
        public event RecordChangedDelegate RecordChanged;

        public double CustomWidth { get; set; } = double.NaN;
        public double CustomHeight { get; set; } = double.NaN;

        /// <summary>
        /// Created on the first image assignment and then reused, so RemoveListener gets the same
        /// delegate instance that AddListener received.
        /// </summary>
        private ImageSpaceChangedDelegate _imageSpaceChanged;
        private List<RefGeometryBase> _rois = new List<RefGeometryBase>();
        private List<DALMELIO.Core.Geometry.VPGeometry> _resultGraphics = new List<DALMELIO.Core.Geometry.VPGeometry>();
        public VPRecord() { }
        /// <summary>
        /// Keeps the given lists by reference, so later changes the caller makes to them show up in
        /// ROIs and ResultGraphics; no RecordChanged is raised here.
        /// </summary>
        public VPRecord(VPImage image, List<RefGeometryBase> rois, List<DALMELIO.Core.Geometry.VPGeometry> resultGraphics)
        {
            this.Image = image;
            this._rois = rois;
            this._resultGraphics = resultGraphics;
        }

        public string Name { get; set; }

        private IVPImage _image;
        /// <summary>
        /// Every way of setting the image (constructor, SetImage, Deserialize) moves the
        /// image-space listener from the old image to the new one.
        /// </summary>
        public IVPImage Image
        {
            get => _image;
            private set
            {
                // The image holds its listeners weakly, so the record keeps the delegate alive.
                _imageSpaceChanged = _imageSpaceChanged ?? Image_ImageSpaceChanged;
                // Detaching first stops the previous image from raising ImageSpace events for this
                // record after it is replaced.
                _image?.RemoveListener(_imageSpaceChanged);
                _image = value;
                _image?.AddListener(_imageSpaceChanged);
            }
        }

        /// <summary>
        /// Read-only view of the live list, not a copy, so it reflects later adds and removes.
        /// </summary>
        public IReadOnlyList<RefGeometryBase> ROIs { get => _rois; }

        public IReadOnlyList<DALMELIO.Core.Geometry.VPGeometry> ResultGraphics { get => _resultGraphics; }

        public void SetImage(IVPImage image)
        {
            IVPImage oldImage = this.Image;
            this.Image = image;
            RecordChanged?.Invoke(this, RecordChangeMode.Image, oldImage, image);
        }

        public void AddROI(List<RefGeometryBase> rois)
        {
            // A null rois list throws here; null entries are skipped, but the event still passes
            // the caller's list including them.
            foreach (var roi in rois)
            {
                if (roi != null) _rois.Add(roi);
            }
            RecordChanged?.Invoke(this, RecordChangeMode.AddROI, null, rois);
        }

        public void InsertROI(List<RefGeometryBase> rois)
        {
            foreach (var roi in rois)
            {
                // Each item goes to index 0, so a batch lands reversed: inserting [a, b] into [c]
                // gives [b, a, c]. The event uses AddROI mode, the same as AddROI.
                if (roi != null) _rois.Insert(0, roi);
            }
            RecordChanged?.Invoke(this, RecordChangeMode.AddROI, null, rois);
        }

        public void RemoveROI(List<RefGeometryBase> rois)
        {
            foreach (var roi in rois)
            {
                // List.Remove drops only the first matching entry and ignores items that are not
                // present; the event still reports the whole requested list.
                _rois.Remove(roi);
            }
            RecordChanged?.Invoke(this, RecordChangeMode.RemoveROI, rois, null);
        }

        public void AddResultGraphic(List<DALMELIO.Core.Geometry.VPGeometry> resultGraphics)
        {
            foreach (var resultGraphic in resultGraphics)
            {
                if (resultGraphic != null)
                {
                    // Result graphics are stored as not editable, which also changes the caller's
                    // objects.
                    resultGraphic.EnableEditROI = false;
                    _resultGraphics.Add(resultGraphic);
                }
            }
            RecordChanged?.Invoke(this, RecordChangeMode.AddResultGraphic, null, resultGraphics);
        }

        public void RemoveResultGraphic(List<DALMELIO.Core.Geometry.VPGeometry> resultGraphics)
        {
            foreach (var resultGraphic in resultGraphics)
            {
                _resultGraphics.Remove(resultGraphic);
            }
            RecordChanged?.Invoke(this, RecordChangeMode.RemoveResultGraphic, resultGraphics, null);
        }

        public void ClearROI()
        {
            // Copied before Clear so subscribers receive the removed items as old values.
            var olds = _rois.ToList();
            _rois.Clear();
            RecordChanged?.Invoke(this, RecordChangeMode.RemoveROI, olds, null);
        }

        public void ClearResultGraphic()
        {
            var olds = _resultGraphics.ToList();
            _resultGraphics.Clear();
            RecordChanged?.Invoke(this, RecordChangeMode.RemoveResultGraphic, olds, null);
        }

        public XElement Serialize()
        {
            XElement e = new XElement(SegRecord);
            // With no image, Image?.Serialize() yields null and XElement.Add ignores it, so no
            // image element is written.
            e.Add(Image?.Serialize());

            XElement e2 = new XElement(SegResultGraphics);
            e.Add(e2);
            foreach (var resultGraphic in _resultGraphics)
            {
                e2.Add(resultGraphic.Serialize());
            }

            return e;
        }

        public void Deserialize(XElement xml)
        {
            // A missing element leaves the current image or graphics as they are; Deserialize
            // raises no RecordChanged and leaves the ROIs unchanged.
            var xeImage = xml.Element("Image");
            if (xeImage != null)
            {
                this.Image = VPImage.Create(xeImage);
            }

            var xeResultGraphics = xml.Element(SegResultGraphics);
            if (xeResultGraphics != null)
            {
                // Cleared only when the element exists, so loaded graphics replace the list rather
                // than merge into it; EnableEditROI is not set on them here.
                _resultGraphics.Clear();
                foreach (var item in xeResultGraphics.Elements())
                {
                    _resultGraphics.Add(DALMELIO.Core.Geometry.VPGeometry.CreateInstance(item));
                }
            }
        }

        private void Image_ImageSpaceChanged(IVPImage image)
        {
            // Image-space changes carry no old or new values; subscribers read Image themselves.
            RecordChanged?.Invoke(this, RecordChangeMode.ImageSpace, null, null);
        }
    }
}

/*
 * Holds an image and four lists of ROI shapes, one each for location, grayscale, sharpness and
 * similarity, plus a pair of text labels for each non-location ROI, keyed by ROI ID. AddROIs,
 * RemoveROI and ClearROIs change the lists and the Labels dictionary together, then raise
 * CollectionChanged with the geometry that was added or removed; failures are logged and not
 * rethrown. Serialize and Deserialize turn the whole state into a "ROIs" XML element and back. The
 * image is stored as base64 text of a binary-serialized bitmap and is read back through a binder
 * that accepts only Bitmap. Clone copies the ROIs and re-keys the labels to the copies' IDs.
 * LabelItem holds one ROI's label pair and its group, and writes itself to XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DALMELIO.Core.Geometry;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.MPA
{
    #region MPA图像配置设置
    public class MPAImageViewSetting : ISerialize
    {
        /// <summary>
        /// Name of the root element that Serialize returns. Deserialize looks for a child with this
        /// name, so it must be given the parent that wraps Serialize's output, not that output
        /// itself.
        /// </summary>
        public const string SegROIs = "ROIs";
        private const string SegLocationROIs = "LocationROIs";
        private const string SegGrayscaleROIs = "GrayscaleROIs";
        private const string SegSharpnessROIs = "SharpnessROIs";
        private const string SegROILabelItems = "ROILabelItems";
        private const string SegROILabelItem = "ROILabelItem";
        private const string SegOwnerROIID = "OwnerROIID";
        private const string SegImage = "Image";
        private const string SegSimilarityROIs = "SimilarityROIs";
        /// <summary>
        /// Serialize writes this image and Deserialize restores it. TemplateImage is never
        /// serialized; only Clone sets it, to the source's Image.
        /// </summary>
        public IVPImage Image { get; set; }
        public IVPImage TemplateImage { get; set; }
        /// <summary>
        /// Formatted as width*height, for example "640*480".
        /// </summary>
        public string ImageSize => this.Image != null ? $"{this.Image.Width}*{this.Image.Height}" : "NA*NA";

        /// <summary>
        /// Reports bit depth from the concrete image class: 8 and 16 for gray, 24 and 32 for color.
        /// A null image or any other implementation gives "NA".
        /// </summary>
        public string ImageDepth
        {
            get
            {
                if (this.Image == null)
                {
                    return "NA";
                }
                else if (this.Image is VPImage8Gray)
                {
                    return "8";
                }
                else if (this.Image is VPImage16Gray)
                {
                    return "16";
                }
                else if (this.Image is VPImage24Color)
                {
                    return "24";
                }
                else if (this.Image is VPImage32Color)
                {
                    return "32";
                }

                return "NA";
            }
        }

        public List<VPGeometry> LocationROIs { get; private set; }
    

        public List<VPGeometry> SimilarityROIs { get; private set; }

        public List<VPGeometry> GrayscaleROIs { get; private set; }

        public List<VPGeometry> SharpnessROIs { get; private set; }

        /// <summary>
        /// Keyed by the owning ROI's ID. AddROIs creates entries only for GrayScale, Sharpness and
        /// Similarity ROIs, so Location ROIs have none.
        /// </summary>
        public Dictionary<Guid, LabelItem> Labels { get; private set; }

        /// <summary>
        /// Raised after each add, remove or clear with the group and the added or removed geometry;
        /// the list not used is passed as null. Deserialize and Clone do not raise it.
        /// </summary>
        public event ROICollectionChangedEventHandler CollectionChanged;

        public MPAImageViewSetting()
        {
            this.LocationROIs = new List<VPGeometry>();
            this.GrayscaleROIs = new List<VPGeometry>();
            this.SharpnessROIs = new List<VPGeometry>();
            this.SimilarityROIs = new List<VPGeometry>();
            this.Labels = new Dictionary<Guid, LabelItem>();
        }

        /// <summary>
        /// Builds a default shape scaled to the given image size, files it in the group's list,
        /// adds a label pair for non-location groups, then raises CollectionChanged with the new
        /// ROI. Any exception is logged under this method's code and swallowed, so the caller gets
        /// no sign of failure.
        /// </summary>
        public void AddROIs(ROIType roiType, ROIGroupType groupType, int imgWidth = 300, int imgHeight = 300)
        {
            try
            {
                VPGeometry roi = null;
                string labelColor = "#ff00ff00";
                // Example with the default 300×300: a line runs from (112.5, 150) to (187.5, 150),
                // and a circle is centred at (150, 150) with radius 18.75. The radius uses only
                // imgHeight. Unknown ROI types fall back to the rectangle.
                switch (roiType)
                {
                    case ROIType.Line:
                        roi = new VPLineSegment(3 * imgWidth / 8.0, imgHeight / 2.0, 5 * imgWidth / 8.0, imgHeight / 2.0);
                        break;
                    case ROIType.Rect:
                        roi = new VPRectAffine(imgWidth / 2.0, imgHeight / 2.0, imgWidth / 8.0, imgHeight / 8.0, 0.0, 0.0);
                        break;
                    case ROIType.Circle:
                        roi = new VPCircle(imgWidth / 2.0, imgHeight / 2.0, imgHeight / 16.0);
                        break;
                    default:
                        roi = new VPRectAffine(imgWidth / 2.0, imgHeight / 2.0, imgWidth / 8.0, imgHeight / 8.0, 0.0, 0.0);
                        break;
                }
                switch (groupType)
                {
                    case ROIGroupType.Location:
                        this.LocationROIs.Add(roi);
                        break;
                    case ROIGroupType.GrayScale:
                        // Non-location ROIs get their own stroke and fill colour and a label text
                        // colour that differs from the default set above.
                        roi.Color = roi.FillColor = "#507ad7cf";
                        this.GrayscaleROIs.Add(roi);
                        labelColor = "#ff0C9A8E";
                        break;
                    case ROIGroupType.Sharpness:
                        roi.Color = roi.FillColor = "#507ad7cf";
                        this.SharpnessROIs.Add(roi);
                        labelColor = "#ff0C9A8E";
                        break;
                    case ROIGroupType.Similarity:
                        roi.Color = roi.FillColor = "#507ad7cf";
                        this.SimilarityROIs.Add(roi);
                        labelColor = "#ff0C9A8E";
                        break;
                    // An unknown group is coerced to Location before the label step, so it gets no
                    // label, and the event reports Location.
                    default:
                        groupType = ROIGroupType.Location;
                        this.LocationROIs.Add(roi);
                        break;
                }

                // label2 starts with the text "NA" at the shape's centre. label1 carries the
                // region number: at the top of the circle, at the rectangle's top-left corner
                // (found from centre minus half width and height), or at the line's start point.
                // The start point is recomputed from the image size and matches the coordinates
                // used to build the line.
                if (groupType != ROIGroupType.Location)
                {
                    int labelNo = this.CreateVPLabelNo(groupType);
                    VPLabel label1 = null;
                    VPLabel label2 = null;

                    if (roi is VPCircle)
                    {
                        VPCircle circle = (VPCircle)roi;
                        label2 = new VPLabel(circle.CenterX, circle.CenterY, 0, "NA") { EnableEditROI = false, FontSize = 14, BackColor = "#00ffffff", SelectedColor = "#ff00ff00" };
                        label1 = new VPLabel(circle.CenterX, circle.CenterY - circle.Radius, 0, $"{labelNo}") { EnableEditROI = false, FontSize = 14, Color = labelColor, BackColor = "#00ffffff", SelectedColor = labelColor };
                    }
                    else if (roi is VPRectAffine)
                    {
                        VPRectAffine rect = (VPRectAffine)roi;
                        label2 = new VPLabel(rect.CenterX, rect.CenterY, 0, "NA") { EnableEditROI = false, FontSize = 14, BackColor = "#00ffffff", SelectedColor = "#ff00ff00" };
                        label1 = new VPLabel(rect.CenterX - rect.Width / 2.0, rect.CenterY - rect.Height / 2.0, 0, $"{labelNo}") { EnableEditROI = false, FontSize = 14, Color = labelColor, BackColor = "#00ffffff", SelectedColor = labelColor };
                    }
                    else if (roi is VPLineSegment)
                    {
                        label2 = new VPLabel(imgWidth / 2.0, imgHeight / 2.0, 0, "NA") { EnableEditROI = false, FontSize = 14, BackColor = "#00ffffff", SelectedColor = "#ff00ff00" };
                        label1 = new VPLabel(3 * imgWidth / 8.0, imgHeight / 2.0, 0, $"{labelNo}") { EnableEditROI = false, FontSize = 14, Color = labelColor, BackColor = "#00ffffff", SelectedColor = labelColor };
                    }
                    // Argument order matters: the "NA" label becomes LabelItem.VPLabel and the
                    // numbered one becomes RegionNoLabel, which CreateVPLabelNo reads back.
                    LabelItem item = new LabelItem(label2, label1, groupType);
                    // If this ID is already keyed, the existing label pair is kept and the new one
                    // is discarded.
                    if (!this.Labels.ContainsKey(roi.ID))
                    {
                        this.Labels.Add(roi.ID, item);
                    }
                }
                this.CollectionChanged?.Invoke(this, groupType, new List<VPGeometry> { roi }, null);
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00A00002", nameof(AddROIs), ex.ToString());
            }

        }

        /// <summary>
        /// Matches by ID rather than by reference, so a different instance with the same ID is
        /// found. Only the list for groupType is searched. A null roi returns without raising the
        /// event.
        /// </summary>
        public void RemoveROI(VPGeometry roi, ROIGroupType groupType)
        {
            try
            {
                if (roi == null)
                {
                    return;
                }
                List<VPGeometry> rois = new List<VPGeometry>();
                switch (groupType)
                {
                    case ROIGroupType.Location:
                        VPGeometry roi1 = this.LocationROIs.FirstOrDefault(p => p.ID == roi.ID);
                        if (roi1 != null)
                        {
                            this.LocationROIs.Remove(roi1);
                            rois.Add(roi1);
                        }
                        break;
                    case ROIGroupType.GrayScale:
                        VPGeometry roi2 = this.GrayscaleROIs.FirstOrDefault(p => p.ID == roi.ID);
                        if (roi2 != null)
                        {
                            this.GrayscaleROIs.Remove(roi2);
                            rois.Add(roi2);
                        }
                        break;
                    case ROIGroupType.Sharpness:
                        VPGeometry roi3 = this.SharpnessROIs.FirstOrDefault(p => p.ID == roi.ID);
                        if (roi3 != null)
                        {
                            this.SharpnessROIs.Remove(roi3);
                            rois.Add(roi3);
                        }
                        break;
                    case ROIGroupType.Similarity:
                        VPGeometry roi4 = this.SimilarityROIs.FirstOrDefault(p => p.ID == roi.ID);
                        if (roi4 != null)
                        {
                            this.SimilarityROIs.Remove(roi4);
                            rois.Add(roi4);
                        }
                        break;
                }
                // The label is removed whether or not the group search found the ROI, and the
                // event is raised even when the removed list is empty.
                if (this.Labels.ContainsKey(roi.ID))
                {
                    this.Labels.Remove(roi.ID);
                }
                this.CollectionChanged?.Invoke(this, groupType, null, rois);
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00A00003", nameof(RemoveROI), ex.ToString());
            }

        }
        public void ClearROIs(ROIGroupType groupType)
        {
            try
            {
                List<VPGeometry> rois = new List<VPGeometry>();
                switch (groupType)
                {
                    // Clearing Location also empties SimilarityROIs. Both sets are reported in one
                    // event under the Location group.
                    case ROIGroupType.Location:
                        rois.AddRange(this.LocationROIs);
                        this.LocationROIs.Clear();
                        rois.AddRange(this.SimilarityROIs);
                        this.SimilarityROIs.Clear();
                        break;
                    case ROIGroupType.GrayScale:
                        rois.AddRange(this.GrayscaleROIs);
                        this.GrayscaleROIs.Clear();
                        break;
                    case ROIGroupType.Sharpness:
                        rois.AddRange(this.SharpnessROIs);
                        this.SharpnessROIs.Clear();
                        break;
                    case ROIGroupType.Similarity:
                        rois.AddRange(this.SimilarityROIs);
                        this.SimilarityROIs.Clear();
                        break;
                }
                // Labels are dropped only for ROIs that were in the cleared lists; other groups'
                // labels stay.
                foreach (var roi in rois)
                {
                    if (this.Labels.ContainsKey(roi.ID))
                    {
                        this.Labels.Remove(roi.ID);
                    }
                }
                this.CollectionChanged?.Invoke(this, groupType, null, rois);
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x00A00004", nameof(ClearROIs), ex.ToString());
            }
        }

        /// <summary>
        /// Returns null when the ROI has no label entry, as with any Location ROI.
        /// </summary>
        public LabelItem GetLabeItem(Guid roiID)
        {
            if (this.Labels.ContainsKey(roiID))
            {
                return this.Labels[roiID];
            }

            return null;
        }

        /// <summary>
        /// Replaces all state from the element's "ROIs" child. The collections are cleared first,
        /// so if that child is missing, the next read throws a NullReferenceException on lists that
        /// are already empty; nothing here catches it.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            XElement xEle = ele.Element(SegROIs);


            this.LocationROIs.Clear();
            this.GrayscaleROIs.Clear();
            this.SharpnessROIs.Clear();
            this.SimilarityROIs.Clear();
            this.Labels.Clear();

            // A missing or empty section leaves its list empty. VPGeometry.CreateInstance picks
            // the concrete shape for each child.
            XElement xLocationROIs = xEle.Element(SegLocationROIs);
            if (xLocationROIs != null && xLocationROIs.HasElements)
            {
                foreach (var item in xLocationROIs.Elements())
                {
                    this.LocationROIs.Add(VPGeometry.CreateInstance(item));
                }
            }

            XElement xGrayscaleROIs = xEle.Element(SegGrayscaleROIs);
            if (xGrayscaleROIs != null && xGrayscaleROIs.HasElements)
            {
                foreach (var item in xGrayscaleROIs.Elements())
                {
                    this.GrayscaleROIs.Add(VPGeometry.CreateInstance(item));
                }
            }
            XElement xSharpnessROIs = xEle.Element(SegSharpnessROIs);
            if (xSharpnessROIs != null && xSharpnessROIs.HasElements)
            {
                foreach (var item in xSharpnessROIs.Elements())
                {
                    this.SharpnessROIs.Add(VPGeometry.CreateInstance(item));
                }
            }

            XElement xSimilarityROIs = xEle.Element(SegSimilarityROIs);
            if (xSimilarityROIs != null && xSimilarityROIs.HasElements)
            {
                foreach (var item in xSimilarityROIs.Elements())
                {
                    this.SimilarityROIs.Add(VPGeometry.CreateInstance(item));
                }
            }

            XElement xROILabels = xEle.Element(SegROILabelItems);
            if (xROILabels != null && xROILabels.HasElements)
            {
                foreach (var item in xROILabels.Elements())
                {
                    // Guid.Parse throws when the OwnerROIID attribute is missing or malformed,
                    // which stops the load partway. For a duplicate owner ID, the first entry is
                    // kept. Owners are not checked against the loaded ROI lists.
                    Guid ownerID = Guid.Parse(XmlHelper.GetAttributeValue<string>(item, SegOwnerROIID, null));
                    LabelItem labelItem = new LabelItem(item);
                    if (!this.Labels.ContainsKey(ownerID))
                    {
                        this.Labels.Add(ownerID, labelItem);
                    }
                }
            }
            // With no Image element, the previous Image is left in place, not cleared.
            if (xEle.Element(SegImage) != null)
            {
                this.Image = this.XElementToVPImage(xEle.Element(SegImage));
            }
        }

        /// <summary>
        /// Every section is written even when empty. Deserialize finds the sections by name, so
        /// their order does not matter.
        /// </summary>
        public XElement Serialize()
        {
            XElement xEle = new XElement(SegROIs);

            XElement xLocationROIs = new XElement(SegLocationROIs);
            foreach (var item in this.LocationROIs)
            {
                xLocationROIs.Add(item.Serialize());
            }
            xEle.Add(xLocationROIs);

            XElement xGrayscaleROIs = new XElement(SegGrayscaleROIs);

            foreach (var item in this.GrayscaleROIs)
            {
                xGrayscaleROIs.Add(item.Serialize());
            }
            xEle.Add(xGrayscaleROIs);

            XElement xFisheyeROIs = new XElement(SegSharpnessROIs);
            foreach (var item in this.SharpnessROIs)
            {
                xFisheyeROIs.Add(item.Serialize());
            }
            xEle.Add(xFisheyeROIs);


            XElement xSimilarityROIs = new XElement(SegSimilarityROIs);

            foreach (var item in this.SimilarityROIs)
            {
                xSimilarityROIs.Add(item.Serialize());
            }
            xEle.Add(xSimilarityROIs);
            XElement xROILabels = new XElement(SegROILabelItems);
            // Each label pair is wrapped in an ROILabelItem element that carries its owner's ID.
            // Deserialize passes this wrapper to LabelItem, which then looks for its LabelItem
            // child.
            foreach (var key in this.Labels.Keys)
            {
                XElement item = new XElement(SegROILabelItem);
                item.SetAttributeValue(SegOwnerROIID, key);
                item.Add(this.Labels[key].Serialize());
                xROILabels.Add(item);
            }
            xEle.Add(xROILabels);
            // The image element is written only when an image is set.
            if (this.Image != null)
            {
                xEle.Add(this.VPImageToXElement(this.Image, SegImage));
            }
            return xEle;
        }

        /// <summary>
        /// Clones every ROI and maps each source ID to its copy's ID, so the labels can be moved
        /// onto the copies. The event handlers are not copied.
        /// </summary>
        public MPAImageViewSetting Clone()
        {
            MPAImageViewSetting setting = new MPAImageViewSetting();
            Dictionary<Guid, Guid> dicIDMap = new Dictionary<Guid, Guid>();
            for (int i = 0; i < this.LocationROIs.Count; i++)
            {
                var vpGeo = this.LocationROIs[i].Clone();
                setting.LocationROIs.Add(vpGeo);
                // If the same ID appears in several lists, only the first mapping is kept, in the
                // order Location, Grayscale, Sharpness, Similarity.
                if (!dicIDMap.ContainsKey(this.LocationROIs[i].ID))
                {
                    dicIDMap.Add(this.LocationROIs[i].ID, vpGeo.ID);
                }
            }

            for (int i = 0; i < this.GrayscaleROIs.Count; i++)
            {
                var vpGeo = this.GrayscaleROIs[i].Clone();
                setting.GrayscaleROIs.Add(vpGeo);
                if (!dicIDMap.ContainsKey(this.GrayscaleROIs[i].ID))
                {
                    dicIDMap.Add(this.GrayscaleROIs[i].ID, vpGeo.ID);
                }
            }

            for (int i = 0; i < this.SharpnessROIs.Count; i++)
            {
                var vpGeo = this.SharpnessROIs[i].Clone();
                setting.SharpnessROIs.Add(vpGeo);
                if (!dicIDMap.ContainsKey(this.SharpnessROIs[i].ID))
                {
                    dicIDMap.Add(this.SharpnessROIs[i].ID, vpGeo.ID);
                }
            }

            for (int i = 0; i < this.SimilarityROIs.Count; i++)
            {
                var vpGeo = this.SimilarityROIs[i].Clone();
                setting.SimilarityROIs.Add(vpGeo);
                if (!dicIDMap.ContainsKey(this.SimilarityROIs[i].ID))
                {
                    dicIDMap.Add(this.SimilarityROIs[i].ID, vpGeo.ID);
                }
            }

            var dic = new Dictionary<Guid, LabelItem>();
            foreach (var id in this.Labels.Keys)
            {
                // Labels whose owner ID is in none of the ROI lists are not copied.
                if (dicIDMap.ContainsKey(id))
                {
                    dic.Add(dicIDMap[id], this.Labels[id].Clone());
                }
            }
            setting.Labels = dic;
            // The clone's Image stays null. The source image goes to TemplateImage instead, and
            // the source's own TemplateImage is not carried over.
            setting.TemplateImage = this.Image;
            return setting;
        }

        /// <summary>
        /// Converts the image to a bitmap object through the image service, binary-serializes it,
        /// and stores the bytes as base64 text in an element with the given name. XElementToVPImage
        /// reverses each step.
        /// </summary>
        private XElement VPImageToXElement(IVPImage image, string name)
        {
            XElement result = null;
            object img = ServiceManager.Instance.GetService<IImageService>().VPImageToBitmap(image).Control;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, img);
                byte[] imgBytes = stream.ToArray();
                result = new XElement(name,Convert.ToBase64String(imgBytes));
                stream.Flush();
                stream.Close();
            }
            return result;
        }
        /// <summary>
        /// Decodes the base64 text and deserializes it with BitmapOnlyBinder, so any other stored
        /// type makes this throw a SerializationException. It then wraps the result and converts it
        /// back to IVPImage through the image service.
        /// </summary>
        private IVPImage XElementToVPImage(XElement element)
        {
            var imgService = ServiceManager.Instance.GetService<IImageService>();
            object bitmap;
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(element.Value)))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new BitmapOnlyBinder();
                bitmap = formatter.Deserialize(stream);
                stream.Close();
            }
            return imgService.BitmapToVPImage(imgService.CreateBitmap(bitmap));
        }

        /// <summary>
        /// Lets only a Bitmap be built from a stored image element; types are matched by full name.
        /// </summary>
        private sealed class BitmapOnlyBinder : SerializationBinder
        {
            /// <summary>
            /// assemblyName is not used, so a Bitmap name from any assembly binds to the local
            /// Bitmap type.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(Bitmap).FullName)
                {
                    return typeof(Bitmap);
                }

                throw new SerializationException("Unexpected type in image data: " + typeName);
            }
        }
        /// <summary>
        /// Next region number for a group: one more than the highest number among that group's
        /// labels, or 1 if there are none. Example: labels "1" and "4" give 5. Text that does not
        /// parse counts as 0. Gaps left by removal are not refilled, but removing the highest
        /// number lets it be used again.
        /// </summary>
        private int CreateVPLabelNo(ROIGroupType groupType)
        {
            int no = 0;
            var items = this.Labels.Values.Where(t => t.GroupType == groupType);
            if (items.Count() > 0)
            {
                no = items.Max(p => int.TryParse(p.RegionNoLabel.Text, out int n) ? n : 0);
                no++;
            }
            else
            {
                no++;
            }
            return no;
        }
    }
    #endregion

    #region 标签类
    /// <summary>
    /// Holds one ROI's value label and region-number label with its group, and turns them into XML
    /// and back.
    /// </summary>
    public class LabelItem
    {
        public const string SegLabelItem = "LabelItem";
        private const string SegLabel = "Label";
        private const string SegRegionNo = "RegionNo";
        private const string SegGroupType = "GroupType";
        public VPLabel VPLabel { get; private set; }

        public VPLabel RegionNoLabel { get; private set; }

        public ROIGroupType GroupType { get; private set; }
        public LabelItem(VPLabel vpLabel, VPLabel regionNo, ROIGroupType groupType)
        {
            this.VPLabel = vpLabel;
            this.RegionNoLabel = regionNo;
            this.GroupType = groupType;
        }

        /// <summary>
        /// Expects the ROILabelItem wrapper written by MPAImageViewSetting, not the LabelItem
        /// element itself.
        /// </summary>
        public LabelItem(XElement ele)
        {
            this.Deserialize(ele);
        }

        public LabelItem Clone()
        {
            // Both labels are cloned, so the copy does not share label objects with this item.
            return new LabelItem(this.VPLabel.Clone() as VPLabel, this.RegionNoLabel.Clone() as VPLabel, this.GroupType);
        }
        public XElement Serialize()
        {
            XElement xEle = new XElement(SegLabelItem);
            // The group is written as the enum's name, which GetAttributeValue reads back on load.
            xEle.SetAttributeValue(SegGroupType, this.GroupType);
            XElement xVPLabel = new XElement(SegLabel, this.VPLabel.Serialize());
            XElement xRegionNo = new XElement(SegRegionNo, this.RegionNoLabel.Serialize());
            xEle.Add(xVPLabel);
            xEle.Add(xRegionNo);
            return xEle;
        }
        public void Deserialize(XElement ele)
        {
            XElement rootEle = ele.Element(SegLabelItem);
            // A missing GroupType attribute defaults to Location. Each label is read from a
            // VPGeometry child of its wrapper, so loading relies on a label's serialized root
            // having that name; a missing wrapper makes this throw.
            this.GroupType = XmlHelper.GetAttributeValue<ROIGroupType>(rootEle, SegGroupType, ROIGroupType.Location);
            this.VPLabel = VPGeometry.CreateInstance(rootEle.Element(SegLabel).Element("VPGeometry")) as VPLabel;
            this.RegionNoLabel = VPGeometry.CreateInstance(rootEle.Element(SegRegionNo).Element("VPGeometry")) as VPLabel;
        }
    }
    #endregion
}

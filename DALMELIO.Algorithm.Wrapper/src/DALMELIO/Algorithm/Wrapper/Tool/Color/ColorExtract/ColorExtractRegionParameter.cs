/*
 * Holds the settings of one color-extraction region: name, ID, bounding box, rotated-rectangle and
 * circle ROIs, pick mode, dilation and area limits, and optional mask and ROI images. Serialize
 * writes the scalar settings as attributes of an ExtractParameter element, the two ROIs as child
 * elements and each image as a base64 child element. Deserialize reads the same layout back and
 * uses defaults for missing attributes. Images pass through the image service to a System.Drawing
 * bitmap and then through BinaryFormatter, and the reading side uses a binder that admits only the
 * Bitmap type.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Linq;
using WelmeFen;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using Bitmap = System.Drawing.Bitmap;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ColorExtract
{
    public class ColorExtractRegionParameter
    {
        public const string SegExtractParameter = "ExtractParameter";
        private const string SegName = "Name";
        private const string SegDisplayName = "DisplayName";
        private const string SegID = "ID";
        private const string SegBoundingX = "BoundingX";
        private const string SegBoundingY = "BoundingY";
        private const string SegBoundingWidth = "BoundingWidth";
        private const string SegBoundingHeight = "BoundingHeight";
        private const string SegRegionType = "RegionType";
        private const string SegIsAdd = "IsAdd";
        private const string SegUsed = "Used";
        private const string SegDilateSize = "DilateSize";
        private const string SegRegionSteps = "RegionSteps";
        private const string SegMinArea = "MinArea";
        private const string SegPickMode = "PickMode";
        private const string SegIsRectROI = "IsRectROI";
        private const string SegRectROI = "RectROI";
        private const string SegCircleROI = "CircleROI";
        private const string SegMask = "Mask";
        private const string SegROIImage = "ROIImage";

        public string Name { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        /// <summary>
        /// Set only by the parameterless constructor, Deserialize or ChangeID;
        /// ColorExtractImageManager uses it as the base of the image file names.
        /// </summary>
        public string ID { get; private set; }

        public VPRect BoundingBox { get; set; } = new VPRect();

        /// <summary>
        /// Optional; when null it is left out of the XML, and Deserialize then leaves the property
        /// as it was.
        /// </summary>
        public IVPImage Mask { get; set; }

        public IVPImage RoiImage { get; set; }

        public VPRectAffine RectROI { get; set; } = new VPRectAffine();

        public VPCircle CircleROI { get; set; } = new VPCircle();

        public DalreNo_Enum_RegionType RegionType { get; set; } = DalreNo_Enum_RegionType.RotRectangle;

        public PickMode PickMode { get; set; }

        public bool Used { get; set; } = true;

        public int DilateSize { get; set; }

        public int RegionSteps { get; set; }

        public int MinArea { get; set; } = 1;

        /// <summary>
        /// Each region built this way gets a fresh GUID string as its ID, so such regions do not
        /// share image file names.
        /// </summary>
        public ColorExtractRegionParameter()
        {
            ID = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Builds the region entirely from XML; the ID comes from the element and is empty when the
        /// element has no ID attribute.
        /// </summary>
        public ColorExtractRegionParameter(XElement element)
        {
            Deserialize(element);
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegExtractParameter);
            ele.SetAttributeValue(SegName, Name);
            ele.SetAttributeValue(SegDisplayName, DisplayName);
            ele.SetAttributeValue(SegID, ID);
            ele.SetAttributeValue(SegBoundingX, BoundingBox.X);
            ele.SetAttributeValue(SegBoundingY, BoundingBox.Y);
            ele.SetAttributeValue(SegBoundingWidth, BoundingBox.Width);
            ele.SetAttributeValue(SegBoundingHeight, BoundingBox.Height);
            ele.SetAttributeValue(SegRegionType, RegionType);
            ele.SetAttributeValue(SegPickMode, PickMode);
            ele.SetAttributeValue(SegUsed, Used);
            ele.SetAttributeValue(SegDilateSize, DilateSize);
            ele.SetAttributeValue(SegRegionSteps, RegionSteps);
            ele.SetAttributeValue(SegMinArea, MinArea);

            // RectROI and CircleROI are both written whatever RegionType is, so switching the type
            // later keeps both shapes.
            ele.Add(new XElement(SegRectROI, RectROI.Serialize()));
            ele.Add(new XElement(SegCircleROI, CircleROI.Serialize()));

            if (Mask != null)
            {
                ele.Add(VPImageToXElement(Mask, SegMask));
            }

            if (RoiImage != null)
            {
                ele.Add(VPImageToXElement(RoiImage, SegROIImage));
            }

            return ele;
        }

        /// <summary>
        /// DisplayName falls back to the Name just read when its attribute is missing. The RectROI
        /// and CircleROI child elements are required: if one is missing, Element returns null and
        /// the next call throws. Mask and RoiImage are assigned only when their elements exist.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            Name = XmlHelper.GetAttributeValue(ele, SegName, string.Empty);
            DisplayName = XmlHelper.GetAttributeValue(ele, SegDisplayName, Name);
            ID = XmlHelper.GetAttributeValue(ele, SegID, string.Empty);
            BoundingBox = new VPRect()
            {
                X = XmlHelper.GetAttributeValue(ele, SegBoundingX, 0d),
                Y = XmlHelper.GetAttributeValue(ele, SegBoundingY, 0d),
                Width = XmlHelper.GetAttributeValue(ele, SegBoundingWidth, 0d),
                Height = XmlHelper.GetAttributeValue(ele, SegBoundingHeight, 0d)
            };
            RegionType = XmlHelper.GetAttributeValue(ele, SegRegionType, DalreNo_Enum_RegionType.RotRectangle);
            PickMode = XmlHelper.GetAttributeValue(ele, SegPickMode, PickMode.Add);
            Used = XmlHelper.GetAttributeValue(ele, SegUsed, true);
            DilateSize = XmlHelper.GetAttributeValue(ele, SegDilateSize, 0);
            RegionSteps = XmlHelper.GetAttributeValue(ele, SegRegionSteps, 0);
            MinArea = XmlHelper.GetAttributeValue(ele, SegMinArea, 0);

            // Expects a VPGeometry element inside each ROI element and updates the existing
            // RectROI and CircleROI instances in place rather than replacing them.
            RectROI.Deserialize(ele.Element(SegRectROI).Element(nameof(VPGeometry)));
            CircleROI.Deserialize(ele.Element(SegCircleROI).Element(nameof(VPGeometry)));

            if (ele.Element(SegMask) != null)
            {
                Mask = XElementToVPImage(ele.Element(SegMask));
            }

            if (ele.Element(SegROIImage) != null)
            {
                RoiImage = XElementToVPImage(ele.Element(SegROIImage));
            }
        }

        /// <summary>
        /// Gives the region another ID; image files already stored under the old ID keep their
        /// names.
        /// </summary>
        public void ChangeID(string id)
        {
            ID = id;
        }

        private XElement VPImageToXElement(IVPImage image, string name)
        {
            XElement element = null;

            // Converts through the image service and takes the underlying Control object as a
            // Bitmap; the as-cast yields null if it is some other type.
            Bitmap temp = ServiceManager.Instance.GetService<IImageService>().VPImageToBitmap(image).Control as Bitmap;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(stream, temp);
                Byte[] bytes = stream.ToArray();
                //对byte[]进行处理
                element = new XElement(name, System.Convert.ToBase64String(bytes));
                stream.Flush();
                stream.Close();
            }

            return element;
        }

        private IVPImage XElementToVPImage(XElement element)
        {
            IImageService imageService = ServiceManager.Instance.GetService<IImageService>();
            Bitmap bitmap;
            // element.Value must be the base64 text written by VPImageToXElement; text that is not
            // valid base64 makes FromBase64String throw a FormatException.
            using (MemoryStream stream = new MemoryStream(System.Convert.FromBase64String(element.Value)))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new BitmapOnlyBinder();
                bitmap = bf.Deserialize(stream) as Bitmap;
                stream.Close();
            }

            return imageService.BitmapToVPImage(imageService.CreateBitmap(bitmap));
        }

        /// <summary>
        /// Maps only the full name of System.Drawing.Bitmap to that type, ignoring the assembly
        /// name, and throws SerializationException for any other type named in the stream, which
        /// stops the read.
        /// </summary>
        private sealed class BitmapOnlyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(Bitmap).FullName)
                {
                    return typeof(Bitmap);
                }

                throw new SerializationException("Unexpected type in image data: " + typeName);
            }
        }
    }
}

/*
 * Holds the merge settings: main image reference and calibration path, a list of additional image
 * and calibration pairs, X/Y/Z resolutions and output type, with an XML round trip for each.
 * Additional entries are added and removed through methods that raise
 * AdditionalInputImagesChanged, and removal also drops the entry's image reference from the
 * setting. GetRelativeFilePath and GetAbsoluteFilePath convert calibration paths to and from the
 * ZALNOVIO folder, in the same way AtomMergePyramid resolves them when loading.
 * AdditionalInputImage describes one extra camera and serializes as a nested element inside a
 * wrapper element written by DoSerialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Tools3D.MergePyramid
{
    public class AtomMergePyramidSetting : AtomAlgoSettingSpecBase
    {
        public AtomMergePyramidSetting(IAtom atom) : base(atom)
        {
            ROISetting = new AlgoROISetting(atom);
            this.AdditionalInputImage = new List<AdditionalInputImage>();
            this.MainCameraCalibrationFilePath = string.Empty;
        }
        public AlgoROISetting ROISetting { get; private set; }
        public string MainCameraCalibrationFilePath { get; set; }
        /// <summary>
        /// DoDeserialize replaces this list object when the XML has entries, so a reference to the
        /// old list stops reflecting the setting.
        /// </summary>
        public List<AdditionalInputImage> AdditionalInputImage { get; set; }
        public event CollectionChangedEventHandler<AdditionalInputImage> AdditionalInputImagesChanged;

        public MergePyramidOutputType OutputType { get; set; }

        /// <summary>
        /// Defaults of 0.01 per axis survive a load whose XML lacks the attribute, because
        /// DoDeserialize passes the current value as the fallback.
        /// </summary>
        public double ResolutionX { get; set; } = 0.01;
        public double ResolutionY { get; set; } = 0.01;
        public double ResolutionZ { get; set; } = 0.01;

        public const string SegResolutionX = "ResolutionX";
        public const string SegResolutionY = "ResolutionY";
        public const string SegResolutionZ = "ResolutionZ";
        public const string SegOutputType = "OutputType";
        private const string SegAdditionalInputs = "AdditionalInputs";
        private const string SegAdditionInput = "AdditionInput";
        private const string SegMainCameraCalibrationFilePath = "MainCameraCalibrationFilePath";

        protected override XElement DoSerialize()
        {
            XElement parent = base.DoSerialize();
            parent.SetAttributeValue(SegMainCameraCalibrationFilePath, this.MainCameraCalibrationFilePath);
            parent.SetAttributeValue(SegResolutionX, this.ResolutionX);
            parent.SetAttributeValue(SegResolutionY, this.ResolutionY);
            parent.SetAttributeValue(SegResolutionZ, this.ResolutionZ);
            // Stored as an integer and read back with GetAttributeValue of the enum type.
            parent.SetAttributeValue(SegOutputType, (int)this.OutputType);
            XElement additionalElement = new XElement(SegAdditionalInputs);
            for (int i = 0;i<this.AdditionalInputImage.Count;i++)
            {
                // Each entry is wrapped in an AdditionInput element;
                // AdditionalInputImage.Deserialize expects this wrapper and looks for
                // AdditionalSetting inside it.
                additionalElement.Add(new XElement(SegAdditionInput, this.AdditionalInputImage[i].Serialize()));
            }
            parent.Add(additionalElement);
            return parent;
        }
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // A missing attribute gives an empty path, which AtomMergePyramid.Validate reports as
            // an error.
            this.MainCameraCalibrationFilePath = XmlHelper.GetAttributeValue<string>(ele, AtomMergePyramidSetting.SegMainCameraCalibrationFilePath, string.Empty);
            this.ResolutionX = XmlHelper.GetAttributeValue<double>(ele, AtomMergePyramidSetting.SegResolutionX, this.ResolutionX);
            this.ResolutionY = XmlHelper.GetAttributeValue<double>(ele, AtomMergePyramidSetting.SegResolutionY, this.ResolutionY);
            this.ResolutionZ = XmlHelper.GetAttributeValue<double>(ele, AtomMergePyramidSetting.SegResolutionZ, this.ResolutionZ);
            this.OutputType = XmlHelper.GetAttributeValue<MergePyramidOutputType>(ele, AtomMergePyramidSetting.SegOutputType, MergePyramidOutputType.VPImage16Range);
            XElement additionalElement = ele.Element(SegAdditionalInputs);
            // When the AdditionalInputs element is absent or empty, the current list is kept as is
            // rather than cleared.
            if (additionalElement!=null && additionalElement.HasElements)
            {
                this.AdditionalInputImage.Clear();
                List<AdditionalInputImage> additionalInputImages = new List<AdditionalInputImage>();
                foreach (XElement item in additionalElement.Elements())
                {
                    // Each entry gets a fresh image reference from CreateRefItem, which
                    // Deserialize then fills from the XML.
                    AdditionalInputImage additionalInput = new AdditionalInputImage(this.CreateRefItem<IVPImage>());
                    additionalInput.Deserialize(item);
                    additionalInputImages.Add(additionalInput);
                }
                this.AdditionalInputImage = additionalInputImages;
            }
        }
        public void AddAdditionalInput()
        {
            AdditionalInputImage input = new AdditionalInputImage(this.CreateRefItem<IVPImage>());
            this.AdditionalInputImage.Add(input);
            // Arguments are the removed items (none), the added items (this entry) and -1 as the
            // index.
            this.AdditionalInputImagesChanged?.Invoke(this, new CollectionChangedArgs<AdditionalInputImage>(new List<AdditionalInputImage>(), new List<AdditionalInputImage>() { input }, -1));
        }
        public void RemoveAdditionalInput()
        {
            // Removes the most recently added entry; Last() throws InvalidOperationException when
            // the list is empty.
            AdditionalInputImage input = AdditionalInputImage.Last();
            this.RemoveAdditionalInput(input);
        }
        public void RemoveAdditionalInput(AdditionalInputImage input)
        {
            // If the entry is not in the list, Remove returns false but the reference removal and
            // the event still happen.
            this.AdditionalInputImage.Remove(input);
            this.RemoveReference(input.InputImage);
            this.AdditionalInputImagesChanged?.Invoke(this, new CollectionChangedArgs<AdditionalInputImage>(new List<AdditionalInputImage>() { input }, new List<AdditionalInputImage>(), -1));
        }
        public string GetRelativeFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return filePath;
            // A separator is appended so only paths inside the folder match; with folder C:\Z,
            // "C:\Z\cal\a.xml" becomes "cal\a.xml", while "C:\Zx\a.xml" is returned unchanged. The
            // match is case-sensitive.
            string zalnovioFolder = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + "\\";
            if (Path.IsPathRooted(filePath) && filePath.StartsWith(zalnovioFolder))
                return filePath.Remove(0, zalnovioFolder.Length);
            return filePath;
        }
        public string GetAbsoluteFilePath(string filePath)
        {
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Relative paths are combined with the ZALNOVIO folder; rooted paths are returned
            // unchanged.
            if (!Path.IsPathRooted(filePath))
                return Path.Combine(zalnovioService.ZalnovioFolder, filePath);
            return filePath;
        }
    }
    /// <summary>
    /// One extra camera: its image reference and calibration path, plus an ID and a name that are
    /// kept through serialization.
    /// </summary>
    public class AdditionalInputImage
    {
        public AdditionalInputImage(RefItem<IVPImage> refItem)
        {
            this.InputImage = refItem;
            this.CalibrationFilePath = string.Empty;
            this.Name = string.Empty;
            // A new GUID per instance; Deserialize replaces it with the stored ID and makes a new
            // one only when the attribute is missing.
            this.ID = Guid.NewGuid();
        }
        private const string SegAdditionalSetting = "AdditionalSetting";
        private const string SegID = "ID";
        private const string SegName = "Name";
        private const string SegCalibrationFilePath = "CalibrationFilePath";
        private const string SegInputImage = "InputImage";
        public Guid ID { get; private set; }
        public string Name { get; set; }
        public RefItem<IVPImage> InputImage { get; set; }
        public string CalibrationFilePath { get; set; }

        public XElement Serialize()
        {
            XElement root = new XElement(SegAdditionalSetting);
            root.SetAttributeValue(SegID, ID);
            root.SetAttributeValue(SegName, Name);
            root.SetAttributeValue(SegCalibrationFilePath, CalibrationFilePath);
            root.Add(new XElement(SegInputImage, InputImage.Serialize()));
            return root;
        }
        public void Deserialize(XElement root)
        {
            // Expects the AdditionInput wrapper written by AtomMergePyramidSetting.DoSerialize,
            // not the AdditionalSetting element itself.
            XElement additionalElement = root.Element(SegAdditionalSetting);
            ID = XmlHelper.GetAttributeValue(additionalElement, SegID, Guid.NewGuid());
            Name = XmlHelper.GetAttributeValue(additionalElement, SegName, string.Empty);
            // The image reference is read from the RefItem element under InputImage, into the ref
            // item passed to the constructor.
            InputImage.Deserialize(additionalElement.Element(SegInputImage).Element("RefItem"));
            CalibrationFilePath = XmlHelper.GetAttributeValue(additionalElement, SegCalibrationFilePath, string.Empty);
        }
    }
}

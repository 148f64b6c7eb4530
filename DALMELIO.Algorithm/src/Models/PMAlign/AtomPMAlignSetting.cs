/*
 * Holds the configuration of a pattern-alignment step: the search, train and origin regions, any
 * mask regions, the search and train parameters, the trained model with its training image, and
 * display flags. DoSerialize writes each part as a child element or attribute of the element from
 * the base class, and DoDeserialize reads them back under the same names. After loading, it builds
 * ContourModel from a clone of the model and a fresh copy of the origin coordinate. ExportModel
 * writes only the training-related subset under its own root element, and ImportModel reads that
 * subset back. The Create*ROI methods and AddMask choose region shapes through ChangeMatchRegion.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Algorithm.Wrapper.Tool.EdgePattern;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.PMAlign
{
    public class AtomPMAlignSetting : AtomAlgoSettingSpecBase
    {
        /// <summary>
        /// All three region settings are tied to the owning atom; no shape is chosen here, and
        /// CreateSearchROI, CreateTrainROI and CreateOriginROI set them.
        /// </summary>
        public AtomPMAlignSetting(AtomPMAlign atom)
            : base(atom)
        {
            this.SearchROISetting = new AlgoROISetting(atom);
            this.TrainROISetting = new AlgoROISetting(atom);
            this.OriginSetting = new AlgoROISetting(atom);
        }

        public AlgoROISetting SearchROISetting { get; private set; }

        /// <summary>
        /// Parameter and TrainParameter are created inline and this class never reassigns them,
        /// only deserializes into them, so references held elsewhere keep pointing at the live
        /// objects.
        /// </summary>
        public EdgePatternParameter Parameter { get; private set; } = new EdgePatternParameter();

        public EdgePatternTrainParameter TrainParameter { get; private set; } = new EdgePatternTrainParameter();

        public AlgoROISetting TrainROISetting { get; private set; }

        public AlgoROISetting OriginSetting { get; private set; }

        /// <summary>
        /// Mask order is kept on save and load, because both directions walk the list in order.
        /// </summary>
        public List<AlgoROISetting> MaskROISettings { get; private set; } = new List<AlgoROISetting>();

        public IVPImage TrainImage { get; set; }

        public EdgePatternModel Model { get; set; }

        public bool ShowScore { get; set; }

        public bool ShowOrigin { get; set; } = true;

        public bool ShowAxis { get; set; }

        public bool ShowPattern { get; set; }

        public bool ShowROI { get; set; }

        public bool ShowCoarsePoints { get; set; } = true;

        public bool ShowFinePoints { get; set; } = true;

        public bool ShowOuterContour { get; set; } = true;

        /// <summary>
        /// These constants are the XML element and attribute names; changing one stops existing XML
        /// from loading that value.
        /// </summary>
        public const string SegSearchROISetting = "SearchROISetting";

        public const string SegParameter = "Parameter";

        public const string SegTrainParameter = "TrainParameter";

        public const string SegTrainROISetting = "TrainROISetting";

        public const string SegOriginSetting = "OriginSetting";

        public const string SegMaskROISettings = "MaskROISettings";

        public const string SegShowScore = "ShowScore";

        public const string SegShowOrigin = "ShowOrigin";

        public const string SegShowAxis = "ShowAxis";

        public const string SegShowPattern = "ShowPattern";

        public const string SegShowROI = "ShowROI";

        public const string SegShowCoarsePoints = "ShowCoarsePoints";

        public const string SegShowFinePoints = "ShowFinePoints";

        public const string SegShowOuterContour = "ShowOuterContour";

        public const string SegTrainImage = "TrainImage";

        public const string SegModel = "Model";

        /// <summary>
        /// Root element name used only by ExportModel.
        /// </summary>
        public const string SegPMAModel = "PMAModel";

        /// <summary>
        /// Each sub-object's own serialized element is nested inside a wrapper named by its
        /// constant, for example SearchROISetting holding a ROISetting element. TrainImage and
        /// Model are written only when set, and the display flags become attributes.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(SegSearchROISetting, this.SearchROISetting.Serialize()));
            ele.Add(new XElement(SegParameter, this.Parameter.Serialize()));
            ele.Add(new XElement(SegTrainParameter, this.TrainParameter.Serialize()));
            ele.Add(new XElement(SegTrainROISetting, this.TrainROISetting.Serialize()));
            ele.Add(new XElement(SegOriginSetting, this.OriginSetting.Serialize()));

            // The mask wrapper is written even when the list is empty, so DoDeserialize finds it
            // with zero children and ends with an empty list.
            XElement maskSettings = new XElement(SegMaskROISettings);
            foreach (var item in this.MaskROISettings)
            {
                maskSettings.Add(item.Serialize());
            }

            ele.Add(maskSettings);
            if (this.TrainImage != null)
            {
                var imageElement = new XElement(SegTrainImage);
                imageElement.Add(this.TrainImage.Serialize());
                ele.Add(imageElement);
            }

            if (this.Model != null)
            {
                ele.Add(new XElement(SegModel, this.Model.Serialize()));
            }

            ele.SetAttributeValue(SegShowScore, this.ShowScore);
            ele.SetAttributeValue(SegShowOrigin, this.ShowOrigin);
            ele.SetAttributeValue(SegShowAxis, this.ShowAxis);
            ele.SetAttributeValue(SegShowPattern, this.ShowPattern);
            ele.SetAttributeValue(SegShowROI, this.ShowROI);
            ele.SetAttributeValue(SegShowCoarsePoints, this.ShowCoarsePoints);
            ele.SetAttributeValue(SegShowFinePoints, this.ShowFinePoints);
            ele.SetAttributeValue(SegShowOuterContour, this.ShowOuterContour);
            return ele;
        }

        /// <summary>
        /// The five region and parameter wrappers must be present, since Element returns null for a
        /// missing child and the chained call would then throw. Inside them the reader expects
        /// ROISetting or VPParameter child elements.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            this.SearchROISetting.Deserialize(ele.Element(SegSearchROISetting).Element("ROISetting"));
            this.Parameter.Deserialize(ele.Element(SegParameter).Element("VPParameter"));
            this.TrainParameter.Deserialize(ele.Element(SegTrainParameter).Element("VPParameter"));
            this.TrainROISetting.Deserialize(ele.Element(SegTrainROISetting).Element("ROISetting"));
            this.OriginSetting.Deserialize(ele.Element(SegOriginSetting).Element("ROISetting"));

            // Clearing first makes loading into an existing instance replace the masks rather than
            // append to them.
            this.MaskROISettings.Clear();
            var maskROISettingsElement = ele.Element(SegMaskROISettings);
            if (maskROISettingsElement != null)
            {
                foreach (var item in maskROISettingsElement.Elements("ROISetting"))
                {
                    // Each loaded mask is bound to the owning atom, the same way AddMask binds new
                    // masks.
                    var temp = new AlgoROISetting(this.Atom);
                    temp.Deserialize(item);
                    this.MaskROISettings.Add(temp);
                }
            }

            // When the TrainImage or Model element is absent, the current TrainImage or Model is
            // kept rather than cleared.
            var imageElement = ele.Element(SegTrainImage);
            if (imageElement != null)
            {
                // A 1x1 8-bit gray image is created, and Deserialize then fills it from the Image
                // child.
                this.TrainImage = new VPImage8Gray(1, 1);
                this.TrainImage.Deserialize(imageElement.Element("Image"));
            }

            var modelElement = ele.Element(SegModel);
            if (modelElement != null)
            {
                this.Model = new EdgePatternModel();
                this.Model.Deserialize(modelElement.Element("EdgePatternModel"));
            }

            // Missing attributes fall back to the defaults given here. Only ShowOrigin and
            // ShowOuterContour fall back to true; ShowCoarsePoints and ShowFinePoints fall back to
            // false, although a new instance starts with them true.
            this.ShowScore = XmlHelper.GetAttributeValue(ele, SegShowScore, false);
            this.ShowOrigin = XmlHelper.GetAttributeValue(ele, SegShowOrigin, true);
            this.ShowAxis = XmlHelper.GetAttributeValue(ele, SegShowAxis, false);
            this.ShowPattern = XmlHelper.GetAttributeValue(ele, SegShowPattern, false);
            this.ShowROI = XmlHelper.GetAttributeValue(ele, SegShowROI, false);
            this.ShowCoarsePoints = XmlHelper.GetAttributeValue(ele, SegShowCoarsePoints, false);
            this.ShowFinePoints = XmlHelper.GetAttributeValue(ele, SegShowFinePoints, false);
            this.ShowOuterContour = XmlHelper.GetAttributeValue(ele, SegShowOuterContour, true);

            // This runs last, after both Model and OriginSetting are loaded. With no model the
            // pair holds a null model, and the origin is a new object, not OriginSetting's ROI.
            this.ContourModel = new ContourModel(this.Model?.Clone(), this.CloneOrigin());
        }

        /// <summary>
        /// Requires OriginSetting.ROI to be a RefCoordinate; otherwise the cast yields null and the
        /// first member access throws. The copy belongs to this setting and carries the space name
        /// plus the custom values of X, Y, rotation, both scales and skew.
        /// </summary>
        internal RefCoordinate CloneOrigin()
        {
            var coordinate = this.OriginSetting.ROI as RefCoordinate;

            var origin = new RefCoordinate(this) { SpaceName = coordinate.SpaceName, X = { CustomValue = coordinate.X.CustomValue }, Y = { CustomValue = coordinate.Y.CustomValue } };
            origin.Rotation.CustomValue = coordinate.Rotation.CustomValue;
            origin.ScaleX.CustomValue = coordinate.ScaleX.CustomValue;
            origin.ScaleY.CustomValue = coordinate.ScaleY.CustomValue;
            origin.Skew.CustomValue = coordinate.Skew.CustomValue;
            return origin;
        }

        /// <summary>
        /// Writes the model, training image, train region, train parameters, origin and masks under
        /// a PMAModel root. The search region, search parameters and display flags are left out.
        /// Model and TrainImage must be set, since both are serialized before any null check.
        /// </summary>
        internal XElement ExportModel()
        {
            var pmaModelEle = new XElement(SegPMAModel);
            pmaModelEle.Add(new XElement(SegModel, this.Model.Serialize()));
            pmaModelEle.Add(new XElement(SegTrainImage, this.TrainImage.Serialize()));
            pmaModelEle.Add(new XElement(SegTrainROISetting, this.TrainROISetting.Serialize()));
            pmaModelEle.Add(new XElement(SegTrainParameter, this.TrainParameter.Serialize()));
            pmaModelEle.Add(new XElement(SegOriginSetting, this.OriginSetting.Serialize()));

            // The masks use the same wrapper layout as DoSerialize, so ImportModel reads them with
            // the same loop.
            XElement maskSettings = new XElement(SegMaskROISettings);
            foreach (var item in this.MaskROISettings)
            {
                maskSettings.Add(item.Serialize());
            }

            pmaModelEle.Add(maskSettings);
            if (this.TrainImage != null)
            {
                var imageElement = new XElement(SegTrainImage);
                imageElement.Add(this.TrainImage.Serialize());
                pmaModelEle.Add(imageElement);
            }

            return pmaModelEle;
        }

        /// <summary>
        /// A null argument leaves everything unchanged. Otherwise every element is required, Model
        /// and TrainImage are replaced by new objects, the masks are cleared and reloaded, and
        /// ContourModel is rebuilt as in DoDeserialize. The search settings and display flags are
        /// not touched.
        /// </summary>
        internal void ImportModel(XElement xml)
        {
            if (xml == null)
            {
                return;
            }

            var modelEle = xml.Element(SegModel);
            this.Model = new EdgePatternModel();
            this.Model.Deserialize(modelEle.Element("EdgePatternModel"));

            // Element returns the first TrainImage child when more than one is present.
            var trainImageEle = xml.Element(SegTrainImage);
            this.TrainImage = new VPImage8Gray(1, 1);
            this.TrainImage.Deserialize(trainImageEle.Element("Image"));
            this.TrainROISetting.Deserialize(xml.Element(SegTrainROISetting).Element("ROISetting"));
            this.TrainParameter.Deserialize(xml.Element(SegTrainParameter).Element("VPParameter"));
            this.OriginSetting.Deserialize(xml.Element(SegOriginSetting).Element("ROISetting"));

            this.MaskROISettings.Clear();
            foreach (var item in xml.Element(SegMaskROISettings).Elements("ROISetting"))
            {
                var temp = new AlgoROISetting(this.Atom);
                temp.Deserialize(item);
                this.MaskROISettings.Add(temp);
            }

            this.ContourModel = new ContourModel(this.Model?.Clone(), this.CloneOrigin());
        }

        /// <summary>
        /// The search region is set to cover the whole image area (MatchRegion.All), the train
        /// region to a rectangle, and the origin to a coordinate; CloneOrigin depends on that
        /// coordinate shape.
        /// </summary>
        public void CreateSearchROI()
        {
            this.SearchROISetting.ChangeMatchRegion(MatchRegion.All, false);
        }

        public void CreateTrainROI()
        {
            this.TrainROISetting.ChangeMatchRegion(MatchRegion.Rect, false);
        }

        public void CreateOriginROI()
        {
            this.OriginSetting.ChangeMatchRegion(MatchRegion.Coordinate, false);
        }

        /// <summary>
        /// ChangeMatchRegion creates the ROI, so the colors and the "Current" space can be set
        /// afterwards. The mask is already in the list before this styling.
        /// </summary>
        public AlgoROISetting AddMask(MatchRegion matchRegion)
        {
            AlgoROISetting newSetting = new AlgoROISetting(this.Atom);
            newSetting.ChangeMatchRegion(matchRegion, false);
            this.MaskROISettings.Add(newSetting);

            newSetting.ROI.Color = "#ff00FFFF";
            newSetting.ROI.FillColor = "#4500FFFF";
            newSetting.ROI.SpaceName = "Current";
            return newSetting;
        }

        /// <summary>
        /// If the given setting is not in the list, nothing changes.
        /// </summary>
        public void RemoveMask(AlgoROISetting maskROISetting)
        {
            this.MaskROISettings.Remove(maskROISetting);
        }

        /// <summary>
        /// This class sets ContourModel only in DoDeserialize and ImportModel, so it stays null
        /// until one of them runs.
        /// </summary>
        public ContourModel ContourModel { get; set; }
    }

    /// <summary>
    /// Pairs a trained model with an origin coordinate; Model is null when the setting had no
    /// trained model.
    /// </summary>
    public class ContourModel
    {
        public ContourModel(EdgePatternModel model, RefCoordinate origin)
        {
            this.Model = model;
            this.Origin = origin;
        }

        public EdgePatternModel Model { get; set; }
        public RefCoordinate Origin { get; set; }
    }
}

using System.Xml.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;

namespace DALMELIO.PowerLine.Models
{
    /// <summary>
    /// Setting of AtomPowerLine: the search region the line is found in, the training region,
    /// image, parameters and trained model, the line parameters and the display flags.
    /// </summary>
    public class AtomPowerLineSetting : AtomAlgoSettingSpecBase
    {
        public const string SegSearchROISetting = "SearchROISetting";
        public const string SegTrainROISetting = "TrainROISetting";
        public const string SegTrainParameters = "TrainParameters";
        public const string SegParameter = "Parameter";
        public const string SegTrainImage = "TrainImage";
        public const string SegModelData = "ModelData";
        public const string SegShowLine = "ShowLine";
        public const string SegShowSegment = "ShowSegment";
        public const string SegShowSearchROI = "ShowSearchROI";

        public AtomPowerLineSetting(AtomPowerLine atom) : base(atom)
        {
            SearchROISetting = new AlgoROISetting(atom);
            TrainROISetting = new AlgoROISetting(atom);
        }

        public AlgoROISetting SearchROISetting { get; private set; }

        public AlgoROISetting TrainROISetting { get; private set; }

        public PowerLineTrainParameter TrainParameters { get; private set; } = new PowerLineTrainParameter();

        public PowerLineParameter Parameter { get; private set; } = new PowerLineParameter();

        public IVPImage TrainImage { get; set; }

        /// <summary>
        /// The trained model; null until the line has been trained.
        /// </summary>
        public PowerLineModelDatas ModelData { get; set; }

        public bool ShowLine { get; set; } = true;

        public bool ShowSegment { get; set; } = true;

        public bool ShowSearchROI { get; set; }

        public void CreateSearchROI()
        {
            SearchROISetting.ChangeMatchRegion(MatchRegion.Rect);
        }

        /// <summary>
        /// The line is trained along a caliper line, whose count, width and height are the
        /// calipers, their projection and their search length.
        /// </summary>
        public void CreateTrainROI()
        {
            TrainROISetting.ChangeMatchRegion(MatchRegion.CaliperLine);
        }

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(SegSearchROISetting, SearchROISetting.Serialize()));
            ele.Add(new XElement(SegTrainROISetting, TrainROISetting.Serialize()));
            ele.Add(new XElement(SegTrainParameters, TrainParameters.Serialize()));
            ele.Add(new XElement(SegParameter, Parameter.Serialize()));
            if (TrainImage != null)
            {
                ele.Add(new XElement(SegTrainImage, TrainImage.Serialize()));
            }
            if (ModelData != null)
            {
                ele.Add(new XElement(SegModelData, ModelData.Serialize()));
            }
            ele.SetAttributeValue(SegShowLine, ShowLine);
            ele.SetAttributeValue(SegShowSegment, ShowSegment);
            ele.SetAttributeValue(SegShowSearchROI, ShowSearchROI);
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            SearchROISetting.Deserialize(ele.Element(SegSearchROISetting).Element(AlgoROISetting.SegROISetting));
            TrainROISetting.Deserialize(ele.Element(SegTrainROISetting).Element(AlgoROISetting.SegROISetting));
            TrainParameters.Deserialize(ele.Element(SegTrainParameters).Element("VPParameter"));
            Parameter.Deserialize(ele.Element(SegParameter).Element("VPParameter"));
            var imageElement = ele.Element(SegTrainImage);
            if (imageElement != null)
            {
                // The 1x1 image only receives the saved size and pixels.
                TrainImage = new VPImage8Gray(1, 1);
                TrainImage.Deserialize(imageElement.Element("Image"));
            }
            var modelElement = ele.Element(SegModelData);
            if (modelElement != null)
            {
                ModelData = new PowerLineModelDatas();
                ModelData.Deserialize(modelElement.Element("VPParameter"));
            }
            ShowLine = XmlHelper.GetAttributeValue(ele, SegShowLine, true);
            ShowSegment = XmlHelper.GetAttributeValue(ele, SegShowSegment, true);
            ShowSearchROI = XmlHelper.GetAttributeValue(ele, SegShowSearchROI, false);
        }
    }
}

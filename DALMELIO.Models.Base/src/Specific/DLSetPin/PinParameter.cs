/*
 * Holds one pin of a pin row: its ROI with angles in degrees, its search parameters, result status
 * and flags, and display graphics derived from the ROI. Region, ROIGraphic and LabelGraphic read
 * ROI on each get and turn Rotation and Skew into radians, so callers edit ROI and then read the
 * graphics. Serialize and Deserialize carry Params, ROI, indices, Status, Locked and Combined
 * through XML, but not Row, Selected or SpaceName. A loaded pin gets its Row from
 * PinParameterRow.Deserialize.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.DLSetPin
{
    public class PinParameter
    {
        public const string SegPinParameter = "PinParameter";
        public const string SegName = "Name";
        public const string SegRow = "Row";
        public const string SegIndex = "Index";
        public const string SegIndexInRow = "IndexInRow";
        public const string SegSelected = "Selected";
        public const string SegCombined = "Combined";
        public const string SegSpaceName = "SpaceName";
        public const string SegLocked = "Locked";
        public const string SegStatus = "Status";
        public const string SegROI = "ROI";
        public const string SegParams = "Params";

        /// <summary>
        /// Prefix of display names: Index 3 gives Name "Pin3".
        /// </summary>
        public const string SegPinName = "Pin";

        /// <summary>
        /// Starts true for new pins, but Deserialize reads a missing Combined attribute as false.
        /// </summary>
        public bool Combined { get; set; } = true;

        public PinRect ROI { get; set; } = new PinRect(10, 10, 3, 3, 0);

        /// <summary>
        /// Region is replaced when ROI changes, while ROIGraphic and LabelGraphic keep one instance
        /// that is updated in place.
        /// </summary>
        private VPRectAffine _region;
        private VPRectAffine _roiGraphic;
        private VPLabel _labelGraphic;
        private ISearchPinExecutor _searchPinService;

        public PinParameter(ISearchPinExecutor searchPinService, PinParameterRow row, int index, int indexInRow)
        {
            _searchPinService = searchPinService;
            Params = new SearchParam(searchPinService);
            Row = row;
            Index = index;
            IndexInRow = indexInRow;
        }

        /// <summary>
        /// Row stays null after loading, so Count throws until a caller assigns Row.
        /// </summary>
        public PinParameter(ISearchPinExecutor searchPinService, XElement xml)
        {
            _searchPinService = searchPinService;
            Params = new SearchParam(searchPinService);
            Deserialize(xml);
        }

        public string Name { get => string.Format("{0}{1}", SegPinName, Index); }

        public int Index { get; set; }

        public PinParameterRow Row { get; set; }

        public int IndexInRow { get; set; }

        public int Count { get => Row.Count; }

        public bool Selected { get; set; }

        public string SpaceName { get; set; }

        public bool Locked { get; set; }

        public PinResult Status { get; set; }

        public SearchParam Params { get; set; }

        public string ErrorMessage { get; set; }

        private const string Blue = "#FF0000FF";
        private const string Green = "#FF00FF00";

        /// <summary>
        /// Affine rectangle matching ROI in radians; for example, Rotation 90 becomes π/2 ≈ 1.5708.
        /// A new object is built only when a value differs from ROI, so a reference kept from an
        /// earlier get goes stale once ROI changes.
        /// </summary>
        public VPRectAffine Region
        {
            get
            {
                if (_region == null)
                {
                    _region = new VPRectAffine();
                }

                // Exact double comparison holds because the cached radians come from the same
                // formula applied to the same ROI values.
                if (_region.CenterX != ROI.CenterX
                    || _region.CenterY != ROI.CenterY
                    || _region.Width != ROI.Width
                    || _region.Height != ROI.Height
                    || _region.Rotation != (ROI.Rotation / 180.0 * Math.PI)
                    || _region.Skew != (ROI.Skew / 180.0 * Math.PI))
                {
                    _region = new VPRectAffine();
                    _region.CenterX = ROI.CenterX;
                    _region.CenterY = ROI.CenterY;
                    _region.Width = ROI.Width;
                    _region.Height = ROI.Height;
                    _region.Rotation = (ROI.Rotation / 180.0 * Math.PI);
                    _region.Skew = (ROI.Skew / 180.0 * Math.PI);
                    return _region;
                }
                else
                {
                    return _region;
                }
            }
        }

        /// <summary>
        /// Keeps one instance and rewrites it from ROI on every get; colors are set only when it is
        /// created.
        /// </summary>
        public VPRectAffine ROIGraphic
        {
            get
            {
                if (_roiGraphic == null)
                {
                    _roiGraphic = new VPRectAffine();
                    _roiGraphic.Color = Green;
                    _roiGraphic.SelectedColor = Blue;
                }

                _roiGraphic.CenterX = ROI.CenterX;
                _roiGraphic.CenterY = ROI.CenterY;
                _roiGraphic.Width = ROI.Width;
                _roiGraphic.Height = ROI.Height;
                _roiGraphic.Rotation = (ROI.Rotation / 180.0 * Math.PI);
                _roiGraphic.Skew = (ROI.Skew / 180.0 * Math.PI);

                return _roiGraphic;
            }
        }

        public VPLabel LabelGraphic
        {
            get
            {
                if (_labelGraphic == null)
                {
                    _labelGraphic = new VPLabel();
                    // Text is set only on creation, so a later change of Index does not rename the
                    // label.
                    _labelGraphic.Text = Name;
                    _labelGraphic.Color = Green;
                    _labelGraphic.SelectedColor = Blue;
                }

                var transform = new VPTransform();
                transform.Rotate((ROI.Rotation / 180.0 * Math.PI));
                double x, y;
                // Offset (0, -Height/2) from the center, for example (0, -1.5) for Height 3,
                // rotated with the ROI so the label sits at the middle of that edge.
                transform.Transform(0, -(ROI.Height / 2.0), out x, out y);

                _labelGraphic.X = ROI.CenterX + x;
                _labelGraphic.Y = ROI.CenterY + y;
                _labelGraphic.Rotation = (ROI.Rotation / 180.0 * Math.PI);

                return _labelGraphic;
            }
        }

        public XElement Serialize()
        {
            XElement xml = new XElement(SegPinParameter);
            xml.Add(Params.Serialize());
            xml.Add(ROI.Export());
            xml.SetAttributeValue(SegIndex, Index);
            xml.SetAttributeValue(SegIndexInRow, IndexInRow);
            xml.SetAttributeValue(SegStatus, Status);
            xml.SetAttributeValue(SegLocked, Locked);

            xml.SetAttributeValue(SegCombined, Combined);

            return xml;
        }

        /// <summary>
        /// Missing attributes fall back to Index 0, IndexInRow 0, Status OK, Locked false and
        /// Combined false. The literal child names must match what SearchParam.Serialize and
        /// PinRect.Export write.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            Params = new SearchParam(_searchPinService, xml.Element("SearchParam"));
            // Imports into the existing PinRect instead of replacing it.
            ROI.Import(xml.Element("PinRect"));
            Index = XmlHelper.GetAttributeValue(xml, SegIndex, 0);
            IndexInRow = XmlHelper.GetAttributeValue(xml, SegIndexInRow, 0);
            Status = XmlHelper.GetAttributeValue<PinResult>(xml, SegStatus, PinResult.OK);
            Locked = XmlHelper.GetAttributeValue(xml, SegLocked, false);
            Combined = XmlHelper.GetAttributeValue(xml, SegCombined, false);
        }

        /// <summary>
        /// ErrorMessage and the cached graphics are not copied, and ROI becomes a new PinRect. With
        /// withParams false the copy shares this pin's SearchParam object, so editing one pin's
        /// Params affects both; true uses Params.Copy() instead.
        /// </summary>
        public PinParameter Copy(bool withParams = false)
        {
            PinParameter param = new PinParameter(_searchPinService, Row, Index, IndexInRow);
            param.Row = Row;
            param.Selected = Selected;
            param.ROI = new PinRect(ROI);
            param.Status = Status;
            param.Row = Row;
            param.SpaceName = SpaceName;
            param.Locked = Locked;
            param.Combined = Combined;
            if (withParams)
            {
                param.Params = Params.Copy();
            }
            else
            {
                param.Params = Params;
            }
            return param;
        }
    }
}

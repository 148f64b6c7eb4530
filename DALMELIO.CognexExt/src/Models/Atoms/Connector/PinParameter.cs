/*
 * Describes one inspection pin: a rectangle ROI kept in degrees, its search parameters, a result
 * status and lock and selection flags, along with Cognex graphics built from that ROI for display
 * and editing. ROI is the only source of geometry, and Region, ROIGraphic and LabelGraphic each
 * read it on every get and convert rotation and skew from degrees to radians. The pin belongs to a
 * PinParameterRow, which sets Row, Index and IndexInRow and combines the pins' Status values.
 * Serialize and Deserialize round-trip the ROI, the parameters and the flags through XML. Row is
 * not stored, so whatever loads the pin must assign it.
 */
using System;
using System.Xml.Linq;

using Cognex.VisionPro;

using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.DLSetPin;

namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    public class PinParameter
    {
        #region Public Segments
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
        public const string SegPinName = "Pin";
        #endregion

        #region Private Data Members
        /// <summary>
        /// Cached editable rectangle behind Region, replaced with a new instance whenever its
        /// geometry no longer matches ROI.
        /// </summary>
        private CogRectangleAffine _region = null; // 搜尋框
        /// <summary>
        /// Cached display rectangle behind ROIGraphic, created once and moved to match ROI on each
        /// get.
        /// </summary>
        private CogRectangleAffine _roiGraphic = null; // 搜索框
        private CogGraphicLabel _labelGraphic = null; // Pin的名稱
        #endregion

        #region Public Properties
        public bool Combined { get; set; } = true; // 搜尋結果輸出為一個結果
        public PinRect ROI { get; set; } = new PinRect(10, 10, 3, 3, 0); // ROI
        public SearchParam Params { get; set; } = new SearchParam(); // 搜尋參數

        public PinParameter(PinParameterRow row, int index, int indexInRow)
        {
            Row = row;
            Index = index;
            IndexInRow = indexInRow;
        }
        /// <summary>
        /// Row stays null here until PinParameterRow.Deserialize assigns it. Count reads Row.Count,
        /// so it cannot be used before then.
        /// </summary>
        public PinParameter(XElement xml)
        {
            Deserialize(xml);
        }
        /// <summary>
        /// Derived from Index, so renumbering by the row renames the pin; for example, Index 5
        /// gives Pin5.
        /// </summary>
        public string Name => $"{SegPinName}{Index}";
        public int Index { get; set; }
        public PinParameterRow Row { get; set; }
        public int IndexInRow { get; set; }
        public int Count { get => Row.Count; }
        public bool Selected { get; set; }
        public string SpaceName { get; set; } // 校正空間名稱
        public bool Locked { get; set; }
        public PinResult Status { get; set; }
        public string ErrorMessage { get; set; }
        public CogRectangleAffine Region
        {
            get
            {
                if (_region == null)
                    _region = new CogRectangleAffine();

                // Compares exactly against ROI, with degrees converted to radians; for example, an
                // ROI.Rotation of 90 must equal π/2. Any difference builds a new, fully draggable
                // rectangle instead of updating the old one, so a caller still holding an earlier
                // instance keeps its old geometry.
                if (_region.CenterX != ROI.CenterX ||
                    _region.CenterY != ROI.CenterY ||
                    _region.SideXLength != ROI.Width ||
                    _region.SideYLength != ROI.Height ||
                    _region.Rotation != ROI.Rotation / 180.0 * Math.PI ||
                    _region.Skew != ROI.Skew / 180.0 * Math.PI)
                {
                    _region = new CogRectangleAffine();
                    _region.GraphicDOFEnable = CogRectangleAffineDOFConstants.All;
                    _region.CenterX = ROI.CenterX;
                    _region.CenterY = ROI.CenterY;
                    _region.SideXLength = ROI.Width;
                    _region.SideYLength = ROI.Height;
                    _region.Rotation = ROI.Rotation / 180.0 * Math.PI;
                    _region.Skew = ROI.Skew / 180.0 * Math.PI;
                }
                return _region;
            }
        }
        public CogRectangleAffine ROIGraphic
        {
            get
            {
                // Style and TipText are set only when the rectangle is first created. Position,
                // size, rotation and skew are copied from ROI on every get, and the same instance
                // is returned each time.
                if (_roiGraphic == null)
                {
                    _roiGraphic = new CogRectangleAffine();
                    _roiGraphic.GraphicDOFEnable = CogRectangleAffineDOFConstants.None;
                    _roiGraphic.Color = CogColorConstants.Cyan;
                    _roiGraphic.SelectedColor = CogColorConstants.Blue;
                    _roiGraphic.TipText = Name;
                    _roiGraphic.Interactive = true;
                }
                _roiGraphic.CenterX = ROI.CenterX;
                _roiGraphic.CenterY = ROI.CenterY;
                _roiGraphic.SideXLength = ROI.Width;
                _roiGraphic.SideYLength = ROI.Height;
                _roiGraphic.Rotation = ROI.Rotation / 180.0 * Math.PI;
                _roiGraphic.Skew = ROI.Skew / 180.0 * Math.PI;
                return _roiGraphic;
            }
        }
        public CogGraphicLabel LabelGraphic
        {
            get
            {
                if (_labelGraphic == null)
                {
                    _labelGraphic = new CogGraphicLabel();
                    _labelGraphic.Text = Name;
                    _labelGraphic.GraphicDOFEnable = CogGraphicLabelDOFConstants.None;
                    _labelGraphic.Color = CogColorConstants.Cyan;
                    _labelGraphic.SelectedColor = CogColorConstants.Blue;
                    _labelGraphic.TipText = Name;
                    _labelGraphic.Interactive = true;
                }

                // Places the label at the middle of the rectangle's top edge: the vector (0,
                // -Height/2) is rotated and skewed like the ROI, then added to the center. For
                // example, center (10, 10) with Height 3 and no rotation or skew puts the label at
                // (10, 8.5).
                double x;
                double y;
                CogTransform2DLinear transform = new CogTransform2DLinear() { Rotation = (ROI.Rotation / 180.0) * Math.PI, Skew = (ROI.Skew / 180.0) * Math.PI };
                transform.MapVector(0.0, -ROI.Height / 2.0, out x, out y);
                _labelGraphic.X = ROI.CenterX + x;
                _labelGraphic.Y = ROI.CenterY + y;
                _labelGraphic.Rotation = ROI.Rotation / 180.0 * Math.PI;
                return _labelGraphic;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Writes the search parameters and the ROI as child elements, and the numbering, status
        /// and flags as attributes. Selected, SpaceName, ErrorMessage and Row are not written.
        /// </summary>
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
        /// Expects child elements named after the SearchParam and PinRect types. The ROI is
        /// imported into the existing PinRect instance, and a missing Combined attribute yields
        /// false, unlike the property's default of true.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            Params = new SearchParam(xml.Element(nameof(SearchParam)));
            ROI.Import(xml.Element(nameof(PinRect)));
            Index = XmlHelper.GetAttributeValue(xml, SegIndex, 0);
            IndexInRow = XmlHelper.GetAttributeValue(xml, SegIndexInRow, 0);
            Status = XmlHelper.GetAttributeValue(xml, SegStatus, PinResult.OK);
            Locked = XmlHelper.GetAttributeValue(xml, SegLocked, false);
            Combined = XmlHelper.GetAttributeValue(xml, SegCombined, false);
        }
        /// <summary>
        /// ROI is always duplicated; Params is shared with the source unless withParams is set, so
        /// edits to a shallow copy's search parameters also change the original. Locked and
        /// Combined are carried over.
        /// </summary>
        public PinParameter Copy(bool withParams = false)
        {
            // Selected, Status and SpaceName are copied as well, but ErrorMessage is not. The
            // graphics caches start empty, so the copy builds its own Cognex objects.
            PinParameter pinParameter = new PinParameter(Row, Index, IndexInRow);
            pinParameter.Row = Row;
            pinParameter.Selected = Selected;
            pinParameter.ROI = new PinRect(ROI);
            pinParameter.Status = Status;
            pinParameter.Row = Row;
            pinParameter.SpaceName = SpaceName;
            pinParameter.Locked = Locked;
            pinParameter.Combined = Combined;

            if (withParams)
                pinParameter.Params = Params.Copy();
            else
                pinParameter.Params = Params;

            return pinParameter;
        }
        #endregion
    }
}

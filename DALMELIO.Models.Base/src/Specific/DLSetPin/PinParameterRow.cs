/*
 * Manages one row of pins: Count is the wanted number of pins and Pins is the actual list.
 * UpdatePins brings the list into line by trimming from the end or appending copies of the last
 * pin, then spaces the interior pins evenly between the first and last. Pin Index values are
 * renumbered consecutively from FirstPinIndex, and Status folds the pins' results into one row
 * result. Serialize and Deserialize store the row attributes with each pin nested under a Pins
 * element, and loading sets each pin's Row back to this row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.DLSetPin
{
    public class PinParameterRow
    {
        public const string SegPinParameterRow = "PinParameterRow";
        public const string SegName = "Name";
        public const string SegFirstPinName = "FirstPinName";
        public const string SegFirstPinIndex = "FirstPinIndex";
        public const string SegCount = "Count";
        public const string SegSpacing = "Spacing";
        public const string SegPins = "Pins";
        public const string SegSelected = "Selected";
        public const string SegStatus = "Status";

        public double Spacing { get; set; } = 2;

        public IList<PinParameter> Pins { get; set; } = new List<PinParameter>();

        private bool _selected;
        private ISearchPinExecutor _searchPinService;

        /// <summary>
        /// Starts with no pins and Count 0, so UpdatePins does nothing until Count is set above 0.
        /// </summary>
        public PinParameterRow(ISearchPinExecutor searchPinService, string name, int firstPinIndex)
        {
            _searchPinService = searchPinService;
            Name = name;
            FirstPinIndex = firstPinIndex;
        }

        public PinParameterRow(ISearchPinExecutor searchPinService, XElement xml)
        {
            _searchPinService = searchPinService;
            Deserialize(xml);
        }

        public string Name { get; set; }

        public string FirstPinName { get => string.Format("{0}{1}", PinParameter.SegPinName, FirstPinIndex); }

        public int FirstPinIndex { get; set; }

        public int Count { get; set; }

        public PinParameter FirstPin => Pins.FirstOrDefault();

        public PinParameter LastPin => Pins.LastOrDefault();

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                {
                    return;
                }
                else
                {
                    _selected = value;
                }
            }
        }

        /// <summary>
        /// Yields NG if any pin is NG or NotFound, OK if all pins are OK, otherwise None.
        /// </summary>
        public RowResult Status
        {
            // An empty row yields None, since All is true on an empty list; a mix of OK and None
            // pins also yields None.
            get
            {
                if (Pins.All(x => x.Status == PinResult.None))
                {
                    return RowResult.None;
                }
                else if (Pins.Any(x => x.Status == PinResult.NG || x.Status == PinResult.NotFound))
                {
                    return RowResult.NG;
                }
                else if (Pins.All(x => x.Status == PinResult.OK))
                {
                    return RowResult.OK;
                }
                else
                {
                    return RowResult.None;
                }
            }
        }

        /// <summary>
        /// Selected is not written; the row's pins are nested in list order under a Pins element.
        /// </summary>
        public XElement Serialize()
        {
            XElement xml = new XElement(SegPinParameterRow);
            xml.SetAttributeValue(SegName, Name);
            xml.SetAttributeValue(SegFirstPinIndex, FirstPinIndex);
            xml.SetAttributeValue(SegCount, Count);
            xml.SetAttributeValue(SegSpacing, Spacing);

            var pins = new XElement(SegPins);
            xml.Add(pins);
            foreach (var pin in Pins)
            {
                pins.Add(pin.Serialize());
            }

            return xml;
        }

        /// <summary>
        /// Needs a Pins child element. Pins are rebuilt from it and each gets Row = this, since
        /// PinParameter does not store its row.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            Name = XmlHelper.GetAttributeValue(xml, SegName, string.Empty);
            FirstPinIndex = XmlHelper.GetAttributeValue(xml, SegFirstPinIndex, 0);
            Count = XmlHelper.GetAttributeValue(xml, SegCount, 0);
            Spacing = XmlHelper.GetAttributeValue(xml, SegSpacing, 2.0d);
            Pins.Clear();
            var pins = xml.Element(SegPins);
            foreach (var item in pins.Elements())
            {
                var pin = new PinParameter(_searchPinService, item);
                pin.Row = this;
                Pins.Add(pin);
            }
        }

        /// <summary>
        /// Reconciles Pins with Count. It returns early when they already match, which also skips
        /// renumbering, or when Count is 0, which leaves any existing pins in place.
        /// </summary>
        public void UpdatePins()
        {
            if (Pins.Count == Count)
            {
                //无需更新
                return;
            }

            if (Count == 0)
            {
                return;
            }

            while (Pins.Count > Count)
            {
                Pins.RemoveAt(Pins.Count - 1);
            }

            // A new pin copies the last one, sharing its SearchParam because Copy is called
            // without withParams, or is built fresh in an empty row. It then takes the lowest free
            // Index and IndexInRow.
            while (Pins.Count < Count)
            {
                PinParameter pin = null;
                if (Pins.Count > 0)
                {
                    pin = Pins.Last().Copy();
                }
                else
                {
                    pin = new PinParameter(_searchPinService, this, NewIndex(), NewIndexInRow());
                }

                pin.Index = NewIndex();
                pin.IndexInRow = NewIndexInRow();
                pin.Row = this;

                Pins.Add(pin);
            }

            // Interior centers are placed on the line from the first pin to the last by
            // IndexInRow. For example, first X 10, last X 40 and Count 4 give a spacing of 10, so
            // IndexInRow 1 and 2 land at 20 and 30. Interior pins also take the first pin's size,
            // rotation and skew.
            if (Count > 1)
            {
                var first = FirstPin;
                //线性插值
                var last = LastPin;
                last.ROI = new PinRect(last.ROI);
                var spacingX = (last.ROI.CenterX - first.ROI.CenterX) / (Count - 1);
                var spacingY = (last.ROI.CenterY - first.ROI.CenterY) / (Count - 1);

                for (int i = 1; i < Pins.Count - 1; i++)//第一个和最后一个不变
                {
                    PinParameter pin = Pins[i];
                    pin.ROI.CenterX = first.ROI.CenterX + spacingX * pin.IndexInRow;
                    pin.ROI.CenterY = first.ROI.CenterY + spacingY * pin.IndexInRow;

                    //size
                    pin.ROI.Width = first.ROI.Width;
                    pin.ROI.Height = first.ROI.Height;
                    pin.ROI.Rotation = first.ROI.Rotation;
                    pin.ROI.Skew = first.ROI.Skew;
                }
            }

            // Clearing every Index to -1 first lets NewIndex hand out FirstPinIndex, FirstPinIndex
            // + 1 and so on in list order, for example 5, 6, 7 for FirstPinIndex 5, without
            // colliding with old numbers.
            foreach (var item in Pins)
            {
                item.Index = -1;
            }

            foreach (var item in Pins)
            {
                item.Index = NewIndex();
            }
        }

        public void UpdatePinNames()
        {
            foreach (var item in Pins)
            {
                item.Index = -1;
            }

            foreach (var item in Pins)
            {
                item.Index = NewIndex();
            }
        }

        public void SetRowAndPinsSelection(bool selected)
        {
            foreach (var item in Pins)
            {
                item.Selected = selected;
            }
            Selected = selected;
        }

        /// <summary>
        /// Copies each pin with its own SearchParam copy and points it at the new row. Spacing and
        /// Selected are not carried over, so the new row has Spacing 2.
        /// </summary>
        public PinParameterRow Copy()
        {
            var newRow = new PinParameterRow(_searchPinService, Name, FirstPinIndex);
            newRow.Count = Count;
            foreach (var item in Pins)
            {
                var newPin = item.Copy(true);
                newPin.Row = newRow;
                newRow.Pins.Add(newPin);
            }
            return newRow;
        }

        /// <summary>
        /// Returns the lowest Index at or above FirstPinIndex that no pin uses.
        /// </summary>
        private int NewIndex()
        {
            var index = FirstPinIndex;
            while (Pins.Any(x => x.Index == index))
            {
                index++;
            }
            return index;
        }

        /// <summary>
        /// Returns the lowest unused IndexInRow counting from 0, so it fills gaps: pins at 0 and 2
        /// give 1.
        /// </summary>
        private int NewIndexInRow()
        {
            var indexInRow = 0;
            while (Pins.Any(x => x.IndexInRow == indexInRow))
            {
                indexInRow++;
            }
            return indexInRow;
        }
    }
}

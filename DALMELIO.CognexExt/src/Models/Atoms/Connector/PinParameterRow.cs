/*
 * Groups pins into a row that owns their numbering, their target count and their combined result.
 * Count is the wanted number of pins. UpdatePins grows or trims Pins to that number, spreads the
 * inner pins evenly between the first and last, and renumbers Index from FirstPinIndex so pin
 * names follow list order. Each pin points back to its row through Row, which Deserialize,
 * UpdatePins and Copy reassign. Serialize nests each pin's XML inside a Pins element, and
 * Deserialize rebuilds the list from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.DLSetPin;

namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    public class PinParameterRow
    {
        #region Public Segments
        public const string SegPinParameterRow = "PinParameterRow";
        public const string SegName = "Name";
        public const string SegFirstPinName = "FirstPinName";
        public const string SegFirstPinIndex = "FirstPinIndex";
        public const string SegCount = "Count";
        public const string SegSpacing = "Spacing";
        public const string SegPins = "Pins";
        public const string SegSelected = "Selected";
        public const string SegStatus = "Status";
        #endregion

        #region Private Data Member
        private bool _selected;
        #endregion

        #region Public Properties
        public double Spacing { get; set; } = 2.0;
        public IList<PinParameter> Pins { get; set; } = new List<PinParameter>();
        public PinParameterRow(string name, int firstPinIndex)
        {
            Name = name;
            FirstPinIndex = firstPinIndex;
        }
        public PinParameterRow(XElement xml)
        {
            Deserialize(xml);
        }
        public string Name { get; set; }
        public string FirstPinName => $"{PinParameter.SegPinName}{FirstPinIndex}";
        public int FirstPinIndex { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// FirstPin and LastPin are null when the row has no pins.
        /// </summary>
        public PinParameter FirstPin => Pins.FirstOrDefault();
        public PinParameter LastPin => Pins.LastOrDefault();
        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value)
                    return;

                _selected = value;
            }
        }
        public RowResult Status
        {
            get
            {
                var pins = Pins;
                // An empty row also reports None, because All is true when there are no pins.
                if (pins.All(x => x.Status == PinResult.None))
                    return RowResult.None;

                // Any failed or missing pin makes the whole row NG, all passed pins make it OK;
                // every other mix of states reports None.
                if (pins.Any(x => x.Status == PinResult.NG || x.Status == PinResult.NotFound))
                    return RowResult.NG;

                if (pins.All(x => x.Status == PinResult.OK))
                    return RowResult.OK;

                return RowResult.None;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Selected and the computed Status are not written, so they are lost on reload.
        /// </summary>
        public XElement Serialize()
        {
            XElement xml = new XElement(SegPinParameterRow);
            xml.SetAttributeValue(SegName, Name);
            xml.SetAttributeValue(SegFirstPinIndex, FirstPinIndex);
            xml.SetAttributeValue(SegCount, Count);
            xml.SetAttributeValue(SegSpacing, Spacing);

            XElement pins = new XElement(SegPins);
            xml.Add(pins);

            foreach (var pin in Pins)
            {
                pins.Add(pin.Serialize());
            }
            return xml;
        }
        public void Deserialize(XElement xml)
        {
            Name = XmlHelper.GetAttributeValue(xml, SegName, string.Empty);
            FirstPinIndex = XmlHelper.GetAttributeValue(xml, SegFirstPinIndex, 0);
            Count = XmlHelper.GetAttributeValue(xml, SegCount, 0);
            Spacing = XmlHelper.GetAttributeValue(xml, SegSpacing, 2.0);
            Pins.Clear();
            // Replaces the current pins, and the Pins element must be present. Each loaded pin
            // gets Row set here because PinParameter's XML constructor leaves it null.
            foreach (XElement pinXml in xml.Element(SegPins).Elements())
            {
                PinParameter pinParameter = new PinParameter(pinXml);
                pinParameter.Row = this;
                Pins.Add(pinParameter);
            }
        }
        public void UpdatePins()
        {
            // Nothing changes when the list already holds Count pins or when Count is 0, so a
            // Count of 0 keeps the existing pins rather than clearing them.
            if (Pins.Count == Count)
                return;

            if (Count == 0)
            {
                return;
            }

            // Trims from the end, so the pins that remain keep their IndexInRow values.
            while (Pins.Count > Count)
                Pins.RemoveAt(Pins.Count - 1);

            while (Pins.Count < Count)
            {
                PinParameter newPin = null;
                // A new pin copies the current last pin, sharing its Params but getting its own
                // ROI, or starts from the default ROI when the row is empty. Each new pin then
                // takes the lowest free Index and IndexInRow.
                if (Pins.Count > 0)
                {
                    newPin = Pins.Last().Copy();
                }
                else
                {
                    newPin = new PinParameter(this, NewIndex(), NewIndexInRow());
                }
                newPin.Index = NewIndex();
                newPin.IndexInRow = NewIndexInRow();
                newPin.Row = this;

                Pins.Add(newPin);
            }

            if (Count > 1)
            {
                var firstPin = FirstPin;
                var lastPin = LastPin;
                lastPin.ROI = new PinRect(lastPin.ROI);
                // Inner pins are placed at the first pin's center plus the step times IndexInRow,
                // taking size, rotation and skew from the first pin; the first and last pins stay
                // where they are. For example, growing from two pins at X 10 and 40 to four
                // appends copies at 40 with IndexInRow 2 and 3, so the step is 30 / 3 = 10 and the
                // inner pins move to 20 and 30.
                double segX = (lastPin.ROI.CenterX - firstPin.ROI.CenterX) / (Count - 1);
                double segY = (lastPin.ROI.CenterY - firstPin.ROI.CenterY) / (Count - 1);
                for (int i = 1; i < Pins.Count - 1; i++)
                {
                    var pin = Pins[i];
                    pin.ROI.CenterX = firstPin.ROI.CenterX + (segX * pin.IndexInRow);
                    pin.ROI.CenterY = firstPin.ROI.CenterY + (segY * pin.IndexInRow);
                    pin.ROI.Width = firstPin.ROI.Width;
                    pin.ROI.Height = firstPin.ROI.Height;
                    pin.ROI.Rotation = firstPin.ROI.Rotation;
                    pin.ROI.Skew = firstPin.ROI.Skew;
                }
            }



            // Setting every Index to -1 first keeps old numbers from blocking lower ones, so
            // NewIndex hands out consecutive values in list order; for example, three pins with
            // FirstPinIndex 5 become 5, 6 and 7.
            foreach (var pin in Pins)
                pin.Index = -1;

            foreach (var pin in Pins)
                pin.Index = NewIndex();
        }
        /// <summary>
        /// Renumbers Index, and so Name, the same way UpdatePins finishes, without resizing or
        /// moving any pins.
        /// </summary>
        public void UpdatePinNames()
        {
            foreach (var pin in Pins)
                pin.Index = -1;

            foreach (var pin in Pins)
                pin.Index = NewIndex();
        }
        /// <summary>
        /// Sets the pins first and then the row flag, which has no side effects beyond storing the
        /// value.
        /// </summary>
        public void SetRowAndPinsSelection(bool selected)
        {
            foreach (var pin in Pins)
                pin.Selected = selected;

            Selected = selected;
        }
        /// <summary>
        /// Each pin is copied with its own Params and pointed at the new row. Spacing and Selected
        /// are not carried over, so Spacing takes its default of 2.0.
        /// </summary>
        public PinParameterRow Copy()
        {
            PinParameterRow newRow = new PinParameterRow(Name, FirstPinIndex);
            newRow.Count = Count;
            foreach (var pin in Pins)
            {
                var newPin = pin.Copy(withParams: true);
                newPin.Row = newRow;
                newRow.Pins.Add(newPin);
            }
            return newRow;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns the smallest value not below FirstPinIndex that no pin in the list uses.
        /// </summary>
        private int NewIndex()
        {
            var index = FirstPinIndex;
            while (Pins.Any(x => x.Index == index))
                index++;
            return index;
        }
        /// <summary>
        /// Returns the smallest non-negative IndexInRow that no pin in the list uses; a pin not yet
        /// added to Pins is not counted.
        /// </summary>
        private int NewIndexInRow()
        {
            int i = 0;
            while (Pins.Any(x => x.IndexInRow == i))
                i++;
            return i;
        }
        #endregion
    }
}

/*
 * Holds per-pin measurement data for a connector and round-trips it through XML. A ConnectorData
 * owns a list of PinData, and each PinData owns an X and a Y SinglePinData. Each SinglePinData
 * keeps a back-reference to its PinData so its pass/fail check can read the pin's tolerance mode.
 * Serialize nests the levels as ConnectorData, Pins, PinData, X or Y, then SinglePinData, and the
 * Deserialize methods walk the same shape. Clone copies the whole tree and points each copied axis
 * at its copied pin rather than at the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector
{
    /// <summary>
    /// SinglePinData
    /// </summary>
    [Serializable]
    public class SinglePinData : ISinglePinData,ICloneable
    {
        /// <summary>
        /// Attribute and element names shared by Serialize and Deserialize. Renaming one means XML
        /// written under the old name is no longer read back.
        /// </summary>
        public const string SegSinglePinData = "SinglePinData";
        public const string SegStandard = "Standard";
        public const string SegRawValue = "RawValue";
        public const string SegCompensation = "Compensation";
        public const string SegCompensatedValue = "CompensatedValue";
        public const string SegValue = "Value";
        public const string SegResultValue = "ResultValue";
        public const string SegTolerance = "Tolerance";
        public const string SegInUse = "InUse";
        public const string SegDecimalPlaces = "DecimalPlaces";

        /// <summary>
        /// Stored and serialized as an opaque string; nothing in this class parses or applies it.
        /// </summary>
        public string Compensation { get; set; } = "1,0";
        /// <summary>
        /// These initializers only take effect through the IPinData constructor. Deserialize falls
        /// back to false for InUse and 0 for DecimalPlaces when the attributes are missing.
        /// </summary>
        public bool InUse { get; set; } = true;
        public uint DecimalPlaces { get; set; } = 3;

        /// <summary>
        /// PinData uses this constructor to create axes that already point back to their owner.
        /// </summary>
        public SinglePinData(IPinData pinData)
        {
            PinData = pinData;
        }

        /// <summary>
        /// Leaves PinData null, so the caller must assign it before Result is read with InUse true.
        /// PinData.Deserialize does this right after construction.
        /// </summary>
        public SinglePinData(XElement xml)
        {
            Deserialize(xml);
        }

        #region ISinglePinData implementation.
        public double Standard { get; set; }
        public double RawValue { get; set; }
        public double CompensatedValue { get; set; }
        /// <summary>
        /// Rounded to DecimalPlaces. For example, CompensatedValue 10.1234, Standard 10.0 and 3
        /// places give 0.123.
        /// </summary>
        public double Diff => Math.Round(CompensatedValue - Standard, (int)DecimalPlaces);
        public double Tolerance { get; set; }
        public double ResultValue { get; set; }
        public bool Result
        {
            get
            {
                // A disabled axis always passes. Otherwise a NaN ResultValue fails, and a value
                // passes when it lies within plus or minus Tolerance inclusive. With Tolerance
                // 0.05, -0.05 and 0.03 pass and 0.051 fails. Both tolerance-mode branches apply
                // that same range.
                if (!InUse) return true;
                if (PinData.ToleranceMode == ConnectorToleranceMode.Absolute) return !double.IsNaN(this.ResultValue) && Math.Abs(this.ResultValue) <= Tolerance;
                else return !double.IsNaN(this.ResultValue) && this.ResultValue >= -Tolerance && this.ResultValue <= Tolerance;
            }
        }
        public IPinData PinData { get; set; }
        #endregion
        #region ICloneable
        public XElement Serialize()
        {
            XElement xe = new XElement(SegSinglePinData);
            xe.SetAttributeValue(SegStandard, Standard);
            xe.SetAttributeValue(SegRawValue, RawValue);
            xe.SetAttributeValue(SegCompensation, Compensation);
            xe.SetAttributeValue(SegCompensatedValue, CompensatedValue);
            // The compensated value is written twice, under both CompensatedValue and Value.
            xe.SetAttributeValue(SegValue, CompensatedValue);

            xe.SetAttributeValue(SegResultValue, ResultValue);
            xe.SetAttributeValue(SegTolerance, Tolerance);
            xe.SetAttributeValue(SegInUse, InUse);
            xe.SetAttributeValue(SegDecimalPlaces, DecimalPlaces);
            return xe;
        }

        public void Deserialize(XElement xml)
        {
            Standard = XmlHelper.GetAttributeValue(xml, SegStandard, 0d);
            RawValue = XmlHelper.GetAttributeValue(xml, SegRawValue, 0d);
            // A missing Compensation attribute yields null, not the initializer's string.
            Compensation = XmlHelper.GetAttributeValue(xml, SegCompensation, (string)null);
            CompensatedValue = XmlHelper.GetAttributeValue(xml, SegCompensatedValue, 0d);
            // Value is read after CompensatedValue, so Value wins when both exist. A missing Value
            // attribute resets CompensatedValue to 0.
            CompensatedValue = XmlHelper.GetAttributeValue(xml, SegValue, 0d);
            ResultValue = XmlHelper.GetAttributeValue(xml, SegResultValue, 0d);
            Tolerance = XmlHelper.GetAttributeValue(xml, SegTolerance, 0d);
            InUse = XmlHelper.GetAttributeValue(xml, SegInUse, false);
            DecimalPlaces = XmlHelper.GetAttributeValue(xml, SegDecimalPlaces, 0u);
        }

        public object Clone()
        {
            // The copy keeps the same PinData owner as the original. PinData.Clone re-points it
            // afterwards.
            return new SinglePinData(PinData)
            {
                Standard = this.Standard,
                InUse = this.InUse,
                RawValue = this.RawValue,
                CompensatedValue = this.CompensatedValue,
                Tolerance = this.Tolerance,
                Compensation = this.Compensation,
                ResultValue = this.ResultValue,
                DecimalPlaces = this.DecimalPlaces,
            };
        }

        #endregion
    }

    /// <summary>
    /// PinData
    /// </summary>
    [Serializable]
    public class PinData : IPinData, ICloneable
    {
        #region Private fields.

        /// <summary>
        /// Backing field so the CalcFunc setter can compare old and new values.
        /// </summary>
        private ConnectorCalcFunc _calcFunc;
        private IICogGraphic _roiGraphic;

        #endregion

        #region Ctor.

        /// <summary>
        /// Creates both axes up front so Result, Serialize and ConnectorData.Result can dereference
        /// X and Y.
        /// </summary>
        public PinData()
        {
            X = new SinglePinData(this);
            Y = new SinglePinData(this);
        }

        /// <summary>
        /// X and Y are created inside Deserialize, not here.
        /// </summary>
        public PinData(XElement xml)
        {
            Deserialize(xml);
        }

        #endregion

        #region Public serialization segments.

        public const string SegPinData    = "PinData";
        public const string SegName       = "Name";
        public const string SegIndex      = "Index";
        public const string SegX          = "X";
        public const string SegY          = "Y";
        public const string SegCalcFunc   = "CalcFunc";
        public const string SegIsAvailable= "IsAvailable";
        public const string SegPin        = "Pin";
        public const string SegToleranceMode = "ToleranceMode";
        public const string SegProcessTime   = "ProcessTime";

        #endregion

        #region IPinData implementation.

        /// <summary>
        /// Derived from Index and never serialized. Index 3 gives "Pin3".
        /// </summary>
        public string Name => $"{SegPin}{Index}";
        public int Index { get; set; }
        public ISinglePinData X { get; set; }
        public ISinglePinData Y { get; set; }
        public ConnectorCalcFunc CalcFunc
        {
            get => _calcFunc;
            set
            {
                // Assigning the same value returns early, so the tolerance copy only happens on an
                // actual change to Distance.
                if (_calcFunc == value) return;
                _calcFunc = value;
                if (value == ConnectorCalcFunc.Distance && X != null && Y != null)
                {
                    // In Distance mode Y takes X's tolerance, overwriting Y's own value.
                    Y.Tolerance = X.Tolerance;
                }
            }
        }
        public bool IsAvailable { get; set; }
        public string ErrorMessage { get; set; }
        public double ProcessTime { get; set; }
        public ConnectorToleranceMode ToleranceMode { get; set; }
        public IICogGraphic ROIGraphic
        {
            get
            {
                var cogService = ServiceManager.Instance.GetService<ICogService>();

                if (cogService == null) return null;

                // Each read passes the previously cached graphic to the Cog service and caches
                // whatever it returns. Without the service the getter returns null and leaves the
                // cache unchanged.
                _roiGraphic = cogService.CreateConnectorROI(_roiGraphic, this);
                return _roiGraphic;
            }
        }

        #endregion

        #region ICloneable implementation.

        public XElement Serialize()
        {
            XElement xe = new XElement(SegPinData);
            xe.SetAttributeValue(SegIndex, Index);
            // Each axis is wrapped in its own X or Y element, which Deserialize unwraps.
            xe.Add(new XElement(SegX, X.Serialize()));
            xe.Add(new XElement(SegY, Y.Serialize()));
            // Name and ErrorMessage are not written; Name is rebuilt from Index.
            xe.SetAttributeValue(SegCalcFunc, this._calcFunc);
            xe.SetAttributeValue(SegIsAvailable, IsAvailable);
            xe.SetAttributeValue(SegToleranceMode, ToleranceMode);
            xe.SetAttributeValue(SegProcessTime, ProcessTime);
            return xe;
        }

        public void Deserialize(XElement xml)
        {
            Index = XmlHelper.GetAttributeValue(xml, SegIndex, 0);

            // The X and Y elements, each with a SinglePinData child, are required. A missing one
            // makes the chained Element call throw NullReferenceException.
            X = new SinglePinData(xml.Element(SegX).Element(SinglePinData.SegSinglePinData));
            X.PinData = this;

            Y = new SinglePinData(xml.Element(SegY).Element(SinglePinData.SegSinglePinData));
            Y.PinData = this;

            // Applied after X and Y are loaded. A stored Distance that differs from the current
            // value therefore copies X's tolerance onto Y. A missing attribute yields XY.
            CalcFunc = XmlHelper.GetAttributeValue(xml, SegCalcFunc, ConnectorCalcFunc.XY);
            IsAvailable = XmlHelper.GetAttributeValue(xml, SegIsAvailable, false);
            ToleranceMode = XmlHelper.GetAttributeValue(xml, SegToleranceMode, ConnectorToleranceMode.Absolute);
            ProcessTime = XmlHelper.GetAttributeValue(xml, SegProcessTime, 0d);
        }

        public object Clone()
        {
            // The default constructor's axes are replaced by the cloned ones. CalcFunc is assigned
            // after them, so the same Distance tolerance copy can apply.
            PinData clone = new PinData()
            {
                Index = this.Index,
                X = (this.X as ICloneable).Clone() as ISinglePinData,
                Y = (this.Y as ICloneable).Clone() as ISinglePinData,
                CalcFunc = this._calcFunc,
                IsAvailable = this.IsAvailable,
                ToleranceMode = this.ToleranceMode,
                ProcessTime = ProcessTime
            };
            // Until these lines run, the cloned axes still point at the original pin.
            clone.X.PinData = clone;
            clone.Y.PinData = clone;
            return clone;
        }
        #endregion
    }

    /// <summary>
    /// ConnectorData.
    /// </summary>
    public class ConnectorData : IConnectorData, ICloneable
    {
        #region IConnectorData implementation.

        public List<IPinData> Pins { get; set; } = new List<IPinData>();
        public uint DecimalDigits { get; set; } = 3;
        public bool Result
        {
            get
            {
                // An empty pin list yields true. Every pin needs non-null X and Y; a pin fails
                // when either axis fails or IsAvailable is false.
                return Pins.All(x => x.X.Result && x.Y.Result && x.IsAvailable);
            }
        }
        public object Clone()
        {
            ConnectorData clone = new ConnectorData();
            clone.DecimalDigits = this.DecimalDigits;

            List<IPinData> list = new List<IPinData>();
            // Each pin is cast to PinData, so any other IPinData implementation in the list throws
            // InvalidCastException.
            foreach (PinData item in this.Pins)
            {
                var cloneItem = item.Clone() as IPinData;
                list.Add(cloneItem);
            }
            clone.Pins = list;
            return clone;
        }
        #endregion

        #region Serialization.

        /// <summary>
        /// Serialization segments.
        /// </summary>
        public const string SegConnectorData = "ConnectorData";
        public const string SegPins = "Pins";
        public const string SegDecimalDigits = "DecimalDigits";

        /// <summary>
        /// Serialize.
        /// </summary>
        /// <returns></returns>
        public XElement Serialize()
        {
            XElement xe = new XElement(SegConnectorData);
            // Pins are nested inside a separate Pins element, which Deserialize looks up by name.
            xe.SetAttributeValue(SegDecimalDigits, DecimalDigits);
            XElement xePins = new XElement(SegPins);
            xe.Add(xePins);
            foreach (var item in Pins)
            {
                xePins.Add(item.Serialize());
            }
            return xe;
        }

        /// <summary>
        /// Deserialize.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            // A missing DecimalDigits becomes 0 rather than the initializer's 3. Without a Pins
            // element the current pins are kept. With one, they are replaced and every child
            // element is parsed as a PinData whatever its name.
            DecimalDigits = XmlHelper.GetAttributeValue(xml, SegDecimalDigits, 0u);
            var xe = xml.Element(SegPins);
            if (xe != null)
            {
                Pins.Clear();
                foreach (var item in xe.Elements())
                {
                    PinData pinData = new PinData();
                    pinData.Deserialize(item);
                    Pins.Add(pinData);
                }
            }
        }

        /// <summary>
        /// 初始化测试点。
        /// </summary>
        public void InitializePins(int count)
        {
            // A matching count keeps the existing pins and their data untouched. Otherwise the
            // list is rebuilt with fresh pins numbered from 1, so count 4 gives Pin1 to Pin4. A
            // count of zero or less leaves the list empty.
            if (Pins.Count == count) return;
            Pins.Clear();
            for (int i = 0; i < count; i++)
            {
                PinData pinData = new PinData();
                pinData.Index = i + 1;
                Pins.Add(pinData);
            }
        }

        #endregion
    }

}

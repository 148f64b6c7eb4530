using System.Collections.Generic;
using DALMELIO.Core;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// The measured pins of one connector; Result is true when every pin passes.
    /// </summary>
    public interface IConnectorData : ISerialize
    {
        List<IPinData> Pins { get; set; }

        uint DecimalDigits { get; set; }

        bool Result { get; }

        /// <summary>Replaces the pins with the given number of new ones.</summary>
        void InitializePins(int count);
    }

    /// <summary>
    /// One pin: its X and Y measurement and how its position is judged.
    /// </summary>
    public interface IPinData : ISerialize
    {
        string Name { get; }

        int Index { get; set; }

        ISinglePinData X { get; set; }

        ISinglePinData Y { get; set; }

        ConnectorCalcFunc CalcFunc { get; set; }

        ConnectorToleranceMode ToleranceMode { get; set; }

        bool IsAvailable { get; set; }

        string ErrorMessage { get; set; }

        double ProcessTime { get; set; }

        /// <summary>
        /// The pin's region drawn for display.
        /// </summary>
        IICogGraphic ROIGraphic { get; }
    }

    /// <summary>
    /// One axis of a pin: the standard, the measured and compensated values, and the tolerance.
    /// </summary>
    public interface ISinglePinData : ISerialize
    {
        IPinData PinData { get; set; }

        double Standard { get; set; }

        double RawValue { get; set; }

        string Compensation { get; set; }

        double CompensatedValue { get; set; }

        double Diff { get; }

        double Tolerance { get; set; }

        double ResultValue { get; set; }

        bool Result { get; }

        bool InUse { get; set; }

        uint DecimalPlaces { get; set; }
    }

    /// <summary>
    /// Connector data together with the records it was measured from.
    /// </summary>
    public interface IMergedConnectorData
    {
        IConnectorData Data { get; set; }
    }
}

using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector
{
    /// <summary>
    /// Connector data of a pin search together with the records it was found on.
    /// </summary>
    public class MergedConnectorData : IMergedConnectorData
    {
        public IConnectorData Data { get; set; }

        public List<RecordAndPinNames> Records { get; } = new List<RecordAndPinNames>();
    }

    /// <summary>
    /// A result record of a pin search and the names of the pins drawn on it.
    /// </summary>
    public class RecordAndPinNames
    {
        public string RecordName { get; set; }

        public IICogRecord Record { get; set; }

        public List<string> PinNames { get; set; }
    }
}

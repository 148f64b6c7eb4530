using System;

namespace DALMELIO.ProcessBridge
{
    /// <summary>
    /// One command or reply passed between the VP program and a client; Data crosses the process
    /// boundary with its own type (an int handle stays an int).
    /// </summary>
    [Serializable]
    public class CommunicationData
    {
        public CommunicationData(CommunicationDataType dataType, object data)
        {
            DataType = dataType;
            Data = data;
        }

        public CommunicationDataType DataType { get; set; }

        public object Data { get; set; }
    }
}

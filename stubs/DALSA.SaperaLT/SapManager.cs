// Stand-in for the frame-grabber maker's .NET SDK (DALSA.SaperaLT.SapClassBasic): the manager that
// lists servers (one per camera or board) and their resources, written from DALMELIO.Dalsa's calls.
// No Sapera server is installed here, so the manager lists none and every server index is out of
// range: no resources, empty names, not accessible.
namespace DALSA.SaperaLT.SapClassBasic
{
    public class SapManagerBase
    {
        public enum ResourceType { Acq, AcqDevice }

        public enum StatusMode { Popup, Log }

        /// <summary>Where the SDK reports its errors.</summary>
        public static StatusMode DisplayStatusMode { get; set; } = StatusMode.Popup;

        public static int GetServerCount()
        {
            return 0;
        }

        public static int GetResourceCount(int serverIndex, ResourceType resourceType)
        {
            return 0;
        }

        public static string GetServerName(int serverIndex)
        {
            return string.Empty;
        }

        public static string GetSerialNumber(int serverIndex)
        {
            return string.Empty;
        }

        public static bool IsServerAccessible(int serverIndex)
        {
            return false;
        }
    }

    public class SapManager : SapManagerBase
    {
    }

    /// <summary>A server name with the index of a resource on it.</summary>
    public class SapLocation
    {
        public SapLocation(string serverName, int resourceIndex)
        {
            ServerName = serverName;
            ResourceIndex = resourceIndex;
        }

        public string ServerName { get; }

        public int ResourceIndex { get; }
    }
}

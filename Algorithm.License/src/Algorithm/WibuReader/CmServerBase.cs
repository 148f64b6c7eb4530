/*
 * Holds a server address. The exact string "local" marks the local machine and any other value
 * counts as remote; the copy constructor takes only the address.
 */
namespace Algorithm.WibuReader
{
    public class CmServerBase
    {
        private string _ipAddress;
        public string IpAddress { get => _ipAddress; }
        
        public bool IsRemote => _ipAddress != "local";

        public CmServerBase(string ipAddress)
        {
            _ipAddress = ipAddress;
        }

        public CmServerBase(CmServerBase cmServerBase)
        {
            _ipAddress = cmServerBase.IpAddress;
        }
    }
}

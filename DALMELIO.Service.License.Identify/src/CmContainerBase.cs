/*
 * Holds a container's mask, serial and server, which are set only by the constructors, and gives
 * the pair as text in "mask-serial" form.
 */
using Algorithm.WibuReader;

namespace DALMELIO.Service.License.Identify
{
    /// <summary>
    /// Mask and serial identify a container and are written as "mask-serial", for example
    /// "3-1234567".
    /// </summary>
    public class CmContainerBase
    {
        protected ushort _mask;
        protected uint _serial;
        protected CmServer _server;

        public uint Serial
        {
            get { return _serial; }
        }

        public ushort Mask
        {
            get { return _mask; }
        }

        public CmServer Server
        {
            get { return _server; }
        }
        /// <summary>
        /// mask与serial均为0时为true
        /// </summary>
        public bool CreateAutomatically
        {
            get
            {
                // Both values must be zero, so 0-5 gives false.
                return (_mask == 0 && _serial == 0);
            }
        }
        public CmContainerBase(ushort mask, uint serial, CmServer server)
        {
            _mask = mask;
            _serial = serial;
            _server = server;
        }
        /// <summary>
        /// Copies the three values through the source's properties, so a null source throws
        /// NullReferenceException.
        /// </summary>
        public CmContainerBase(CmContainerBase cmContainerBase)
        {
            _mask = cmContainerBase.Mask;
            _serial = cmContainerBase.Serial;
            _server = cmContainerBase.Server;
        }

        public override string ToString()
        {
            // Both numbers are written in decimal with no padding, so mask 3 and serial 1234567
            // give "3-1234567".
            return string.Format("{0}-{1}", _mask, _serial);
        }
    }
}

using System;
using Algorithm.WibuReader;

namespace DALMELIO.Service.License.Identify
{
    public class CmContainer:CmContainerBase
    {
        private string _cmActId;
        private Version _version;
        private string _containerName;

        /// <summary>
        /// Container Version
        /// </summary>
        public string Version
        {
            // The minor version is padded to two digits, so 3.5 shows as "3.05"; a null _version
            // throws here.
            get { return string.Format("{0}.{1:00}", _version.Major, _version.Minor); }
        }

        /// <summary>
        /// Cmact Id
        /// </summary>
        public string CmActId
        {
            get { return _cmActId; }
        }

        /// <summary>
        /// Container Name
        /// </summary>
        public string ContainerName
        {
            get { return _containerName; }
        }

        /// <summary>
        /// Container Object
        /// </summary>
        /// <param name="mask">Mask</param>
        /// <param name="serial">Serial</param>
        /// <param name="server">Server</param>
        /// <param name="version">Version</param>
        /// <param name="cmActId">CmActId</param>
        /// <param name="name">container name</param>
        public CmContainer(ushort mask, uint serial, CmServer server, Version version, string cmActId, string name) : base(mask, serial, server)
        {
            _version = version;
            _cmActId = cmActId;
            _containerName = name;
        }

        /// <summary>
        /// Create CmContainer
        /// </summary>
        /// <param name="cmContainerBase">CmContainerBase</param>
        /// <param name="version">Version</param>
        /// <param name="cmActId">CmActId</param>
        /// <param name="name">name</param>
        public CmContainer(CmContainerBase cmContainerBase, Version version, string cmActId, string name) : base(cmContainerBase)
        {
            _version = version;
            _cmActId = cmActId;
            _containerName = name;
        }
        /// <summary>
        /// Placeholder containers skip the container version check. Real containers need version
        /// 3.0 or later, and a null version fails, and the server must also meet its requirement.
        /// Either failing returns false.
        /// </summary>
        public bool HasRequiredVersion()
        {
            if (CreateAutomatically)
                return Server.HasRequiredVersion();
            if (_version == null)
                return false;
            var version = new Version(3, 0);
            var compareValue = _version.CompareTo(version);
            if (compareValue < 0)
                return false;
            return Server.HasRequiredVersion();
        }
    }
}

using System;

namespace Algorithm.WibuReader
{
    /// <summary>
    /// Identifies a container by mask and serial. Both at zero means "pick a container
    /// automatically".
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
        public ushort Mask  //加密锁掩码
        {
            get { return _mask; }
        }
        public CmServer Server
        {
            get { return _server; }
        }
        /// <summary>
        /// 自动绑定加密锁
        /// </summary>
        public bool CreateAutomatically
        {
            // True only when neither mask nor serial has been set.
            get { return _mask == 0 && _serial == 0; }
        }
        public CmContainerBase(ushort mask, uint serial, CmServer server)
        {
            _mask = mask;
            _serial = serial;
            _server = server;
        }
        public CmContainerBase(CmContainerBase cmContainerBase)
        {
            _mask = cmContainerBase.Mask;
            _serial = cmContainerBase.Serial;
            _server = cmContainerBase.Server;
        }
        public override string ToString()
        {
            return string.Format("Mask = {0} Serial = {1}", _mask, _serial);
        }
    }

    public class CmContainer : CmContainerBase
    {
        string cmActId;

        Version version;

        string containerName;
        public string Version
        {
            // Throws if the version is null. HasRequiredVersion guards against that, but this
            // getter does not.
            get { return string.Format("{0}.{1}", this.version.Major, this.version.Minor); }
        }
        public string CmActId
        {
            get { return cmActId; }
        }
        public string ContainerName
        {
            get { return containerName; }
        }

        public CmContainer(ushort mask, uint serial, CmServer server, Version version, string cmActId, string name) : base(mask, serial, server)
        {
            this.version = version;
            this.cmActId = cmActId;
            this.containerName = name;
        }
        public CmContainer(CmContainerBase cmContainerBase, Version version, string cmActId, string name) : base(cmContainerBase)
        {
            this.version = version;
            this.cmActId = cmActId;
            this.containerName = name;
        }
        /// <summary>
        /// Automatic containers skip the local version check and defer to the server. Otherwise the
        /// version must be at least 2.40, and the server must also pass.
        /// </summary>
        public bool HasRequiredVersion()
        {
            if (CreateAutomatically)
            {
                return Server.HasRequiredVersion();
            }
            // An unknown container version fails the check before any comparison is made.
            if (this.version == null)
            {
                return false;
            }
            Version requiredVersion = new Version("2.40");
            int compareResult = this.version.CompareTo(requiredVersion);
            if (compareResult < 0)
            {
                return false;
            }

            return Server.HasRequiredVersion();
        }
    }
}

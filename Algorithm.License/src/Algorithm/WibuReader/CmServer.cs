/*
 * Server descriptor that adds a runtime version to the inherited address, and checks that version
 * against a fixed minimum.
 */
using System;

namespace Algorithm.WibuReader
{
    public class CmServer: CmServerBase
    {
        private Version _version;
        
        public Version Version
        { 
            get => _version; 
        }
        
        public CmServer(string ipAddress, Version version) : base(ipAddress)
        {
            _version = version;
        }

        public CmServer(CmServerBase cmServerBase, Version version) : base(cmServerBase)
        {
            _version = version;
        }

        /// <summary>
        /// 检查CodeMeter软件版本是否满足最低版本要求
        /// </summary>
        /// <returns></returns>
        public bool HasRequiredVersion()
        {
            if (_version == null)
            {
                return false;
            }

            // 最低版本要求5.00a
            Version version = new Version("5.0.0.15562");

            // CompareTo treats missing build or revision parts as lower, so a version of 5.0 with
            // no build number falls below the minimum; a null version also fails.
            int compRes = _version.CompareTo(version);

            // 如果小于 返回-1，正好 返回0，大于 1
            if (compRes < 0)
            {
                return false;
            }
            return true;
        }
    }
}

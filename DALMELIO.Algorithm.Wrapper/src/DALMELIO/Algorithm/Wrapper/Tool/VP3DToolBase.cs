/*
 * Base for 3D tools: each construction calls ELLEVEL3DHelper.InitializeExceptionTable, and
 * subclasses share that helper's static log delegate. Dispose calls Dispose(true) and
 * SuppressFinalize, and the finalizer calls Dispose(false).
 */
using System;
using DALMELIO.Core;

namespace DALMELIO.Algorithm.Wrapper.Tool
{
    public abstract class VP3DToolBase : IDisposable, IALTool
    {
        private bool _disposed;
        protected PellaZa.BasicFunctions3D.LogFunctions LogFunc = ELLEVEL3DHelper.LogFunc;
        public VP3DToolBase()
        {

            ELLEVEL3DHelper.InitializeExceptionTable();
        }
        ~VP3DToolBase()
        {

            this.Dispose(false);
        }
        public void Dispose()
        {

            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }
        }
        /// <summary>
        /// A nonzero native return becomes "0x" plus eight hex digits and gives false; zero gives
        /// true with an empty code.
        /// </summary>
        protected bool Check(int ret, out string errorCode)
        {
            errorCode = string.Empty;
            if (ret != 0)
            {
                errorCode = "0x" + ret.ToString("X8");
                return false;
            }
            return true;
        }
    }
}

/*
 * Abstract atom with a start/stop pair: the public Start and Stop calls delegate to overridable
 * DoStart and DoStop, whose base versions set IsRunning and report success.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure
{
    public abstract class AtomRunningBase : AtomBase
    {
        protected bool IsRunning { get; private set; }
        public bool Start()
        {
            return DoStart();
        }
        public bool Stop()
        {
            return DoStop();
        }

        /// <summary>
        /// Only these base bodies set IsRunning, so an override that does not call base leaves the
        /// flag unchanged.
        /// </summary>
        protected virtual bool DoStart()
        {
            IsRunning = true;
            return true;
        }
        protected virtual bool DoStop()
        {
            IsRunning = false;
            return true;
        }
    }
}

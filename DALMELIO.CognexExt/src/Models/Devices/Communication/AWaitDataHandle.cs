using System.Threading;

namespace DALMELIO.CognexExt.Models.Devices.Communication
{
    /// <summary>
    /// A value one thread waits for and another sets: GetData waits until SetData has given a value
    /// (or the timeout passes), and the value stays available until Reset.
    /// </summary>
    public class AWaitDataHandle<T>
    {
        private readonly ManualResetEventSlim _set = new ManualResetEventSlim(false);
        private T _data;

        public void SetData(T data)
        {
            _data = data;
            _set.Set();
        }

        /// <summary>Waits up to timeout milliseconds (-1 waits without end) for a value.</summary>
        public bool GetData(int timeout, out T data)
        {
            bool got = _set.Wait(timeout);
            data = got ? _data : default(T);
            return got;
        }

        public void Reset()
        {
            _set.Reset();
            _data = default(T);
        }
    }
}

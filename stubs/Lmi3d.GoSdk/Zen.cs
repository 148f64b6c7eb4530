// Stand-in for the Lmi3d.Zen runtime library of the LMI Gocator SDK, written from the calls in
// DALMELIO.LMI: status codes, the exception that carries them, the object base and IP addresses.
using System;
using System.Net;

namespace Lmi3d.Zen
{
    /// <summary>Status code of a failed SDK call.</summary>
    public struct KStatus
    {
        public static readonly KStatus Ok = new KStatus("kOK", 1);
        public static readonly KStatus ErrorNotFound = new KStatus("kERROR_NOT_FOUND", -999);

        public KStatus(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public int Value { get; }
    }

    public class KException : Exception
    {
        public KException(KStatus status) : base(status.Name)
        {
            Status = status;
        }

        public KStatus Status { get; }
    }

    /// <summary>Base of the SDK's objects (data sets, messages).</summary>
    public class KObject : IDisposable
    {
        public virtual void Dispose() { }
    }

    public static class KApiLib
    {
        public static void Construct() { }
    }

    public class KVersion
    {
        private readonly Version _version;

        public KVersion(int major, int minor, int release, int build)
        {
            _version = new Version(major, minor, release, build);
        }

        public string Format() => _version.ToString();
    }
}

namespace Lmi3d.Zen.Io
{
    public class KIpAddress
    {
        private readonly IPAddress _address;

        private KIpAddress(IPAddress address)
        {
            _address = address;
        }

        public static KIpAddress Parse(string text) => new KIpAddress(IPAddress.Parse(text));

        public override string ToString() => _address.ToString();
    }
}

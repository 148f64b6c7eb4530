using System;

namespace DALMELIO.Infrastructure.Attributes
{
    /// <summary>
    /// Names the product release in which the marked type first shipped, e.g. [Release("4.2.0.8000")].
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ReleaseAttribute : Attribute
    {
        public ReleaseAttribute(string version)
        {
            Version = version;
        }

        public string Version { get; }
    }
}

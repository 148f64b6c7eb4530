using System;

namespace DALMELIO.Models.Base.Specific.Procedure.Attributes
{
    /// <summary>
    /// Names the licence feature a step class belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LicenseFlagAttribute : Attribute
    {
        public LicenseFlagAttribute(VPFeature feature)
        {
            Feature = feature;
        }

        public VPFeature Feature { get; }
    }
}

/*
 * Subclass of MergeModelBase whose Merge override only forwards to the base, so it returns null
 * for any current and template elements. Declared without an access modifier, the class is
 * internal to its assembly.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.MergeSolution
{
    class DeviceOpModel : MergeModelBase
    {
        internal override XElement Merge(XElement current, XElement template)
        {
            return base.Merge(current, template);
        }
    }
}

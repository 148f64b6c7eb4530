/*
 * Subclass of MergeModelBase; its Merge override only forwards to the base and so always returns
 * null. The class is internal to its assembly.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Variable;

namespace DALMELIO.Services.Zalnovio.MergeSolution
{
    class VariableOpModel : MergeModelBase
    {
        internal override XElement Merge(XElement current, XElement template)
        {
            return base.Merge(current, template);
        }
    }
}

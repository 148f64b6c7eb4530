/*
 * Base merge model, a ViewModel whose virtual Merge returns null unless a subclass overrides it.
 */
using System.Xml.Linq;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Services.Zalnovio.MergeSolution
{
    class MergeModelBase : ViewModel
    {
        internal virtual XElement Merge(XElement current, XElement template)
        {
            return null;
        }
    }
}

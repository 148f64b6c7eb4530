using System.Collections.Generic;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// Raised when a reference item control has collected the sources it offers.
    /// </summary>
    public delegate void GotAvailableDataEventHandler(ref IList<ReferenceTreeData> list);
}

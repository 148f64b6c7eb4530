/*
 * Supplies the list of ServiceToolInfo entries returned by GetTools.
 */
using System.Collections.Generic;

namespace DALMELIO.Models.Base
{
    public interface IThirdToolsProvider
    {
        List<ServiceToolInfo> GetTools();
    }
}

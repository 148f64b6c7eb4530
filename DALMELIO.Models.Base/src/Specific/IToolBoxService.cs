/*
 * Lists tool groups for atoms, HMI, devices and atom algorithms, and looks up a ToolInfo by name.
 */
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific
{
    public interface IToolBoxService
    {
        List<GroupToolInfo> AtomTools { get; }

        List<GroupToolInfo> HMITools { get; }

        List<GroupToolInfo> DeviceTools { get; }

        List<GroupToolInfo> AtomAlgorithmTools { get; }

        ToolInfo GetToolInfo(string name);
    }
}

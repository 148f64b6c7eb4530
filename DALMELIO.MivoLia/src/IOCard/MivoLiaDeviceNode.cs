/*
 * Holds a card's device number, module indices and description; ToString returns the description.
 */
using System.Linq;

namespace DALMELIO.MivoLia.IOCard
{
    public class MivoLiaDeviceNode
    {
        public int DeviceNumber { get; }

        public int[] ModulesIndex { get; }

        public string Description { get; }

        internal MivoLiaDeviceNode(int deviceNum, int[] modulesIndex, string description)
        {
            DeviceNumber = deviceNum;
            // ToArray copies, so the caller's later edits to its array do not reach this node.
            ModulesIndex = modulesIndex.ToArray();
            Description = description;
        }

        public override string ToString()
        {
            return Description;
        }
    }

}

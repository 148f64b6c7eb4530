using DALMELIO.HalconTools.UserControls;

namespace DALMELIO.HalconTools
{
    /// <summary>
    /// Hands out the display host of each HMI record display, by the display's id.
    /// </summary>
    public interface IHalconRecordControlService
    {
        HalconRecordDisplayHost GetHalconRecordDisplayHost(string id);

        void RemoveHalconRecordDisplayHost(string id);
    }
}

using DALMELIO.CognexExt.UserControls;

namespace DALMELIO.CognexExt
{
    /// <summary>Gives each HMI record widget (by id) its own record display host.</summary>
    public interface ICogRecordControlService
    {
        RecordDisplayHost GetRecordDisplayHost(string id);

        void RemoveRecordDisplayHost(string id);
    }
}

/*
 * Device input setting that can be serialized, imported, exported and referenced, and can be
 * reset.
 */
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IDeviceInputSetting : IInputSetting, ISerialize, IImportExport,IReferencable
    {
        void Reset();
    }
}

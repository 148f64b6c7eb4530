/*
 * Enumerates certificate kinds as unsigned 32-bit codes, root CA numbered zero.
 */
namespace DALMELIO.Service.License.Identify
{
    internal enum CERT_TYPE : uint
    {
        CERT_TYPE_ROOT_CA = 0,
        CERT_TYPE_DEVICE_CA = 1,
        CERT_TYPE_DEVICE_CERT = 2,
        CERT_TYPE_SENSE_DEVICE_CERT = 3
    }
}

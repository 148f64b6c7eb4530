/*
 * Parameter metadata mode, with Common as its only value.
 */
namespace DALMELIO.Models.Base.ParamMetas
{
    public enum MetaModeEnum
    {
        Common
    }
}

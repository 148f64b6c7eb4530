/*
 * Enumerates six license transfer kinds, numbered from zero in declaration order.
 */
namespace DALMELIO.Service.License.Identify
{
    public enum CmLicenseTransferType
    {
        StandardLicense,
        BorrowServer,
        BorrowClient,
        MoveSender,
        MoveTarget,
        MoveIntermediate,
    }
}

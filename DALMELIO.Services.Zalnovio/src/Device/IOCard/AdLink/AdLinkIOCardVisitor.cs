/*
 * Supplies the visitor's connector: an AdLinkConnector for the inherited model and card number, or
 * null when AdLinkIOCard reports no driver.
 */
namespace DALMELIO.Services.Zalnovio.Device.IOCard.AdLink
{
    internal class AdLinkIOCardVisitor : IOCardVisitorBase
    {
        protected override IIOCardConnector CreateConnetor()
        {
            if (!AdLinkIOCard.IsHasDriver)
            {
                return null;
            }
            return new AdLinkConnector(_model, (ushort)_cardNo);
        }
    }
}

/*
 * A switch-recipe response that adds nothing beyond `DeviceResponse`.
 */
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    public class SwitchRecipeResponse : DeviceResponse, ISwitchRecipeResponse
    {
        public SwitchRecipeResponse()
        {

        }
    }
}

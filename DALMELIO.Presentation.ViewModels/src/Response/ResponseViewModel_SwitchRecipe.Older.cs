/*
 * Switch-recipe response editor: it adds a single ConnectType radio selector to the shared
 * response fields. The selector reads and writes ConnectType on the working copy, which it treats
 * as a SwitchRecipeSetting.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.IOItems;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Response;

namespace DALMELIO.Presentation.ViewModels.Response
{
    public class ResponseViewModel_SwitchRecipe : ResponseViewModel_Base
    {
        public EnumSettableRadiosHeaderViewModel ConnectTypeSelector { get; set; }

        /// <summary>
        /// The copy must be a SwitchRecipeSetting, because both lambdas cast to it;
        /// ResponseManagementViewModel creates one for ResponseMode.SwitchRecipe.
        /// </summary>
        public ResponseViewModel_SwitchRecipe(IResponseSetting sourceSetting, ResponseSetting cloneSetting) : base("Response.SwitchRecipe",
             sourceSetting, cloneSetting)
        {
            // The setter comes first and receives the chosen enum value; the getter supplies the
            // value the radios show.
            ConnectTypeSelector = new
             EnumSettableRadiosHeaderViewModel
             ("Response.ConnectType", typeof(ConnectType),
               (x) =>
               {
                   ((SwitchRecipeSetting)CloneSetting).ConnectType = (ConnectType)x;
               },
               () =>
               {
                   return ((SwitchRecipeSetting)CloneSetting).ConnectType;
               });
        }
    }
}

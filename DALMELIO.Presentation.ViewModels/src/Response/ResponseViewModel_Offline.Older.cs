/*
 * Offline response editor: it adds one On/Off radio selector on top of the shared response fields.
 * The radios do not touch the setting directly; they read and write the Value of the inherited
 * IOItemEditViewModel, which they treat as a boolean editor.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Presentation.ViewModels.Property.IOItem;
using DALMELIO.Services.Zalnovio.Response;

namespace DALMELIO.Presentation.ViewModels.Response
{
    public class ResponseViewModel_Offline : ResponseViewModel_Base
    {
        public EnumSettableRadiosHeaderViewModel ValueSelector { get; set; }
        public ResponseViewModel_Offline(IResponseSetting sourceSetting, ResponseSetting cloneSetting) : base("Response.Offline",
           sourceSetting, cloneSetting)
        {
            // Choosing Value01.On sets the boolean to true and any other choice sets it to false;
            // when reading, true shows On and false shows Off.
            ValueSelector = new
              EnumSettableRadiosHeaderViewModel
              ("Response.ValueSelection", typeof(Value01),
                (x) =>
                {
                    ((IOItemEditViewModel_Boolean)IOItemEditViewModel).Value = (Value01)x == Value01.On;
                },
                () =>
                {
                    // Both branches are cast to System.Enum so the conditional expression has one
                    // type, which is what the selector's getter returns.
                    return ((IOItemEditViewModel_Boolean)IOItemEditViewModel).Value ?
                    (System.Enum)Value01.On : (System.Enum)Value01.Off;
                });
        }
    }
}

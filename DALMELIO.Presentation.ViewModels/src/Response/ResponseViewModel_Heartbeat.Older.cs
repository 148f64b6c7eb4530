/*
 * Heartbeat response editor: it binds the connection type, the batch heartbeat switch, six IO
 * address pickers and a timeout field to the working copy, which it treats as a HeartbeatSetting.
 * Each picker gets a getter and a setter lambda that read and write one address string on
 * HeartbeatInSetting or HeartbeatOutSetting. The lists of IO items the pickers offer are taken
 * once, when the view model is built.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels.Property.IOItem;
using DALMELIO.Services.Zalnovio.Response;
using System.Linq;
using DALMELIO.Models.Base.Specific.IOItems;

namespace DALMELIO.Presentation.ViewModels.Response
{
    public class ResponseViewModel_Heartbeat : ResponseViewModel_Base
    {
        /// <summary>
        /// Selects the ConnectType stored on the copy.
        /// </summary>
        public EnumSettableRadiosHeaderViewModel ConnectTypeSelector { get; set; }
        /// <summary>
        /// Maps the YesNo radios onto the copy's BatchSearch value.
        /// </summary>
        public EnumSettableRadiosHeaderViewModel BatchHeartbeatSelector { get; set; }

        /// <summary>
        /// Edits the copy's TimeoutLimit item directly, without going through getter or setter
        /// lambdas.
        /// </summary>
        public IOItemEditViewModel_Double TimeoutLimitItemViewModel { get; set; }

        /// <summary>
        /// Input side of the heartbeat: one picker each for the status, LSB and MSB address.
        /// </summary>
        public ResponseSubjectViewModel HeartbeatInStatusrIoAddressViewModel { get; set; }
        public ResponseSubjectViewModel HeartbeatInLsbIoAddressViewModel { get; set; }
        public ResponseSubjectViewModel HeartbeatInMsbIoAddressViewModel { get; set; }

        /// <summary>
        /// Output side of the heartbeat, with the same three addresses as the input side.
        /// </summary>
        public ResponseSubjectViewModel HeartbeatOutStatusrIoAddressViewModel { get; set; }
        public ResponseSubjectViewModel HeartbeatOutLsbIoAddressViewModel { get; set; }
        public ResponseSubjectViewModel HeartbeatOutMsbIoAddressViewModel { get; set; }
        /// <summary>
        /// The copy is cast to HeartbeatSetting in every lambda, so it must actually be a
        /// HeartbeatSetting; ResponseManagementViewModel passes one for ResponseMode.Heartbeat.
        /// </summary>
        public ResponseViewModel_Heartbeat(IResponseSetting sourceSetting, ResponseSetting cloneSetting) : base("Response.Heartbeat",
           sourceSetting, cloneSetting)
        {
            // Unlike ResponseSubjectViewModel below, this selector takes the setter first and the
            // getter second.
            ConnectTypeSelector = new
              EnumSettableRadiosHeaderViewModel
              ("Response.ConnectType", typeof(ConnectType),
                (x) =>
                {
                    ((HeartbeatSetting)CloneSetting).ConnectType = (ConnectType)x;
                },
                () =>
                {
                    return ((HeartbeatSetting)CloneSetting).ConnectType;
                });

            BatchHeartbeatSelector = new
                EnumSettableRadiosHeaderViewModel
                ("Response.BatchHeartbeat", typeof(YesNo),
                  (x) =>
                  {
                      ((HeartbeatSetting)CloneSetting).BatchSearch = (YesNo)x;
                  },
                  () =>
                  {
                      return ((HeartbeatSetting)CloneSetting).BatchSearch;
                  });

            // ToList takes snapshots of the device's IO items. Input pickers offer only
            // IInputDIOItem entries and output pickers only IOutputDIOItem entries; items added to
            // the device later do not show up here.
            var ioItems_Input = this._deviceService.IOItems.OfType<IInputDIOItem>().ToList();
            var ioItems_Output = this._deviceService.IOItems.OfType<IOutputDIOItem>().ToList();

            // ResponseSubjectViewModel takes the header key, the list of choices, then the getter
            // and then the setter. The setter casts the chosen value to string, which becomes the
            // stored address.
            HeartbeatInStatusrIoAddressViewModel = new ResponseSubjectViewModel("Response.Notification", ioItems_Input,
                                                 () =>
                                                 {
                                                     return ((HeartbeatSetting)CloneSetting).HeartbeatInSetting.StatusAddress;
                                                 },
                                                 (x) =>
                                                 {
                                                     ((HeartbeatSetting)CloneSetting).HeartbeatInSetting.StatusAddress = (string)x;
                                                 }
                                                 );
            HeartbeatInLsbIoAddressViewModel = new ResponseSubjectViewModel("Response.ValueLSB", ioItems_Input,
                                               () =>
                                               {
                                                   return ((HeartbeatSetting)CloneSetting).HeartbeatInSetting.LSBAddress;
                                               },
                                               (x) =>
                                               {
                                                   ((HeartbeatSetting)CloneSetting).HeartbeatInSetting.LSBAddress = (string)x;
                                               }
                                               );
            HeartbeatInMsbIoAddressViewModel = new ResponseSubjectViewModel("Response.ValueMSB", ioItems_Input,
                                               () =>
                                               {
                                                   return ((HeartbeatSetting)CloneSetting).HeartbeatInSetting.MSBAddress;
                                               },
                                               (x) =>
                                               {
                                                   ((HeartbeatSetting)CloneSetting).HeartbeatInSetting.MSBAddress = (string)x;
                                               }
                                               );


            // The output pickers reuse the header keys of the input pickers and differ only in
            // their item list and in writing to HeartbeatOutSetting.
            HeartbeatOutStatusrIoAddressViewModel = new ResponseSubjectViewModel("Response.Notification", ioItems_Output,
                                                () =>
                                                {
                                                    return ((HeartbeatSetting)CloneSetting).HeartbeatOutSetting.StatusAddress;
                                                },
                                                (x) =>
                                                {
                                                    ((HeartbeatSetting)CloneSetting).HeartbeatOutSetting.StatusAddress = (string)x;
                                                }
                                                );
            HeartbeatOutLsbIoAddressViewModel = new ResponseSubjectViewModel("Response.ValueLSB", ioItems_Output,
                                               () =>
                                               {
                                                   return ((HeartbeatSetting)CloneSetting).HeartbeatOutSetting.LSBAddress;
                                               },
                                               (x) =>
                                               {
                                                   ((HeartbeatSetting)CloneSetting).HeartbeatOutSetting.LSBAddress = (string)x;
                                               }
                                               );
            HeartbeatOutMsbIoAddressViewModel = new ResponseSubjectViewModel("Response.ValueMSB", ioItems_Output,
                                                () =>
                                                {
                                                    return ((HeartbeatSetting)CloneSetting).HeartbeatOutSetting.MSBAddress;
                                                },
                                                (x) =>
                                                {
                                                    ((HeartbeatSetting)CloneSetting).HeartbeatOutSetting.MSBAddress = (string)x;
                                                }
                                                );


            // Named arguments pass the copy's TimeoutLimit IO item and the header key for the
            // timeout field.
            TimeoutLimitItemViewModel = new IOItemEditViewModel_Double(
            ioItem: ((HeartbeatSetting)CloneSetting).TimeoutLimit,
            headerKey: "Response.HeartbeatTimeoutLimit");
        }
    }
}

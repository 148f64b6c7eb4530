/*
 * Response setting for recipe switching that adds an `AutoOnOfflineStatus` flag. The flag defaults
 * to true, also when absent from the XML, and is carried through `Save`, `Deserialize` and
 * `Serialize` on top of the base behaviour.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    public class SwitchRecipeSetting : ResponseSetting, ISwitchRecipeSetting
    {
        private const string SegAutoOnOfflineStatus = "AutoOnOfflineStatus";

        /// <summary>
        /// Reads always return SwitchRecipe; the base setter used by `Deserialize` and `Save` still
        /// runs, but it does not change what this getter returns.
        /// </summary>
        public override ResponseMode ResponseMode => ResponseMode.SwitchRecipe;
        public bool AutoOnOfflineStatus { get; set; } = true;

        public override void Save(IResponseSetting setting)
        {
            base.Save(setting);
            if (setting is SwitchRecipeSetting ss)
            {
                AutoOnOfflineStatus = ss.AutoOnOfflineStatus;
            }
        }

        public override void Deserialize(XElement element)
        {
            base.Deserialize(element);
            AutoOnOfflineStatus = XmlHelper.GetAttributeValue(element, SegAutoOnOfflineStatus, true);
        }

        public override XElement Serialize()
        {
            XElement ele = base.Serialize();
            ele.SetAttributeValue(SegAutoOnOfflineStatus, AutoOnOfflineStatus);

            return ele;
        }

       
    }
}

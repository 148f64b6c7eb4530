/*
 * Holds the settings for a light setup step: the light id, a work mode, two parallel lists of lamp
 * channel setups (one for direct setup, one for the command-driven mode), a command input
 * reference and an optional MPA image-adjust reference. UpdateChannels rebuilds both channel lists
 * from a device's channel collection. DoSerialize and DoDeserialize map all of this to and from an
 * XML setting element. The selected MPA data is resolved either from a referenced item of an MPA
 * type or by asking the MPA service for the reference's custom value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.MPA;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;


namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// DeviceID exposes LightId through IHaveDeviceSetting.
    /// </summary>
    public class AtomSettingLightSetup : AtomInputSettingBase, IHaveDeviceSetting
    {
        public const string SegLightId = "LightId";
        public const string SegLampChannelInfos = "LampChannelInfos";
        public const string SegLampChannelInfosByCommand = "LampChannelInfosByCommand";
        public const string SegInfo = "Info";
        public const string SegName = "Name";
        public const string SegChannel = "Channel";
        public const string SegDisplayName = "ChannelDisplayName";
        public const string SegValue = "Value";
        public const string SegEnable = "Enable";

        public const string SegUseMpa = "UseMpa";

        public RefInputItem CommandInput { get; set; }

        /// <summary>
        /// Also used when the WorkMode attribute is missing on load.
        /// </summary>
        public LightSetupWorkMode WorkMode { get; set; } = LightSetupWorkMode.AtomLightMode_DirectlySetup;

        public string LightId = "";
        public string LightName = "";

        /// <summary>
        /// Each list holds one entry per lamp channel; UpdateChannels fills both from the same
        /// channels, and loading copies the direct list when no by-command node exists.
        /// </summary>
        public List<LampChannelSetup> lampChannelInfos = new List<LampChannelSetup>();
        public List<LampChannelSetup> lampChannelInfos_ByCommand = new List<LampChannelSetup>();

        private RefItem<string> _mpaDisplayName;
        /// <summary>
        /// Creates the MPA reference limited to the two MPA data types, fetches the MPA service
        /// used by the MpaDisplayName setter, and creates a string command input with a translated
        /// label.
        /// </summary>
        public AtomSettingLightSetup() : base()
        {
            _mpaDisplayName = CreateRefItem(typeof(string), new List<Type>() { typeof(IMPAAdjustImageData), typeof(MPAAdjustImageData) }) as RefItem<string>;
            _mpaService = ServiceManager.Instance.GetService<IMPAService>();
            CommandInput = CreateRefInputItem(TranslateHelper.Translate("Atom.Setting.LightSetup.Command"), typeof(string));
        }

        private IMPAAdjustImageData? _selectedMpa;

        private IMPAService? _mpaService;

        public string DeviceID => LightId;

        public RefItem<string> MpaDisplayName
        {
            get => _mpaDisplayName;
            set
            {
                _mpaDisplayName = value;
                // Replacing the reference resolves SelectedMpa through the service from the new
                // reference's custom value.
                _selectedMpa = _mpaService.GetMPAData(value.CustomValue);
            }
        }
            

        public IMPAAdjustImageData SelectedMpa
        {
            get => _selectedMpa;
            set => _selectedMpa = value;
        }

        public void UpdateChannels(ICollection<LampChannelInfo> Channels)
        {
            // References held by the old direct-list values are released before the list is
            // emptied.
            foreach (var item in lampChannelInfos)
            {
                RemoveReference(item.Value);
            }
            lampChannelInfos.Clear();

            lampChannelInfos_ByCommand.Clear();

            // Each channel gets two separate setups, so the two modes can hold different values;
            // three channels give three entries in each list.
            foreach (LampChannelInfo Channel in Channels)
            {
                LampChannelSetup NewlampChannelInfo = CreatChannelSetup(Channel);

                lampChannelInfos.Add(NewlampChannelInfo);

                LampChannelSetup NewlampChannelInfo_ByCommand = CreatChannelSetup(Channel);
                lampChannelInfos_ByCommand.Add(NewlampChannelInfo_ByCommand);
            }
        }

        /// <summary>
        /// Copies channel, name and display name into a new LampChannelInfo, so the setup does not
        /// share the caller's object, and gives it a new int value starting at 0.
        /// </summary>
        private LampChannelSetup CreatChannelSetup(LampChannelInfo info)
        {
            LampChannelSetup NewlampChannelInfo = new LampChannelSetup();            

            var refLampChannelInfo = new LampChannelInfo(info.Channel, info.Name);
            refLampChannelInfo.DisplayName = info.DisplayName;
            NewlampChannelInfo.lampChannelInfo = refLampChannelInfo;

            NewlampChannelInfo.Value = CreateRefItem(typeof(int));
            NewlampChannelInfo.Value.CustomValue = 0;
           
            return NewlampChannelInfo;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Only LightId is read; LightName is not stored in the XML.
            LightId = ele.GetAttributeValue(SegLightId, "");            

            WorkMode = ele.GetAttributeValue<LightSetupWorkMode>("WorkMode", LightSetupWorkMode.AtomLightMode_DirectlySetup);

            XElement? InfosNode = ele.Element(SegLampChannelInfos);
            this.lampChannelInfos.Clear();
            UpdatalampInfosByNode(InfosNode, lampChannelInfos);

            XElement? InfosNode_ByCommand = ele.Element(SegLampChannelInfosByCommand);
            lampChannelInfos_ByCommand.Clear();
            // Without a by-command node, the by-command list gets the direct list's channels with
            // new values of 0 instead of the stored ones.
            if (InfosNode_ByCommand == null)
            {
                foreach (var item in lampChannelInfos)
                {
                    var NewInfo =   CreatChannelSetup(item.lampChannelInfo);
                    lampChannelInfos_ByCommand.Add(NewInfo);
                }
            }
            else
            {
                UpdatalampInfosByNode(InfosNode_ByCommand, lampChannelInfos_ByCommand);
            }
            XElement? CommandInputNode = ele.Element("CommandInput");
            // Without a CommandInput node, the input created in the constructor is kept.
            if (CommandInputNode != null)
            {
                CommandInput = CreateRefInputItem(CommandInputNode.Element("RefInputItem"));
            }           

            if (ele.Element(SegUseMpa) != null)
            {
                this._mpaDisplayName = (CreateRefItem(ele.Element(SegUseMpa).Element("RefItem"), new List<Type>() { typeof(IMPAAdjustImageData), typeof(MPAAdjustImageData) }) as RefItem<string>) ?? null;
                if (_mpaDisplayName != null)
                {
                    // A reference to an item of MPA type takes that item's data as the selection;
                    // otherwise a non-null custom value is looked up through the MPA service.
                    if (ContainsReference(_mpaDisplayName))
                    {
                        var t = GetReferencedType(_mpaDisplayName);
                        if (typeof(IMPAAdjustImageData).IsAssignableFrom(t))
                        {
                            var m = GetReferencedData((RefItemBase)_mpaDisplayName) as IMPAAdjustImageData;
                            this._selectedMpa = m;
                            return;
                        }
                    }
                    else if (_mpaDisplayName.CustomValue is not null)
                    {
                        IMPAService mpaService = ServiceManager.Instance.GetService<IMPAService>();
                        this._selectedMpa = mpaService.GetMPAData(_mpaDisplayName.CustomValue);
                    }
                }
            }
        }

        private void UpdatalampInfosByNode(XElement InfosNode, List<LampChannelSetup> InfosList)
        {
            // Each child element becomes one setup: name defaults to "", channel to Reserve1,
            // display name to the name, and Enable to true; the value is rebuilt from the child
            // RefItem element.
            foreach (XElement infoEle in InfosNode.Elements())
            {
                string name = infoEle.GetAttributeValue(SegName, "");

                LightChannelIndexEnum channel = infoEle.GetAttributeValue<LightChannelIndexEnum>(SegChannel, LightChannelIndexEnum.Reserve1);

                string displayName = infoEle.GetAttributeValue<string>(SegDisplayName, name);

                RefItemBase itemValue = CreateRefItem(infoEle.Element("RefItem"));

                bool Enable = infoEle.GetAttributeValue<bool>(SegEnable, true);

                InfosList.Add(new LampChannelSetup()
                {
                    Value = itemValue,
                    Enable = Enable,
                    lampChannelInfo = new LampChannelInfo(channel, name) { DisplayName = displayName }
                });
            }
        }

        /// <summary>
        /// Both channel lists are always written, so reloading this output never takes the copy
        /// fallback; CommandInput and UseMpa wrap their serialized items in elements named as
        /// DoDeserialize expects.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement setting = new XElement(SegSetting);
            setting.SetAttributeValue(SegLightId, LightId);
            setting.SetAttributeValue("WorkMode", WorkMode);
            
            XElement NLampChannelInfos = UpdatalampInfosToNode(SegLampChannelInfos, lampChannelInfos);

            XElement NLampChannelInfos_ByCommand = UpdatalampInfosToNode(SegLampChannelInfosByCommand, lampChannelInfos_ByCommand);

            setting.Add(NLampChannelInfos);
            setting.Add(NLampChannelInfos_ByCommand);
            setting.Add(new XElement("CommandInput", CommandInput.Serialize()));            
            setting.Add(new XElement(SegUseMpa, this._mpaDisplayName.Serialize()));

            return setting;
        }

        /// <summary>
        /// The caller passes the wrapper element name, so one routine writes both lists. Each setup
        /// becomes an Info element with Name, Channel, ChannelDisplayName and Enable attributes and
        /// its serialized value as a child, the layout UpdatalampInfosByNode reads back.
        /// </summary>
        private XElement UpdatalampInfosToNode(string segInfoName, List<LampChannelSetup> InfosList)
        {

            XElement NLampChannelInfos = new XElement(segInfoName);

            foreach (var item in InfosList)
            {
                XElement? NLampChannelInfo = new XElement(SegInfo);
                NLampChannelInfo.SetAttributeValue(SegName, item.lampChannelInfo.Name);
                NLampChannelInfo.SetAttributeValue(SegChannel, item.lampChannelInfo.Channel);
                NLampChannelInfo.SetAttributeValue(SegDisplayName, item.lampChannelInfo.DisplayName);
                NLampChannelInfo.Add(item.Value.Serialize());
                NLampChannelInfo.SetAttributeValue(SegEnable, item.Enable);
                NLampChannelInfos.Add(NLampChannelInfo);
            }

            return NLampChannelInfos;
        }
    }
}

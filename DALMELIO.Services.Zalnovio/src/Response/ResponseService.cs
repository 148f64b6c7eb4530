/*
 * Keeps a fixed set of response settings (heartbeat, online, offline, switch recipe and popup
 * window) and stores them in a file of their own. The constructor and every `Load` start from the
 * defaults built by `InitSettings`. `Load` then reads the file in the folder named by the element
 * that `Save` returned, and fills each default whose ResponseMode matches a stored entry. `Save`
 * writes all settings under the given base path and returns a small element recording the folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    public class ResponseService : IResponseService
    {
        /// <summary>
        /// Response 服务元素名
        /// </summary>
        private const string SegResponseService = "ResponseService";
        private const string SegFloderName = "Response";
        private const string SegFileName = "Response.rsp";

        private string _responseFolder = @"Config\Response";
        private string _responseFile = @"Response.rsp";

        private const string SegSettings = "Settings";

        /// <summary>
        /// A read-only view created once over `_responseSettings`; because `InitSettings` clears
        /// and refills that same list, the view always shows the current settings.
        /// </summary>
        public IReadOnlyList<IResponseSetting> ResponseSettings { get; private set; }

        private List<IResponseSetting> _responseSettings = new List<IResponseSetting>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ResponseService()
        {
            ResponseSettings = _responseSettings.AsReadOnly();
            // Fills the list with the five defaults so the service is usable before any `Load`.
            InitSettings();
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="evrinexPath"></param>
        /// <param name="ele"></param>
        public void Load(string evrinexPath, XElement ele)
        {
            // Resetting first means settings absent from the file keep their defaults instead of
            // values from an earlier load.
            InitSettings();
            if(ele is not null && ele.Attribute(SegFloderName) is not null)
            {
                // The folder comes from the attribute written by Save, relative to evrinexPath; a
                // missing attribute or file leaves the defaults in place.
                string responsePath = Path.Combine(evrinexPath, ele.Attribute(SegFloderName).Value, _responseFile);
                if(File.Exists(responsePath))
                {
                    XElement responseTrigger = XElement.Load(responsePath);
                    if(responseTrigger is not null)
                    {
                        // The file root is expected to have a Settings child.
                        foreach(var each in responseTrigger.Element(SegSettings).Elements())
                        {
                            // Each entry's mode comes from its ResponseMode attribute, or
                            // Heartbeat when that is missing.
                            ResponseMode responseMode = XmlHelper.GetAttributeValue(each, ResponseSetting.SegResponseMode, ResponseMode.Heartbeat);

                            var responseSetting = GetResponseSetting(responseMode);
                            // Entries whose mode has no default setting are skipped; if two
                            // entries share a mode, the later one wins.
                            if(responseSetting is not null)
                            {
                                // Deserializing replaces the setting's TCP and PLC sub-setting
                                // objects, so the default TCP texts from `InitSettings` give way
                                // to what the file holds.
                                responseSetting.Deserialize(each);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="evrinexPath"></param>
        /// <returns></returns>
        public XElement Save(string evrinexPath)
        {
            XElement ele = new XElement(SegResponseService);
            // The folder is recorded relative to the base path; `Load` combines it with the path
            // it is given.
            ele.SetAttributeValue(SegFloderName, _responseFolder);

            string responseFolder = Path.Combine(evrinexPath, _responseFolder);

            // Creating the folder lets the first save succeed in a fresh location.
            if (!Directory.Exists(responseFolder))
            {
                Directory.CreateDirectory(responseFolder);
            }

            string responsePath = Path.Combine(responseFolder, _responseFile);

            // Only the Settings child of this file root is read back by `Load`.
            XElement responseTrigger = new XElement(SegResponseService);
         
            XElement settings = new XElement(SegSettings);
            responseTrigger.Add(settings);

            foreach (var each in _responseSettings)
            {
                settings.Add(each.Serialize());
            }

            // The file holds the settings themselves; the returned element carries only the folder
            // attribute for the caller to store.
            XmlHelper.SaveToDiskDirectly(responseTrigger, responsePath);
            return ele;
        }

        /// <summary>
        /// 初始化Setting
        /// </summary>
        private void InitSettings()
        {
            // Clearing instead of creating a new list keeps the `ResponseSettings` view attached
            // to the same list.
            _responseSettings.Clear();

            // Each default uses the same text for receive and send, for example "Heartbeat". The
            // order of adding is the order `Save` writes.
            HeartbeatSetting heartbeatSetting = new HeartbeatSetting();
            heartbeatSetting.TCPResponseTypeSetting.ReceiveData = "Heartbeat";
            heartbeatSetting.TCPResponseTypeSetting.SendData = "Heartbeat";

            _responseSettings.Add(heartbeatSetting);

            OnlineSetting onlineSetting = new OnlineSetting();
            onlineSetting.TCPResponseTypeSetting.ReceiveData = "Online";
            onlineSetting.TCPResponseTypeSetting.SendData = "Online";

            _responseSettings.Add(onlineSetting);

            OfflineSetting offlineSetting = new OfflineSetting();
            offlineSetting.TCPResponseTypeSetting.ReceiveData = "Offline";
            offlineSetting.TCPResponseTypeSetting.SendData = "Offline";

            _responseSettings.Add(offlineSetting);

            SwitchRecipeSetting switchRecipeSetting = new SwitchRecipeSetting();
            switchRecipeSetting.TCPResponseTypeSetting.ReceiveData = "Switch";
            switchRecipeSetting.TCPResponseTypeSetting.SendData = "Switch";

            _responseSettings.Add(switchRecipeSetting);

            PopupWindowSetting popupWindowSetting = new PopupWindowSetting();
            popupWindowSetting.TCPResponseTypeSetting.ReceiveData = "Remote";
            popupWindowSetting.TCPResponseTypeSetting.SendData = "Remote";

            _responseSettings.Add(popupWindowSetting);
        }

        /// <summary>
        /// 获取对应模式的Setting
        /// </summary>
        /// <param name="responseMode"></param>
        /// <returns></returns>
        public IResponseSetting GetResponseSetting(ResponseMode responseMode)
        {
            // Returns the first setting with this mode, or null when none has it.
            return _responseSettings.FirstOrDefault(id => id.ResponseMode == responseMode);
        }
    }
}

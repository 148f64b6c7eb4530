/*
 * Keeps a light controller's persisted settings (model, protocol, serial and network settings,
 * lamp channels and reconnect values) and round-trips them through XML. Setting Model to a new
 * value rebuilds Channels from that model's channel table in LightConfig, and channels whose index
 * still exists keep their names. DoSerialize writes a SegChannels element that DoDeserialize reads
 * back as is. When that element is missing, loading builds the channels from the model instead.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public abstract class LightSettingBase : DeviceInputSettingBase
    {
        #region 字段

        /// <summary>
        /// 模型类型
        /// </summary>
        private LightModelEnum _model;

        /// <summary>
        /// 光源类型
        /// </summary>
        public LightModelEnum Model
        {
            get => _model;
            set
            {
                // Assigning the current model again leaves Channels untouched.
                if (_model != value)
                {
                    _model = value;
                    UpdateChannels();
                }
            }
        }

        /// <summary>
        /// 通信协议类型
        /// </summary>
        public LightCommunicationProtocolEnum Protocol { get; set; }

        /// <summary>
        /// 串口设置
        /// </summary>
        public ISerialSetting SerialSettings { get; }

        /// <summary>
        /// TCP设置
        /// </summary>
        public INetSetting NetSettings { get; }

        /// <summary>
        /// 光源通道信息
        /// </summary>
        public List<LampChannelInfo> Channels { get; } = new List<LampChannelInfo>();

        /// <summary>
        /// 重连次数
        /// </summary>
        public int ReConnecTimes { get; set; } = 5;

        /// <summary>
        /// 重连时间间隔(毫秒)
        /// </summary>
        public int ReConnectInterval { get; set; } = 5000;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        protected LightSettingBase()
        {
            SerialSettings = new SerialSetting();//要提前创建，用于序列化、反序列化
            NetSettings = new NetSetting();
        }

        #endregion

        #region 公共
        /// <summary>
        /// Element name shared by DoSerialize and DoDeserialize; XML without it takes the
        /// UpdateChannels fallback when loaded.
        /// </summary>
        const string SegChannels = "SegChannels";

        /// <summary>
        /// 子类重写反序列化方法
        /// </summary>
        /// <param name="ele">XML</param>
        protected override void DoDeserialize(XElement ele)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE, "LightVistorBase", "DoDeserialize start.");
            }
            // Cleared first so loaded channels replace the current ones, and so the fallback
            // branch starts from an empty list and takes every name from the model.
            Channels.Clear();
            //反序列化串口信息
            SerialSettings.Deserialize(ele.Element("SerialSetting"));
            // 反序列化1
            _model = XmlHelper.GetAttributeValue<LightModelEnum>(ele, "Model", LightModelEnum.None);
            // 反序列化2
            Protocol = XmlHelper.GetAttributeValue<LightCommunicationProtocolEnum>(ele, "Protocol", LightCommunicationProtocolEnum.SerialPort);
            // 反序列化3
            XElement elementNetSetting = ele.Element("NetSetting");
            // The model was written to the field, not the property, so reading it does not run
            // UpdateChannels before the stored channels are loaded; a missing NetSetting keeps the
            // current network values.
            if (elementNetSetting != null)
            {
                NetSettings.Deserialize(elementNetSetting);
            }

            //反序列化 SegChannels
            XElement channelsEle = ele.Element(SegChannels);
            // Stored channels are used even if their count differs from the model's channel table.
            if (channelsEle != null)
            {
                foreach (var chEle in channelsEle.Elements("Channel"))
                {
                    LampChannelInfo channel = new LampChannelInfo();
                    channel.Deserialize(chEle);
                    Channels.Add(channel);
                }
            }
            else
            {
                UpdateChannels();
            }
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns>序列化记录</returns>
        protected override XElement DoSerialize()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE, "LightVistorBase", "DoSerialize start.");
            }
            // 序列化
            XElement ele = new XElement(SegSetting);
            //序列化--串口信息
            ele.Add(SerialSettings.Serialize());
            // 序列化1
            ele.SetAttributeValue("Model", Model);
            // 序列化2
            ele.SetAttributeValue("Protocol", Protocol);
            // 序列化3
            ele.Add(NetSettings.Serialize());

            // 序列化4
            XElement channelsEle = new XElement(SegChannels);
            // SegChannels is written even when empty, so an empty list reloads as empty rather
            // than being rebuilt from the model.
            foreach (var channel in Channels)
            {
                channelsEle.Add(channel.Serialize());
            }
            ele.Add(channelsEle);
            return ele;
        }

        /// <summary>
        /// 重设
        /// </summary>
        protected override void OnReset()
        {
            // Model, Protocol, Channels and the reconnect values are not reset here.
            base.OnReset();
            NetSettings.Reset();
            SerialSettings.Reset();
        }

        /// <summary>
        /// 更新通道信息
        /// </summary>
        public void UpdateChannels()
        {
            // With no model there is no channel table, so Channels is left unchanged.
            if (_model == LightModelEnum.None)
            {
                return;
            }
            List<LightChannelInfo> modelChannels = LightConfig.Instance.Models[_model].Channels;
            // Rebuilding happens only when the counts differ; a list of the same length is kept
            // even if its indexes differ from the model's.
            if (modelChannels.Count != Channels.Count)
            {
                var newChannels = new List<LampChannelInfo>();

                for (int i = 0; i < modelChannels.Count; i++)
                {
                    LightChannelInfo modelChannel = modelChannels[i];
                    // Example: model channels 1 to 4 and existing channels 1 and 2 named A and B
                    // give A, B and the model descriptions for 3 and 4; existing channels whose
                    // index the model lacks are dropped.
                    LampChannelInfo channelInfo = Channels.Find(x => x.Channel == modelChannel.ChannelIndex);
                    if (channelInfo != null)
                    {
                        // The new entry carries only the old index and name.
                        newChannels.Add(new LampChannelInfo(channelInfo.Channel, channelInfo.Name));
                    }
                    else
                    {
                        newChannels.Add(new LampChannelInfo(modelChannel.ChannelIndex, modelChannel.Description));
                    }
                }
                Channels.Clear();
                Channels.AddRange(newChannels);
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE, "LightVistorBase", "Update channels done.");
            }
        }
        #endregion
    }
}

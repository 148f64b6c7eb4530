/*
 * The TCP side of a response: a connection id, the text expected on receipt, the text to send and
 * the send interval, stored as attributes of a TCPResponseTypeSetting element. `Match` returns a
 * `DeviceResponse` carrying this setting when the id matches, and otherwise `Response.Fail()`.
 * `Save` copies another instance's four values and raises no event.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    public class TCPResponseTypeSetting : ITCPResponseTypeSetting
    {
        public const string SegTCPResponseTypeSetting = "TCPResponseTypeSetting";
        private const string SegTCPId = "TCPId";
        private const string SegReceiveData = "ReceiveData";
        private const string SegSendData = "SendData";
        private const string SegSendInterval = "SendInterval";

        public string TCPId { get; set; }
        /// <summary>
        /// 接收
        /// </summary>
        public string ReceiveData { get; set; }
        public string SendData { get; set; }
        /// <summary>
        /// 发送周期
        /// </summary>
        public int SendInterval { get; set; }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        public void Deserialize(XElement ele)
        {   
            TCPId = XmlHelper.GetAttributeValue<string>(ele, SegTCPId, null);
            ReceiveData = XmlHelper.GetAttributeValue<string>(ele, SegReceiveData, null);
            SendData = XmlHelper.GetAttributeValue<string>(ele, SegSendData, null);
            // Missing attributes give null strings and an interval of 0.
            SendInterval = XmlHelper.GetAttributeValue(ele, SegSendInterval, 0);
        }

        /// <summary>
        /// 匹配接收ID
        /// </summary>
        /// <param name="responseId"></param>
        /// <returns></returns>
        public IResponse Match(string responseId)
        {
            // String equality is ordinal and case-sensitive; a null `responseId` matches when
            // `TCPId` is also null.
            if (responseId == TCPId)
            {
                return new DeviceResponse() { ResponseTypeSettings = this };
            }

            return Response.Fail();
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="setting"></param>
        public void Save(IResponseTypeSetting setting)
        {
            // The argument is expected to be a `TCPResponseTypeSetting`; all four values are read
            // through this cast.
            TCPResponseTypeSetting modbusTCPRTS = setting as TCPResponseTypeSetting;
            TCPId = modbusTCPRTS.TCPId;
            ReceiveData = modbusTCPRTS.ReceiveData;
            SendData = modbusTCPRTS.SendData;
            SendInterval = modbusTCPRTS.SendInterval;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public XElement Serialize()
        {
            XElement ele = new XElement(SegTCPResponseTypeSetting);

            // A null string writes no attribute, so it reloads as null.
            ele.SetAttributeValue(SegTCPId, TCPId);
            ele.SetAttributeValue(SegReceiveData, ReceiveData);
            ele.SetAttributeValue(SegSendData, SendData);
            ele.SetAttributeValue(SegSendInterval, SendInterval);

            return ele;
        }
    }
}

/*
 * Base for one kind of response: whether it is turned on, its mode, whether it goes over TCP or
 * PLC, and one sub-setting for each. `Serialize` writes a Response element with three attributes
 * and both sub-settings as child elements, named as `Deserialize` looks them up. `Save` copies
 * another setting into this one, and `Match` hands a response id to the sub-setting chosen by the
 * type passed in.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    public class ResponseSetting : IResponseSetting
    {
        public const string SegResponse = "Response";
        public const string SegResponseMode = "ResponseMode";
        private const string SegIsOpened = "IsOpened";
        private const string SegResponseType = "ResponseType";
        private const string SegTCPResponseTypeSetting = "TCPResponseTypeSetting";
        private const string SegPLCResponseTypeSetting = "PLCResponseTypeSetting";

        
        public bool IsOpened { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public virtual ResponseMode ResponseMode { get; protected set; }
        public ResponseType ResponseType { get; set; }

        /// <summary>
        /// TCP 应答设置
        /// </summary>
        public ITCPResponseTypeSetting TCPResponseTypeSetting { get; private set; } = new TCPResponseTypeSetting();

        /// <summary>
        /// PLC 应答设置
        /// </summary>
        public IPLCResponseTypeSetting PLCResponseTypeSetting { get; private set; } = new PLCResponseTypeSetting();

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        public virtual void Deserialize(XElement ele)
        {
            IsOpened = XmlHelper.GetAttributeValue(ele, SegIsOpened, false);
            // Missing attributes give IsOpened false, mode Heartbeat and type TCP.
            ResponseMode = XmlHelper.GetAttributeValue(ele, SegResponseMode, ResponseMode.Heartbeat);
            ResponseType = XmlHelper.GetAttributeValue(ele, SegResponseType, ResponseType.TCP);

            // New sub-setting objects replace the old ones, so handlers attached to the old PLC
            // sub-setting's `PLCChanged` stay on the replaced object.
            TCPResponseTypeSetting = new TCPResponseTypeSetting();
            TCPResponseTypeSetting.Deserialize(ele.Element(SegTCPResponseTypeSetting));

            PLCResponseTypeSetting = new PLCResponseTypeSetting();
            PLCResponseTypeSetting.Deserialize(ele.Element(SegPLCResponseTypeSetting));
        }

        
        /// <summary>
        /// 匹配ID
        /// </summary>
        /// <param name="responseId"></param>
        /// <returns></returns>
        public virtual IResponse Match(ResponseType responseType, string responseId)
        {
            // The sub-setting is chosen by the argument, not by the stored `ResponseType`
            // property.
            if(responseType == ResponseType.TCP)
            {
                return TCPResponseTypeSetting.Match(responseId);
            }
            else if(responseType == ResponseType.PLC)
            {
                return PLCResponseTypeSetting.Match(responseId);
            }
            
            // Any other type falls back to `Response.Fail()`.
            return Response.Fail();
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="setting"></param>
        public virtual void Save(IResponseSetting setting)
        {
            // An argument that is not a `ResponseSetting` leaves this setting unchanged.
            if(setting is ResponseSetting rp)
            {
                IsOpened = rp.IsOpened;
                ResponseMode = rp.ResponseMode;
                ResponseType = rp.ResponseType;

                // Values are copied into the existing sub-setting objects, so the PLC sub-setting
                // may raise `PLCChanged` here.
                TCPResponseTypeSetting.Save(rp.TCPResponseTypeSetting);
                PLCResponseTypeSetting.Save(rp.PLCResponseTypeSetting);
            }
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public virtual XElement Serialize()
        {
            XElement ele = new XElement(SegResponse);

            ele.SetAttributeValue(SegIsOpened, IsOpened);
            ele.SetAttributeValue(SegResponseMode, ResponseMode);
            ele.SetAttributeValue(SegResponseType, ResponseType);

            // The child element names equal the constants `Deserialize` looks up.
            ele.Add(TCPResponseTypeSetting.Serialize());
            ele.Add(PLCResponseTypeSetting.Serialize());

            return ele;
        }

    }
}

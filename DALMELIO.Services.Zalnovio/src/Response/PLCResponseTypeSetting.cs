/*
 * Describes how a response is read from and written to a PLC: a PLC id, read and write addresses,
 * the data, and the intervals. Each property is stored as one attribute on a
 * PLCResponseTypeSetting element. `Save` copies another instance's values in and raises
 * `PLCChanged` when the PLC id or the read address changes. `Match` turns a matching PLC id into a
 * `DeviceResponse` that carries this setting.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Response;

namespace DALMELIO.Services.Zalnovio.Response
{
    public class PLCResponseTypeSetting : IPLCResponseTypeSetting
    {
        private const string SegPLCResponseTypeSetting = "PLCResponseTypeSetting";
        private const string SegPLCId = "PLCId";
        private const string SegReadAddress = "ReadAddress";
        private const string SegReadData = "ReadData";
        private const string SegReadInterval = "ReadInterval";
        private const string SegWriteData = "WriteData";
        private const string SegWriteAddress = "WriteAddress";
        private const string SegWriteInterval = "WriteInterval";

        public string PLCId { get; set; }
        /// <summary>
        /// 读取地址
        /// </summary>
        public string ReadAddress { get; set; }
        /// <summary>
        /// 读取值
        /// </summary>
        public string ReadData { get; set; }
        /// <summary>
        /// 读取周期
        /// </summary>
        public int ReadInterval { get; set; } = 100;
        /// <summary>
        /// 写入值
        /// </summary>
        public string WriteData { get; set; }
        /// <summary>
        /// 写入地址
        /// </summary>
        public string WriteAddress { get; set; }
        /// <summary>
        /// 写入周期
        /// </summary>
        public int WriteInterval { get; set; }

        /// <summary>
        /// Raised only from `Save`, before the new values are applied.
        /// </summary>
        public event ValueChangedEventHandler<IPLCResponseTypeSetting> PLCChanged;

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        public void Deserialize(XElement ele)
        {
            // Missing attributes give null strings, a read interval of 100 and a write interval of
            // 0.
            PLCId = XmlHelper.GetAttributeValue<string>(ele, SegPLCId, null);
            ReadAddress = XmlHelper.GetAttributeValue<string>(ele, SegReadAddress, null);
            ReadData = XmlHelper.GetAttributeValue<string>(ele, SegReadData, null);
            ReadInterval = XmlHelper.GetAttributeValue(ele, SegReadInterval, 100);
            WriteData = XmlHelper.GetAttributeValue<string>(ele, SegWriteData, null);
            WriteAddress = XmlHelper.GetAttributeValue<string>(ele, SegWriteAddress, null);
            WriteInterval = XmlHelper.GetAttributeValue(ele, SegWriteInterval, 0);
        }

        /// <summary>
        /// 匹配接收ID
        /// </summary>
        /// <param name="responseId"></param>
        /// <returns></returns>
        public IResponse Match(string responseId)
        {
            // String equality is ordinal and case-sensitive; a null `responseId` matches when
            // `PLCId` is also null.
            if (responseId == PLCId)
            {
                // The response references this instance itself, so later changes to it are visible
                // through the response.
                return new DeviceResponse() { ResponseTypeSettings = this };
            }

            // Any other id falls back to `Response.Fail()`.
            return Response.Fail();
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="setting"></param>
        public void Save(IResponseTypeSetting setting)
        {
            // The argument is expected to be a `PLCResponseTypeSetting`; all values are read
            // through this cast.
            PLCResponseTypeSetting plcrts = setting as PLCResponseTypeSetting;

            // Only a change of `PLCId` or `ReadAddress` raises the event; changing data or
            // intervals alone does not.
            if (plcrts.PLCId != PLCId || plcrts.ReadAddress != ReadAddress)
            {
                // The handler receives a fresh instance holding only the current `PLCId` and
                // `ReadAddress`, together with the incoming setting. Because this runs before the
                // copy below, this instance still holds the old values during the handler.
                PLCChanged?.Invoke(this, new Core.CustomEventArgs.ValueChangedEventArgs<IPLCResponseTypeSetting>(new PLCResponseTypeSetting()
                {
                    PLCId = this.PLCId,
                    ReadAddress = this.ReadAddress
                },plcrts));
            }
            // Copies all seven values, so afterwards this instance matches the incoming one.
            PLCId = plcrts.PLCId;
            ReadAddress = plcrts.ReadAddress;
            ReadData = plcrts.ReadData;
            ReadInterval = plcrts.ReadInterval;
            WriteData = plcrts.WriteData;
            WriteAddress = plcrts.WriteAddress;
            WriteInterval = plcrts.WriteInterval;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public XElement Serialize()
        {
            // Attribute names match those `Deserialize` reads. `SetAttributeValue` with a null
            // value writes no attribute, so a null string reloads as null.
            XElement ele = new XElement(SegPLCResponseTypeSetting);

            ele.SetAttributeValue(SegPLCId, PLCId);
            ele.SetAttributeValue(SegReadAddress, ReadAddress);
            ele.SetAttributeValue(SegReadData, ReadData);
            ele.SetAttributeValue(SegReadInterval, ReadInterval);
            ele.SetAttributeValue(SegWriteData, WriteData);
            ele.SetAttributeValue(SegWriteAddress, WriteAddress);
            ele.SetAttributeValue(SegWriteInterval, WriteInterval);

            return ele;
        }
    }
}

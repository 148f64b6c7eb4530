using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.MivoLia.IOCard
{
    /// <summary>
    /// MivoLia IO卡設定檔(.xml)
    /// </summary>
    public class MivoLiaIOCardSetting : IOCardSettingBase
    {
        /// <summary>
        /// Card number is stored as an attribute on the setting element, defaulting to 0 when
        /// absent.
        /// </summary>
        private const string SegCardNo = "CardNo";

        /// <summary>
        /// 初始化不同卡的頁面
        /// </summary>
        public int CardNo { get; set; }

        public MivoLiaSetting MivoLiaSetting { get; }

        public MivoLiaIOCardSetting()
        {
            Model = IOCardModelEnum.MivoLiaPCIe_N1616;
            MivoLiaSetting = new MivoLiaSetting();
            CardNo = 0;
        }

        protected override XElement DoSerialize()
        {
            XElement eleSetting = base.DoSerialize();
            // The nested MivoLiaSetting element must be added before serializing, and its name must
            // match SegSetting for deserialization to find it.
            eleSetting.Add(MivoLiaSetting.Serialize());
            eleSetting.SetAttributeValue(SegCardNo, CardNo);
            return eleSetting;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            MivoLiaSetting.Deserialize(ele.Element(MivoLiaSetting.SegSetting));
            CardNo = XmlHelper.GetAttributeValue(ele, SegCardNo, 0);
        }

        protected override void OnReset()
        {
            base.OnReset();
            Model = IOCardModelEnum.MivoLiaPCIe_N1616;
            // Null-conditional because base construction may call reset before MivoLiaSetting is
            // assigned.
            MivoLiaSetting?.Reset();
            CardNo = 0;
        }
    }
}

/*
 * Pairs one displayable object with its color; CreateResultRecord stores a resolved HObject in
 * DispHObject.
 */
using System;
using DALMELIO.Core;
using DALMELIO.HalconTools.Models.Base;

namespace DALMELIO.HalconTools.Models
{
    public class HalconDisplyObject : IHalconDisplayObject
    {
        /// <summary>
        /// Uses the same timestamp ID scheme as HalconDiplayText, so the same clock reading gives
        /// the same ID.
        /// </summary>
        public string ID { get; set; } = "HID" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
        /// <summary>
        /// 要显示的叠加图对象 是HObject的对象
        /// </summary>
        public IDisposable DispHObject { get; set; }
        /// <summary>
        /// 默认显示的颜色
        /// </summary>
        public string Color { get; set; } = VPHalconHelper.HalconColorList[0];

    }
}

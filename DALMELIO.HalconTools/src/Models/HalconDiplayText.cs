/*
 * Holds the values for one text overlay. CreateResultRecord fills one instance per configured text
 * item from resolved references and copied styling.
 */
using System;
using DALMELIO.Core;
using DALMELIO.HalconTools.Models.Base;

namespace DALMELIO.HalconTools.Models
{
    public class HalconDiplayText : IHalconDisplayText
    {
        /// <summary>
        /// The ID is "HID" followed by an 18-digit timestamp (4+2+2+2+2+2+4 digits, down to
        /// ten-thousandths of a second), 21 characters in all; objects made at the same clock
        /// reading share an ID.
        /// </summary>
        public string ID { get; set; } = "HID" + DateTime.Now.ToString("yyyyMMddHHmmssffff");

        public string Text { get; set; } = "Text";

        public double Row { get; set; }

        public double Column { get; set; }

        public string CoordSystem { get; set; } = VPHalconHelper.MessageCoordSystemList[1];
        public string Color { get; set; } = VPHalconHelper.HalconColorList[0];

        public int FontSize { get; set; } = 11;
        public string FontFamily { get; set; } = "微软雅黑";
        public string FontStyle { get; set; } = VPHalconHelper.FontStyle[0];
        public bool DispBox { get; set; }
        public string BoxColor { get; set; } = VPHalconHelper.HalconColorList[1];
        public bool DispShadow { get; set; }
    }
}

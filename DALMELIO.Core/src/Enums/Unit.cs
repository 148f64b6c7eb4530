/*
 * Lists measurement units for values. Each unit carries its display symbol in a Description
 * attribute and is marked for data-contract serialization. Values are grouped in blocks of ten per
 * quantity: the first member of a block is set explicitly and the rest follow by one. For example,
 * s is 20, so minute is 21 and msec is 27. Because the numbers follow position, inserting a member
 * in the middle of a block shifts every later value in that block.
 */
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;

namespace DALMELIO.Core.Enums
{
    /// <summary>
    /// EnumMember without a Value makes the data-contract serializer write each unit by its member
    /// name, so renaming a member changes its stored form.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true)]
    public enum Unit
    {
        //00-Lead
        [EnumMember][Description("")] None = 0,
        /// <summary>
        /// percent and fraction follow None, taking the values 1 and 2.
        /// </summary>
        [EnumMember][Description("%")] percent,
        [EnumMember][Description(" ")] fraction,
        //10-Length
        [EnumMember][Description("cm")] cm = 10,
        [EnumMember][Description("mm")] mm = 11,
        [EnumMember][Description("in")] inch = 12,
        [EnumMember][Description("ft")] ft = 13,
        [EnumMember][Description("um")] um = 14,
        // 20-Time
        [EnumMember][Description("s")] s = 20,
        /// <summary>
        /// The implicit values are minute 21, hour 22, day 23, week 24, week_day 25, Tick 26, msec
        /// 27 and us 28.
        /// </summary>
        [EnumMember][Description("min")] minute,
        [EnumMember][Description("h")] hour,
        [EnumMember][Description("Day")] day,
        [EnumMember][Description("Week")] week,
        [EnumMember][Description("WeekDay")] week_day,
        [EnumMember][Description("")] Tick,
        [EnumMember][Description("ms")] msec,
        [EnumMember][Description("μs")] us,
        //30-Angle
        [EnumMember][Description("°")] degree = 30,
        [EnumMember][Description("rad")] radian,
        //40-Weight
        [EnumMember][Description("g")] g = 40,
        /// <summary>
        /// mg is 41, ng 42, kg 43, oz 44, lb 45 and lb_oz 46.
        /// </summary>
        [EnumMember][Description("mg")] mg,
        [EnumMember][Description("ng")] ng,
        [EnumMember][Description("kg")] kg,
        [EnumMember][Description("oz")] oz, // ounce
        [EnumMember][Description("lb")] lb, // pound
        [EnumMember][Description("lboz")] lb_oz,
        //50-Area
        [EnumMember][Description("cm²")] cm2 = 50,
        /// <summary>
        /// mm2 is 51 and m2 is 52.
        /// </summary>
        [EnumMember][Description("mm²")] mm2,
        [EnumMember][Description("m²")] m2,
        //60-Volume
        [EnumMember][Description("cm³")] cm3 = 60,
        [EnumMember][Description("mm³")] mm3,
        [EnumMember][Description("ml")] ml,
        [EnumMember][Description("L")] L,
        [EnumMember][Description("μL")] uL,
        //70-Velocity
        [EnumMember][Description("cm/s")] cms = 70,
        /// <summary>
        /// mms is 71 and ms is 72. Here ms means metres per second; milliseconds are msec.
        /// </summary>
        [EnumMember][Description("mm/s")] mms,
        [EnumMember][Description("m/s")] ms,
        //80-Acceleration
        [EnumMember][Description("cm/s²")] cms2 = 80,
        [EnumMember][Description("mm/s²")] mms2,
        //90-FLOW
        [EnumMember][Description("cm³/s")] cm3s = 90,
        [EnumMember][Description("ml/s")] mls,
        [EnumMember][Description("ml/min")] mlmin,
        [EnumMember][Description("L/min")] Lmin,
        [EnumMember][Description("μL/min")] uLmin,
        // 100-Density
        [EnumMember][Description("g/cm³")] gcm3 = 100,
        [EnumMember][Description("g/ml")] gml,
        [EnumMember][Description("ng/ml")] ngml,
        //110-Pressure
        [EnumMember][Description("mmHg")] mmHg = 110,
        //120 Voltage
        [EnumMember][Description("mV")] mV = 120,
        // 130-Frequency
        [EnumMember][Description("Hz")] Hz = 130,
        /// <summary>
        /// KHz is 131 and HR is 132, and HR is shown with the symbol bpm.
        /// </summary>
        [EnumMember][Description("kHz")] KHz,
        [EnumMember][Description("bpm")] HR,
        // 140-BSA based
        [EnumMember][Description("cm³/m²")] cm3m2 = 140,
        [EnumMember][Description("ml/m²")] mlm2,
        /// <summary>
        /// The BSA-based units continue at 150, so the values 141 to 149 are unused. cm3sm2 is 150
        /// and mlsm2 is 151.
        /// </summary>
        [EnumMember][Description("cm³/s/m²")] cm3sm2 = 150,
        [EnumMember][Description("ml/s/m²")] mlsm2,
        /// <summary>
        /// Skipping to 153 leaves 152 unused; mlminm2 is then 154 and Lminm2 155.
        /// </summary>
        [EnumMember][Description("cm³/min/m²")] cm3minm2 = 153,
        [EnumMember][Description("ml/min/m²")] mlminm2,
        [EnumMember][Description("L/min.m²")] Lminm2,
        // 160-heart
        [EnumMember][Description("circ/s")] circs =160,
        // 170-Other
        [EnumMember][Description("ml/beat")] mlbeat = 170,
        // 180-elastance and pressure rise
        [EnumMember][Description("mm²/Pa")] mm2pa = 180,
        /// <summary>
        /// d1mpa is 181 and kpa is 182. The next member, mmHgs, is set to 190 explicitly.
        /// </summary>
        [EnumMember][Description("1/MPa")] d1mpa,
        [EnumMember][Description("kPa ")] kpa,
        [EnumMember][Description("mmHg/s")] mmHgs = 190,
        // 200-mass based
        [EnumMember][Description("g/m²")] gm2 = 200,
        [EnumMember][Description("kg/m²")] kgm2,
        // 210-Surface Area based
        [EnumMember][Description("cm²/m²")] cm2m2 = 210,
        // 220-Length
        [EnumMember][Description("cm/m²")] cmm2 = 220,
        [EnumMember][Description("mm/m²")] mmm2,
        // 230-Frequency
        [EnumMember][Description("/s")] pers = 230,
        // 250-TEMPERTURE
        [EnumMember][Description("℃")] Celsius = 250,
        /// <summary>
        /// Fahrenheit follows Celsius, so its value is 251.
        /// </summary>
        [EnumMember][Description("℉")] Fahrenheit,
        // 260-Resistance
        [EnumMember][Description("Ω")] Ohm = 260,
        // 270-pressure
        [EnumMember][Description("mBar")] mBar = 270,
        // 280-Flow ratio
        [EnumMember][Description("μl/r")] ulR = 280,
        // 290-Rotating speed
        [EnumMember][Description("rpm")] rpm = 290,
        // 300-Cell Count
        [EnumMember][Description("pcs/μl")] pcsul = 300
    }
}

/*
 * Holds display tuning values for one image under an Id fixed at construction: a color tune mode,
 * a predefined color map, lower and upper intensity limits, and a Tuned flag.
 */
using System;
using Cognex.VisionPro.Display;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.CognexExt.Models.HMI
{
    public class CogImageSetting
    {
        public string Id { get; }

        public CogImageSetting(string id)
        {
            this.Id = id;
        }


        public D3DDisplayColorTuneEnum TuneMode { get; set; } = D3DDisplayColorTuneEnum.Custom;

        /// <summary>
        /// Defaults to the full 16-bit range, 65535, with the lower limit at 0.
        /// </summary>
        public int UpperLimit { get; set; } = UInt16.MaxValue;
        public bool Tuned { get; set; }

        /// <summary>
        /// Not initialized, so it starts at the enum's zero value.
        /// </summary>
        public CogDisplayColorMapPredefinedConstants DisplayMode { get; set; }

        public int LowerLimit { get; set; }
    }
}

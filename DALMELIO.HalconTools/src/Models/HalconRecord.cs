/*
 * Carries a background image and the object and text overlay lists that the creator atom builds
 * and that records can pass on to one another.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using System.Xml.Linq;

namespace DALMELIO.HalconTools.Models
{
    public class HalconRecord : IHalconRecord
    {
        public IDisposable Image { get; set; }
        public IList<IHalconDisplayObject> DisplayObjects { get; set; } = new List<IHalconDisplayObject>();
        public IList<IHalconDisplayText> DisplayTexts { get; set; } = new List<IHalconDisplayText>();
        public void Deserialize(XElement xml)
        {
        }

        /// <summary>
        /// Only Image is disposed; the objects held in DisplayObjects are left to whoever created
        /// them.
        /// </summary>
        public void Dispose()
        {
            Image?.Dispose();
        }

        public XElement Serialize()
        {
            return new XElement("HalconRecord");
        }

        /// <summary>
        /// Replaces the reference without disposing the previous image.
        /// </summary>
        public void SetImage(IDisposable image)
        {
            Image = image;
        }
    }
}

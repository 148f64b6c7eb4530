using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// One channel of a light controller: its hardware channel, its name from the model table and
    /// the name the user gives it. Saved as a Channel element.
    /// </summary>
    public class LampChannelInfo : ISerialize
    {
        public const string SegChannel = "Channel";

        public LightChannelIndexEnum Channel { get; set; }

        /// <summary>
        /// The channel as a number, as commands and the views show it.
        /// </summary>
        public int ChannelIndex => (int)Channel;

        public string Name { get; set; }

        /// <summary>
        /// Starts as Name.
        /// </summary>
        public string DisplayName { get; set; }

        public LampChannelInfo()
        {
        }

        public LampChannelInfo(LightChannelIndexEnum channel, string name)
        {
            Channel = channel;
            Name = name;
            DisplayName = name;
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegChannel);
            ele.SetAttributeValue("Channel", Channel);
            ele.SetAttributeValue("Name", Name);
            ele.SetAttributeValue("DisplayName", DisplayName);
            return ele;
        }

        public void Deserialize(XElement ele)
        {
            Channel = ele.GetAttributeValue("Channel", Channel);
            Name = ele.GetAttributeValue("Name", Name);
            DisplayName = ele.GetAttributeValue("DisplayName", Name);
        }
    }
}

/*
 * Groups light channels under an Id and display name and builds a command string from the enabled
 * channels. It round-trips the group through a LightSetting XML element whose ChannelInfos child
 * holds one element per channel. Deserialize creates an MPAChannelInfo for each child element and
 * appends it to the current list. Serialize casts each channel to ISerialize.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.MPA;

namespace DALMELIO.Services.Zalnovio.MPA
{
    public class MPALightSetting:IMPALightSetting,ISerialize
    {
        private IList<IMPAChannelInfo> _channelInfos;
        private string _id;
        private string _displayName;
        private const string SegLightSetting = "LightSetting";
        private const string SegLightItem = "SegLightItem";
        public MPALightSetting()
        {
            // The list is created here so that CommandLine and Deserialize can use it without null
            // checks. If null is assigned through the ChannelInfos setter, both of them fail.
            _channelInfos = new List<IMPAChannelInfo>();
        }
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        public IList<IMPAChannelInfo> ChannelInfos
        {
            get
            {
                return _channelInfos;
            }
            set
            {
                _channelInfos = value;
            }
        }

        /// <summary>
        /// Joins each enabled channel as "Index:Value" with ";" between pairs. For example,
        /// channels (1,100,enabled), (2,50,disabled) and (3,20,enabled) give "1:100;3:20". An empty
        /// list returns null, but a non-empty list with no enabled channels returns "".
        /// </summary>
        public string CommandLine
        {
            get
            {
                if (_channelInfos.Count > 0)
                {
                    var strLight = "";
                    foreach (var channel in _channelInfos)
                    {
                        if (channel.IsEnable)
                        {
                            strLight += $"{channel.Index}:{channel.Value};";
                        }
                    }
                    // Removes only the separator left after the last pair that was appended.
                    if (strLight.EndsWith(";"))
                    {
                        strLight = strLight.Remove(strLight.Length - 1);
                    }
                    return strLight;
                }
                else
                {
                    return null;
                }
            }
        }

        public void Deserialize(XElement ele)
        {
            // ele is not null-checked, and ele.Element below needs a non-null element.
            this.Id = XmlHelper.GetAttributeValue<string>(ele, "Id", null);
            this.DisplayName = XmlHelper.GetAttributeValue<string>(ele, "DisplayName", null);
            XElement xChannelInfo = ele.Element("ChannelInfos");
            if(xChannelInfo!=null)
            {
                // Every child element is read as a channel, whatever its name.
                foreach (var xItem in xChannelInfo.Elements())
                {
                    MPAChannelInfo channel = new MPAChannelInfo();
                    channel.Deserialize(xItem);
                    // Channels are appended, not replaced, so calling Deserialize twice on one
                    // instance adds each channel again.
                    _channelInfos.Add(channel);
                }
            }
        }
        public XElement Serialize()
        {
            XElement rootEle = new XElement(SegLightSetting);
            rootEle.SetAttributeValue("Id", this.Id);
            rootEle.SetAttributeValue("DisplayName", this.DisplayName);
            XElement xChannelInfo = new XElement("ChannelInfos");
            rootEle.Add(xChannelInfo);
            foreach (var item in this.ChannelInfos)
            {
                // The cast throws InvalidCastException if an IMPAChannelInfo in the list does not
                // also implement ISerialize. MPAChannelInfo does implement it.
                xChannelInfo.Add(((ISerialize)item).Serialize());
            }
            return rootEle;
        }
    }
}

/*
 * Holds a vision-control tool's settings and converts them to and from XML. The settings are five
 * string identifiers (a camera, its exposure and gain variables, a light and its variable) plus a
 * list of channel names. The identifiers are stored as attributes on one setting element, and the
 * channels as Channel children of a ChannelSet element. DoSerialize and DoDeserialize spell the
 * attribute and element names as literals, so a name changed in one must also change in the other.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.HMI;
namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIVisionControlerSetting : HMIInputSettingBase
    {
        #region 常量
        private const string SegChannel = "Channel";
        /// <summary>
        /// This string is the value each identifier holds until it is set or loaded; it is a stored
        /// value, not an XML name.
        /// </summary>
        private const string SegDefault = "-1";
        #endregion
        #region 成员变量

        private string _cameraID;
        private string _exposureVariableID;
        private string _gainVariableID;
        private string _lightID;
        private string _lightVariableID;
        private IList<string> _channelSet;
        #endregion

        #region ctor
        public HMIVisionControlerSetting()
        {
            _channelSet = new List<string>();
            // The chained assignment gives all five identifiers the same SegDefault string.
            _cameraID=
            _exposureVariableID=
            _gainVariableID=
            _lightID=
            _lightVariableID= SegDefault;
            
        }
        #endregion
        #region 接口
        public string CameraID
        {
            get => _cameraID;
            set => _cameraID = value;
        }
        public string ExposureVariableID
        {
            get => _exposureVariableID;
            set => _exposureVariableID = value;
        }
        public string GainVariableID
        {
            get => _gainVariableID;
            set => _gainVariableID = value;
        }
        public string LightID
        {
            get => _lightID;
            set => _lightID = value;
        }
        public string LightVariableID
        {
            get => _lightVariableID;
            set => _lightVariableID = value;
        }
        /// <summary>
        /// The setter accepts any IList. DoDeserialize calls Clear and Add on it, so a fixed-size
        /// list such as an array makes loading throw.
        /// </summary>
        public IList<string> ChannelSet
        {
            get => _channelSet;
            set => _channelSet = value;
        }
        #endregion

        protected override void DoDeserialize(XElement ele)
        {
            _cameraID = ele.GetAttributeValue<string>("CameraID");
            _exposureVariableID = ele.GetAttributeValue<string>("ExposureVariableID");
            _gainVariableID = ele.GetAttributeValue<string>("GainVariableID");
            _lightID = ele.GetAttributeValue<string>("LightID");
            _lightVariableID = ele.GetAttributeValue<string>("LightVariableID");
            // The ChannelSet element must be present, or the loop throws. Loaded channels
            // replace the existing list.
            var elChannelSet = ele.Element("ChannelSet");
            _channelSet.Clear();
            foreach (var item in elChannelSet.Elements())
            {
                _channelSet.Add(item.GetAttributeValue<string>(SegChannel));
            }
        }

        /// <summary>
        /// Null identifiers are left out, because SetAttributeValue with null removes the
        /// attribute. Channels are written in list order, each as its own Channel element that
        /// holds the name in a Channel attribute.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var selement = new XElement(SegSetting);
            selement.SetAttributeValue("CameraID", _cameraID);
            selement.SetAttributeValue("ExposureVariableID", _exposureVariableID);
            selement.SetAttributeValue("GainVariableID", _gainVariableID);
            selement.SetAttributeValue("LightID", _lightID);
            selement.SetAttributeValue("LightVariableID", _lightVariableID);

            var elChannelSet = new XElement("ChannelSet");
            selement.Add(elChannelSet);
            for (int i = 0; i < ChannelSet.Count; i++)
            {
                var elChannel = new XElement(SegChannel);
                elChannel.SetAttributeValue(SegChannel, ChannelSet[i]);
                elChannelSet.Add(elChannel);
            }
            return selement;
        }
    }
}

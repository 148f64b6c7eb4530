/*
 * Holds one light channel's settings and maps them to and from an XML element. Deserialize reads
 * the same four attributes that Serialize writes. IsOn is not read or written by either method.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.MPA;

namespace DALMELIO.Services.Zalnovio.MPA
{
    public class MPAChannelInfo : IMPAChannelInfo,ISerialize
    {
        /// <summary>
        /// Used only as the element name in Serialize. Deserialize does not check the name, so it
        /// reads these attributes from any element it is given.
        /// </summary>
        private const string SegChannelInfo = "ChannelInfo";
        public string DisplayName
        {
            get;set;
        }
        public int Value
        {
            get;set;
        }
        public bool IsOn
        {
            get;set;
        }
        public bool IsEnable
        {
            get;set;
        }
        public int Index
        {
            get;set;
        }
        public void Deserialize(XElement ele)
        {
            // A null element leaves every property at its previous value instead of resetting it.
            if(ele!=null)
            {
                this.DisplayName = XmlHelper.GetAttributeValue<string>(ele, "DisplayName",null);
                this.Value = XmlHelper.GetAttributeValue<int>(ele, "Value", 0);
                // Passes true as the fallback, so a channel element without IsEnable is treated as
                // enabled. That matters because MPALightSetting.CommandLine includes only enabled
                // channels.
                this.IsEnable = XmlHelper.GetAttributeValue<bool>(ele, "IsEnable", true);
                this.Index = XmlHelper.GetAttributeValue<int>(ele, "Index", 0);
            }
        }
        public XElement Serialize()
        {
            XElement rootEle = new XElement(SegChannelInfo);
            rootEle.SetAttributeValue("DisplayName",this.DisplayName);
            rootEle.SetAttributeValue("Value",this.Value);
            rootEle.SetAttributeValue("IsEnable",this.IsEnable);
            rootEle.SetAttributeValue("Index", this.Index);
            return rootEle;
        }
    }
}

/*
 * Pairs a template and a current set of image-adjustment data under one display name and update
 * time, and reads and writes both as one MPAData element. Each half is serialized by the
 * adjust-image data itself, inside a TemplateData or CurrentData wrapper.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.MPA;

namespace DALMELIO.Services.Zalnovio.MPA
{
    public class MPAData: IMPAData
    {
        public IMPAAdjustImageData TemplateData
        {
            get
            {
                return _templateData;
            }
            set
            {
                _templateData = value;
            }
        }
        public IMPAAdjustImageData CurrentData
        {
            get
            {
                return _currentData;
            }
            set
            {
                _currentData = value;
            }
        }

        /// <summary>
        /// Also pushes the name to both data sets, since their own XML does not carry it; both must
        /// be non-null when this runs.
        /// </summary>
        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
                _templateData.DisplayName = value;
                _currentData.DisplayName = value;
            }
        }

        public string UpdateTime
        {
            get => _updateTime;
            set
            {
                _updateTime = value;
            }
        }
        private IMPAAdjustImageData _templateData;
        private IMPAAdjustImageData _currentData;
        private const string SegMPAData = "MPAData";
        private string _displayName;
        private string _updateTime = string.Empty;

        public MPAData()
        {
            _templateData = new MPAAdjustImageData();
            _currentData = new MPAAdjustImageData();
        }

        /// <summary>
        /// Copies only the two data sets through XML. The result keeps a null name and empty update
        /// time until a caller sets them, as MPASetting.Copy does for the name.
        /// </summary>
        public IMPAData Clone()
        {
            var result = new MPAData();
            result.TemplateData.Deserialize(TemplateData.Serialize());
            result.CurrentData.Deserialize(CurrentData.Serialize());
            return result;
        }

        /// <summary>
        /// Setting DisplayName through the property passes it to both children. UpdateTime may be
        /// missing and then becomes empty. The TemplateData and CurrentData elements are required:
        /// if either is missing, the chained Element call throws NullReferenceException.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            var settingEle = ele;
            DisplayName = settingEle.GetAttributeValue<string>("DisplayName");
            UpdateTime = settingEle.Element("UpdateTime")?.Value ?? string.Empty;
            TemplateData.Deserialize(settingEle.Element("TemplateData").Element("MPAImageData"));
            CurrentData.Deserialize(settingEle.Element("CurrentData").Element("MPAImageData"));
        }


        public XElement Serialize()
        {
            var ele = new XElement(SegMPAData);
            ele.SetAttributeValue("DisplayName", DisplayName);
            ele.Add(new XElement("UpdateTime", UpdateTime));
            ele.Add(new XElement("TemplateData", TemplateData.Serialize()));
            ele.Add(new XElement("CurrentData", CurrentData.Serialize()));
            return ele;
        }

    }
}

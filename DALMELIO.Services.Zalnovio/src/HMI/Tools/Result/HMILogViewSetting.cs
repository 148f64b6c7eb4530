/*
 * Holds the options of a log view: which user log to show, how many entries to show, and a set of
 * visibility switches for parts of the view. The logger service is fetched once in the constructor
 * and used during loading to turn the saved log ID back into a log object; saving writes only that
 * ID. Every other option maps one-to-one to an attribute of the setting element, written by
 * DoSerialize and read back by DoDeserialize under the same name.
 */
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Result
{
    public class HMILogViewSetting : HMIInputSettingBase
    {
        #region Private Fields

        /// <summary>
        /// Saved by reference: only its ID goes to XML, and on load the logger service returns the
        /// object for that ID.
        /// </summary>
        private IZalnovioLog _zalnovioLog;
        private ILoggerService _loggerService;

        /// <summary>
        /// Defaults for a new view only. DoDeserialize assigns every one of these fields from
        /// attributes without passing these values as fallbacks.
        /// </summary>
        private int _displayCount = 10;
        private bool _openFolderIsVisible = true;
        private bool _clearIsVisible = true;
        private bool _searchIsVisible = true;
        private bool _title1IsVisible = true;
        private bool _title2IsVisible = true;
        private bool _gridLineIsVisible = true;
        private bool _timeStampIsVisible = true;
        private bool _logLevelIsVisible = true;


        #endregion Private Fields

        public HMILogViewSetting()
        {
            // Fetched here once and reused by every DoDeserialize call to resolve the saved log
            // ID.
            _loggerService = ServiceManager.Instance.GetService<ILoggerService>();
        }
        #region Public Properties

        public IZalnovioLog ZalnovioLog
        {
            get { return _zalnovioLog; }
            set { _zalnovioLog = value; }
        }

        /// <summary>
        /// Number of entries to show. No range check is applied here, so zero or negative values
        /// are stored and saved unchanged.
        /// </summary>
        public int DisplayCount
        {
            get { return _displayCount; }
            set { _displayCount = value; }
        }

        public bool LogLevelIsVisible
        {
            get { return _logLevelIsVisible; }
            set { _logLevelIsVisible = value; }
        }

        public bool OpenFolderIsVisible
        {
            get { return _openFolderIsVisible; }
            set { _openFolderIsVisible = value; }
        }
        public bool ClearIsVisible
        {
            get { return _clearIsVisible; }
            set { _clearIsVisible = value; }
        }
        public bool SearchIsVisible
        {
            get { return _searchIsVisible; }
            set { _searchIsVisible = value; }
        }
        public bool Title1IsVisible
        {
            get { return _title1IsVisible; }
            set { _title1IsVisible = value; }
        }
        public bool Title2IsVisible
        {
            get { return _title2IsVisible; }
            set { _title2IsVisible = value; }
        }
        public bool GridLineIsVisible
        {
            get { return _gridLineIsVisible; }
            set { _gridLineIsVisible = value; }
        }
        public bool TimeStampIsVisible
        {
            get { return _timeStampIsVisible; }
            set { _timeStampIsVisible = value; }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele">节点</param>
        protected override void DoDeserialize(XElement ele)
        {
            // The ZalnovioLog attribute holds the ID written by DoSerialize, and GetUserLog turns
            // it back into the log object.
            _zalnovioLog = _loggerService.GetUserLog(ele.GetAttributeValue<string>("ZalnovioLog"));
            _displayCount = ele.GetAttributeValue<int>("DisplayCount");
            _openFolderIsVisible = ele.GetAttributeValue<bool>("OpenFolderIsVisible");
            _clearIsVisible = ele.GetAttributeValue<bool>("ClearIsVisible");
            _searchIsVisible = ele.GetAttributeValue<bool>("SearchIsVisible");      
            _title1IsVisible = ele.GetAttributeValue<bool>("Title1IsVisible");
            _title2IsVisible = ele.GetAttributeValue<bool>("Title2IsVisible");
            _gridLineIsVisible = ele.GetAttributeValue<bool>("GridLineIsVisible");
            _timeStampIsVisible = ele.GetAttributeValue<bool>("TimeStampIsVisible");
            _logLevelIsVisible = ele.GetAttributeValue<bool>("LogLevelIsVisible");
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns>节点数据</returns>
        protected override XElement DoSerialize()
        {
            var eleSetting = new XElement(SegSetting);
            // With no log selected, the null-conditional yields null, and XElement then leaves the
            // attribute out.
            eleSetting.SetAttributeValue("ZalnovioLog", _zalnovioLog?.ID);
            // These values are read through the public properties, which return the same fields;
            // each attribute name matches the one DoDeserialize reads.
            eleSetting.SetAttributeValue("DisplayCount", DisplayCount);
            eleSetting.SetAttributeValue("OpenFolderIsVisible", OpenFolderIsVisible);
            eleSetting.SetAttributeValue("ClearIsVisible", ClearIsVisible);
            eleSetting.SetAttributeValue("SearchIsVisible", SearchIsVisible);
            eleSetting.SetAttributeValue("Title1IsVisible", Title1IsVisible);
            eleSetting.SetAttributeValue("Title2IsVisible", Title2IsVisible);
            eleSetting.SetAttributeValue("GridLineIsVisible", GridLineIsVisible);
            eleSetting.SetAttributeValue("TimeStampIsVisible", TimeStampIsVisible);
            eleSetting.SetAttributeValue("LogLevelIsVisible", LogLevelIsVisible);
            return eleSetting;
        }

        #endregion Protected Methods
    }
}

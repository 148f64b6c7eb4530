/*
 * Holds and persists the settings of a logging step: the target user log, a level chosen from a
 * fixed list, and three string references for two titles and a content. The constructor creates
 * the references, looks up the logger service and fills the level list. DoSerialize writes each
 * piece as a child element, and DoDeserialize reads them back, resolving the user log through the
 * logger service by the stored ID. Only the content reference is given the wider list of accepted
 * types.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public class AtomLogSetting : AtomInputSettingBase
    {
        /// <summary>
        /// Element names for the serialized setting. SegLogLevel serves both as the level element's
        /// name and as the default selected level.
        /// </summary>
        private const string SegUserLog = "UserLog";

        private const string SegTitle1 = "Title1";
        private const string SegTitle2 = "Title2";
        private const string SegContent = "Content";
        private const string SegLogLevel = "Info";
        /// <summary>
        /// Target user log. It is null until set or deserialized, and it is written as -1 while
        /// null.
        /// </summary>
        private IUserLog _userLog;

        private IList<string> _logLevelList;
        private RefItem<string> _refTitle1;
        private RefItem<string> _refTitle2;
        private RefItem<string> _refContent;
        private string _selectedLogLevel = SegLogLevel;
        private ILoggerService _loggerService;
        private IList<Type> _compatibleTypes;

        public AtomLogSetting() : base()
        {
            // Types the content reference accepts. The titles never receive this list.
            _compatibleTypes = new List<Type>()
            {
                typeof(string),typeof(float),typeof(UInt32),typeof(Int32),typeof(bool),typeof(char),
                typeof(double),typeof(decimal),typeof(long),typeof(ulong),typeof(Int16),typeof(Int32),
                typeof(Int64),typeof(byte),typeof(DateTime),typeof(ushort),typeof(uint),typeof(ulong),typeof(object)
            };

            _refTitle1 = CreateRefItem<string>();
            _refTitle2 = CreateRefItem<string>();
            _refContent = CreateRefItem<string>();
            _refContent.CompatibleTypes = _compatibleTypes;
            // The service is looked up at construction, so it must be registered before this
            // setting is created, because DoDeserialize depends on it.
            _loggerService = ServiceManager.Instance.GetService<ILoggerService>();

            // Fixed choices for SelectedLogLevel, with the default first.
            _logLevelList = new List<string>()
           {
                SegLogLevel,
                "Warning",
                "Error"
           };


        }
        public IList<string> LogLevelList
        {
            get { return _logLevelList; }
        }
        public IUserLog UserLog
        {
            get { return _userLog; }

            set { _userLog = value; }
        }

        public string SelectedLogLevel
        {
            get { return _selectedLogLevel; }

            set { _selectedLogLevel = value; }
        }

        public RefItem<string> RefTitle1
        {
            get { return _refTitle1; }

            set { _refTitle1 = value; }
        }
        public RefItem<string> RefTitle2
        {
            get { return _refTitle2; }

            set { _refTitle2 = value; }
        }
        public RefItem<string> RefContent
        {
            get { return _refContent; }

            set { _refContent = value; }
        }

        public IList<Type> CompatibleTypes
        {
            get
            {
                return _compatibleTypes;
            }
        }
        /// <summary>
        /// The UserLog, Title1, Title2 and Content elements must be present, and each title and the
        /// content must wrap a RefItem element. The level element is optional; when it is absent,
        /// the current selection is kept.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {

            // The stored text is the ID that DoSerialize wrote, and it is passed to the logger
            // service as the lookup key.
            _userLog = _loggerService.GetUserLog(ele.Element(SegUserLog).Value) as IUserLog;

            XElement xEleLevel = ele.Element(SegLogLevel);
            if (xEleLevel != null)
            {
                _selectedLogLevel = xEleLevel.Value;
            }

            _refTitle1.Deserialize(ele.Element(SegTitle1).Element("RefItem"));
            _refTitle2.Deserialize(ele.Element(SegTitle2).Element("RefItem"));
            _refContent.Deserialize(ele.Element(SegContent).Element("RefItem"));
        }

        /// <summary>
        /// Writes the user log ID, the level and the three references under the element names that
        /// DoDeserialize looks for.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement element = new XElement(SegSetting);
            // -1 marks that no user log is set. The object cast lets -1 and the ID share one
            // conditional expression despite their different types.
            element.Add(new XElement(SegUserLog, _userLog == null ? (object)(-1) : _userLog.ID));
            element.Add(new XElement(SegLogLevel, _selectedLogLevel));

            element.Add(new XElement(SegTitle1, _refTitle1.Serialize()));
            element.Add(new XElement(SegTitle2, _refTitle2.Serialize()));
            element.Add(new XElement(SegContent, _refContent.Serialize()));
            return element;

        }
    }
}

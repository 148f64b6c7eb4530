/*
 * Maps help-topic keys, read from an XML file, to addresses inside a compiled help file and to
 * sample paths, and relays help-topic and title changes to subscribers through events. Initialize
 * must run before GetUri or GetSamplePath, because it creates the lookup those methods read. When
 * the XML file is absent, the lookup stays empty and both methods return null. Reset clears the
 * title and the main topic by raising their events with null, and leaves the module topic as it
 * is.
 */
namespace DALMELIO.Services.Zalnovio
{
    using System;
    using System.Collections.Generic;
    using DALMELIO.Core.Interfaces;
    using DALMELIO.Models.Base.Specific;

    public class HelpTopicService : IHelpTopicService,IResetService
    {
        public event EventHandler<string> MainHelpTopicChanged;
        public event EventHandler<string> ModuleHelpTopicChanged;
        public event EventHandler<string> TitleChanged;
        [Obsolete]
        public event EventHandler<string> ToolBoxHelpTopicChanged;

        IDictionary<string, HelpTopicInfo> _helpTopicKeyUrlDic;
        private readonly string _rootPath;
        private string _filePath = @"Documents\HelpTopic.xml";
        private string _helpFilePath = @"Documents\User Manual.chm";
        public HelpTopicService()
        {
            // Samples live two directory levels above RootPath: a RootPath of C:\App\bin\x gives
            // C:\App\Samples.
            _rootPath = System.IO.Path.Combine(System.IO.Directory.GetParent(DALMELIO.Core.ServiceManager.RootPath).Parent.FullName, "Samples");
        }

        public void Initialize()
        {
            _helpTopicKeyUrlDic = new Dictionary<string, HelpTopicInfo>();

            var rootPath = System.IO.Directory.GetParent(Core.ServiceManager.RootPath).Parent.FullName;
            var helpTopicfile = System.IO.Path.Combine(rootPath, _filePath);
            // The help file path is resolved against the same root as the XML, so CreateFullUrl
            // builds its URL from an absolute path.
            _helpFilePath = System.IO.Path.Combine(rootPath, _helpFilePath);

            if (!System.IO.File.Exists(helpTopicfile)) return;

            var xml = System.Xml.Linq.XElement.Load(helpTopicfile);
            SeekHelpTopic(_helpTopicKeyUrlDic, xml);

        }


        public void SetMainHelpTopic(string key)
        {
            // Events are raised with a null sender, so subscribers receive only the key.
            this.MainHelpTopicChanged?.Invoke(null, key);
        }

        public void SetModuleHelpTopic(string key)
        {
            this.ModuleHelpTopicChanged?.Invoke(null, key);
        }

        public void SetTitle(string title)
        {
            this.TitleChanged?.Invoke(null, title);
        }


        public void SetToolBoxHelpTopic(string key)
        {
            this.ToolBoxHelpTopicChanged?.Invoke(null, key);
        }

        /// <summary>
        /// Returns null for a null or empty key or for one not found in the XML; otherwise returns
        /// the topic's uri turned into a help-file URL.
        /// </summary>
        public string GetUri(string key)
        {
            string result = null;

            if (!string.IsNullOrEmpty(key) && _helpTopicKeyUrlDic.ContainsKey(key))
            {
                result = this.CreateFullUrl(_helpTopicKeyUrlDic[key].Uri);
            }

            return result;
        }

        public string GetSamplePath(string key)
        {
            string result = null;

            if (!string.IsNullOrEmpty(key) && _helpTopicKeyUrlDic.ContainsKey(key))
            {
                var sample = _helpTopicKeyUrlDic[key].Sample;
                if (!string.IsNullOrEmpty(sample))
                    result = System.IO.Path.Combine(_rootPath, sample);
            }

            return result;
        }

        /// <summary>
        /// Depth-first walk that registers the element itself before its children, so keyed
        /// elements may sit at any depth. When a key repeats, the first occurrence in document
        /// order wins and later ones are ignored. A missing uri or sample is stored as null.
        /// </summary>
        private void SeekHelpTopic(IDictionary<string, HelpTopicInfo> dic, System.Xml.Linq.XElement element)
        {
            System.Xml.Linq.XAttribute keyAttr = element.Attribute("key");
            System.Xml.Linq.XAttribute uriAttr = element.Attribute("uri");
            System.Xml.Linq.XAttribute sampleAttr = element.Attribute("sample");
            if (keyAttr != null
                && !string.IsNullOrEmpty(keyAttr.Value)
                && !dic.ContainsKey(keyAttr.Value))
            {
                dic.Add(keyAttr.Value, new HelpTopicInfo { Key = keyAttr.Value, Uri = uriAttr?.Value, Sample = sampleAttr?.Value });
            }

            if (element.HasElements)
            {
                foreach (var item in element.Elements())
                    this.SeekHelpTopic(dic, item);
            }
        }

        private String CreateFullUrl(String url)
        {
            // A help file at C:\App\Documents\User Manual.chm with uri intro.htm yields
            // mk:@MSITStore:C:\App\Documents\User Manual.chm::/intro.htm.
            return $"mk:@MSITStore:{_helpFilePath}::/{url}";
        }

        public void Reset()
        {
            SetTitle(null);
            SetMainHelpTopic(null);
        }
    }

    public class HelpTopicInfo
    {
        public string Key
        {
            get;set;
        }
        public string Uri
        {
            get; set;
        }
        public string Sample
        {
            get; set;
        }


        
    }
}

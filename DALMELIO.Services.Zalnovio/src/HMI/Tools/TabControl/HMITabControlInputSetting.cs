/*
 * Keeps an ordered list of windows, one per tab, and saves each window as the content of a TabItem
 * element in list order. Add creates and titles a new window, and Remove drops one. A load
 * rebuilds the list from the TabItem elements, so the tab order matches the saved order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.TabControl
{
    public class HMITabControlInputSetting : HMIInputSettingBase
    {
        #region Private Fields

        private const string SegTabItem = "TabItem";
        private const string SegTab = "Tab";

        private IList<IHMIWindow> _tabItem;

        #endregion Private Fields

        #region Public Constructors

        public HMITabControlInputSetting()
        {
            _tabItem = new List<IHMIWindow>();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// 选项卡元素
        /// </summary>
        public IList<IHMIWindow> TabItems
        {
            get { return _tabItem; }
            set { _tabItem = value; }
        }

        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// The title uses the count before adding, so with two tabs the new one is Tab2. After
        /// removing Tab1 from Tab0, Tab1 and Tab2, the next title is Tab2 again.
        /// </summary>
        public IHMIWindow Add()
        {
            var window = new HMIWindow();
            window.Title = $"{SegTab}{_tabItem.Count}";
            _tabItem.Add(window);
            return window;
        }
        public void Remove(IHMIWindow window)
        {
            // A window that is not in the list is ignored, and List.Remove takes out only the
            // first equal entry.
            if (_tabItem.Contains(window))
            {
                _tabItem.Remove(window);
            }
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele">节点</param>
        protected override void DoDeserialize(XElement ele)
        {
            // Loaded tabs replace whatever is already in the list.
            _tabItem.Clear();
            var tabItems = ele.Elements(SegTabItem);
            if (tabItems != null)
            {
                foreach (var e in tabItems)
                {
                    var window = new HMIWindow();
                    // Only the first child element of each TabItem is read, which is the window
                    // that DoSerialize wrote there; a TabItem with no children makes First throw.
                    window.Deserialize(e.Elements().First());
                    _tabItem.Add(window);
                }
            }
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns>节点数据</returns>
        protected override XElement DoSerialize()
        {
            var resultEle = new XElement(SegSetting);
            for (var i = 0; i < _tabItem.Count; i++)
            {
                resultEle.Add(new XElement(SegTabItem, _tabItem[i].Serialize()));
            }
            return resultEle;
        }

        #endregion Protected Methods

    }
}

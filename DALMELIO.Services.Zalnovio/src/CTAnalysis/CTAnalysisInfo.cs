/*
 * Holds one node of a tree of timing results: a name, a display name, a time value, a selection
 * flag and child nodes of the same interface type. Every property reads and writes its own private
 * field directly, with no checks.
 */
using System.Collections.Generic;


namespace DALMELIO.Services.Zalnovio.CTAnalysis
{
    public class CTAnalysisInfo : DALMELIO.Models.Base.Specific.ICTAnalysisInfo
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private double _timeUsed;
        public double TimeUsed
        {
            get { return _timeUsed; }
            set { _timeUsed = value; }
        }
        private bool _selected;
        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }
        //显示的名称
        private string _displayName;
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
        /// <summary>
        /// Starts as an empty list, so a new node can take children at once; the setter can still
        /// replace it with any list, or with null.
        /// </summary>
        private IList<DALMELIO.Models.Base.Specific.ICTAnalysisInfo> _children= new List<DALMELIO.Models.Base.Specific.ICTAnalysisInfo>();
        /// <summary>
        /// 节点
        /// </summary>
        public IList<DALMELIO.Models.Base.Specific.ICTAnalysisInfo> Children
        {
            get { return _children; }
            set { _children = value; }
        }
    }
}

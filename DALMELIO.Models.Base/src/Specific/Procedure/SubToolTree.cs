using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// The tree of tools inside a step (group, container, tool block), as offered for editing
    /// from the operator screen.
    /// </summary>
    public class SubToolTree
    {
        public SubToolTree(SubToolTree parent, SubToolMode mode, string id, string name)
        {
            Parent = parent;
            Mode = mode;
            ID = id;
            Name = name;
        }

        public SubToolTree Parent { get; set; }

        public List<SubToolTree> Children { get; } = new List<SubToolTree>();

        public SubToolMode Mode { get; }

        public string ID { get; }

        public string Name { get; }

        /// <summary>
        /// The ids from the root down to this node, joined by '/'.
        /// </summary>
        public string FullID => Parent == null ? ID : Parent.FullID + "/" + ID;

        /// <summary>
        /// The names from the root down to this node, joined by '/'.
        /// </summary>
        public string FullName => Parent == null ? Name : Parent.FullName + "/" + Name;
    }

    /// <summary>
    /// A step that holds tools of its own.
    /// </summary>
    public interface ISubToolContainer
    {
        SubToolTree GetSubTools();
    }

    /// <summary>
    /// One tool chosen from a sub tool tree, opened by its UniqueIndex on request. FullID and
    /// FullName are the '/'-joined ids and names from the root step down to the tool.
    /// </summary>
    public class SubToolInfo : ISerialize
    {
        public const string SegSubToolInfo = "SubToolInfo";
        private const string SegUniqueIndex = "UniqueIndex";
        private const string SegMode = "Mode";
        private const string SegID = "ID";
        private const string SegFullID = "FullID";
        private const string SegFullName = "FullName";

        public int UniqueIndex { get; set; }

        public SubToolMode Mode { get; set; }

        public string ID { get; set; }

        public string FullID { get; set; }

        public string FullName { get; set; }

        public XElement Serialize()
        {
            var ele = new XElement(SegSubToolInfo);
            ele.SetAttributeValue(SegUniqueIndex, UniqueIndex);
            ele.SetAttributeValue(SegMode, Mode);
            ele.SetAttributeValue(SegID, ID);
            ele.SetAttributeValue(SegFullID, FullID);
            ele.SetAttributeValue(SegFullName, FullName);
            return ele;
        }

        public void Deserialize(XElement ele)
        {
            UniqueIndex = ele.GetAttributeValue(SegUniqueIndex, 0);
            Mode = ele.GetAttributeValue(SegMode, default(SubToolMode));
            ID = ele.GetAttributeValue(SegID, string.Empty);
            FullID = ele.GetAttributeValue(SegFullID, string.Empty);
            FullName = ele.GetAttributeValue(SegFullName, string.Empty);
        }
    }

    /// <summary>
    /// A setting that keeps a list of sub tools.
    /// </summary>
    public interface ISubToolInputSetting
    {
        List<SubToolInfo> SubTools { get; set; }
    }
}

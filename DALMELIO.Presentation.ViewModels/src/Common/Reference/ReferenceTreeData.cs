/*
 * A node in a tree of reference sources that carries an id, display name, node kind, icon and
 * optional data type and value, plus selection and expansion flags that notify on change. AddChild
 * links both directions by setting the child's parent and appending the child, while the
 * constructor only stores the parent. Clones come back with no parent, and a deep clone rebuilds
 * the subtree beneath. ToString climbs the parent chain to build a dotted path for atom-output and
 * recipe-item nodes.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class ReferenceTreeData : NotificationObject
    {
        private string _id = string.Empty;
        private string _name = string.Empty;
        private ReferenceTreeData _parent;
        private ReferenceTreeNode _node = ReferenceTreeNode.None;
        private List<ReferenceTreeData> _children = new List<ReferenceTreeData>();
        private IconEnum _icon;
        private bool _isSelected;
        private bool _isExpanded;

        private System.Type _type;
        private object _value;

        public ReferenceTreeData(string id, string name, ReferenceTreeData parent, ReferenceTreeNode node,
            IconEnum icon, System.Type type = null, object value = null)
        {
            _id = id;
            _name = name;
            _parent = parent;
            _node = node;
            _icon = icon;
            _type = type;
            _value = value;
        }

        /// <summary>
        ///     标识
        /// </summary>
        public string Id => _id;

        /// <summary>
        ///     参考项名称
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;

                _name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Outside the constructor, Parent is set only by AddChild on the new parent.
        /// </summary>
        public ReferenceTreeData Parent
        {
            get => _parent;
            private set => _parent = value;
        }

        /// <summary>
        ///     参考项节点
        /// </summary>
        public ReferenceTreeNode Node => _node;

        /// <summary>
        ///     子级参考项节点集合
        /// </summary>
        public List<ReferenceTreeData> Children => _children;

        /// <summary>
        ///     图标
        /// </summary>
        public IconEnum Icon => _icon;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                RaisePropertyChanged();
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                    return;

                _isExpanded = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///     数据类型
        /// </summary>
        public System.Type Type => _type;

        /// <summary>
        ///     数据的值
        /// </summary>
        public object Value => _value;

        /// <summary>
        ///     是否是数据叶子节点
        /// </summary>
        public bool IsDataNode => Node == ReferenceTreeNode.AtomOutput ||
                                  Node == ReferenceTreeNode.VariableItem ||
                                  Node == ReferenceTreeNode.RecipeItem ||
                                  Node == ReferenceTreeNode.GroupInput ||
                                  Node == ReferenceTreeNode.Cancel ||
                                  Node == ReferenceTreeNode.AlgoFlowInput ||
                                  Node == ReferenceTreeNode.MPAItem ||
                                  Node == ReferenceTreeNode.AlgoFlowVariableItem;

        /// <summary>
        ///     克隆浅拷贝
        /// </summary>
        /// <returns></returns>
        public ReferenceTreeData ShallowClone()
        {
            // Type and Value are passed as the same references, so the copy shares them; the copy
            // starts with no parent and no children.
            return new ReferenceTreeData(_id, _name, null, _node, _icon, _type, _value)
            {
                IsSelected = _isSelected,
                IsExpanded = _isExpanded,
            };
        }

        /// <summary>
        ///     克隆深拷贝
        /// </summary>
        /// <returns></returns>
        public ReferenceTreeData DeepClone()
        {
            var newData = new ReferenceTreeData(_id, _name, null, _node, _icon, _type, _value)
            {
                IsSelected = _isSelected,
                IsExpanded = _isExpanded,
            };

            // Each copied child is attached with AddChild, so its Parent points at the new copy
            // rather than at the source node.
            foreach (var child in _children)
                newData.AddChild(child.DeepClone());

            return newData;
        }

        public void AddChild(ReferenceTreeData child)
        {
            // A child still listed under another parent is not removed from that list, so moving a
            // node leaves it listed under both parents.
            child.Parent = this;
            _children.Add(child);
        }

        public void SortChildren()
        {
            // A new list replaces the old one, so a list read earlier from Children keeps the old
            // order. OrderBy is stable and compares names with the default, culture-sensitive
            // string comparer.
            _children = _children.OrderBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Example: an AtomOutput node Out sits under atom A1, which sits under flow page P. The
        /// walk takes Out, then A1 makes it A1.Out, and P stops the walk, so the result is A1.Out.
        /// Blank names are skipped without a dot, and a chain of only blank names returns null.
        /// With no boundary ancestor, the walk goes up to and includes the root.
        /// </summary>
        public override string ToString()
        {
            string fullName = null;
            var data = this;

            switch (Node)
            {
                case ReferenceTreeNode.AtomOutput:
                    do
                    {
                        if (!string.IsNullOrWhiteSpace(data.Name))
                            fullName = string.IsNullOrWhiteSpace(fullName)
                                ? data.Name
                                : data.Name + "." + fullName;

                        data = data.Parent;
                    } while (data != null && data.Node != ReferenceTreeNode.FlowPageSet &&
                             data.Node != ReferenceTreeNode.FlowPage);

                    break;

                // This is the same walk, but it ends at the recipe set, whose name is left out.
                case ReferenceTreeNode.RecipeItem:
                    do
                    {
                        if (!string.IsNullOrWhiteSpace(data.Name))
                            fullName = string.IsNullOrWhiteSpace(fullName)
                                ? data.Name
                                : data.Name + "." + fullName;

                        data = data.Parent;
                    } while (data != null && data.Node != ReferenceTreeNode.RecipeSet);

                    break;

                default:
                    fullName = data.Name;
                    break;
            }

            return fullName;
        }
    }
}

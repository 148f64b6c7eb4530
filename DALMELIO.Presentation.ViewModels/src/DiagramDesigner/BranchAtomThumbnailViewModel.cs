/*
 * Extends a branch atom's thumbnail with one SubAtomThumbnailViewModel per branch node, kept in
 * step with the model's NodesChanged event. Added nodes become new entries, while removed ones are
 * disposed and their connectors removed from the flow pages. Every change or anchor move re-lays
 * out the entries around the branch's OutputAnchor. IsSubAtomsVisible is mirrored into the model's
 * IsNodesVisible, and when it is false the entries collapse onto the output anchor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    /// <summary>
    /// 分支控制原子缩略图视图模型
    /// </summary>
    public class BranchAtomThumbnailViewModel : AtomThumbnailViewModel
    {
        #region 字段

        private IFlowPageService _flowPageService;

        private IAtomBranchStart start;

        private double[] _subAtomsMargin = new double[4];

        private ObservableCollection<SubAtomThumbnailViewModel> _subAtoms = new ObservableCollection<SubAtomThumbnailViewModel>();

        private bool _isSubAtomsVisible = true;

        #endregion

        #region 构造函数

        public BranchAtomThumbnailViewModel(IAtomBranchStart atom) : base(atom) 
        {
            // When the atom's stored visibility is false this setter runs, writes the same value
            // back to the atom and lays out the still-empty list; when it is true nothing happens,
            // because the field already starts true.
            this.IsSubAtomsVisible = atom.IsNodesVisible;

            _flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();

            atom.NodesChanged += this.OnNodesChanged;

            // Existing nodes are loaded by replaying them as one synthetic change with every node
            // added and none removed, so one code path builds the initial list and handles later
            // changes.
            this.OnNodesChanged(this, new CollectionChangedArgs<IAtomBranchNode>(new List<IAtomBranchNode>(), new List<IAtomBranchNode>(atom.Nodes), -1));
        }

        #endregion
        
        #region 属性

        /// <summary>
        /// 获取或设置子原子的边距
        /// </summary>
        public double[] SubAtomsMargin
        {
            get => _subAtomsMargin;
            set
            {
                if (_subAtomsMargin != value)
                {
                    _subAtomsMargin = value;
                    this.RaisePropertyChanged("SubAtomsMargin");
                }
            }
        }

        /// <summary>
        /// 获取或设置子原子集合
        /// </summary>
        public ObservableCollection<SubAtomThumbnailViewModel> SubAtoms
        {
            get => _subAtoms;
            set
            {
                if (_subAtoms != value)
                {
                    _subAtoms = value;
                    this.RaisePropertyChanged("SubAtoms");
                }
            }
        }

        /// <summary>
        /// 获取或设置子原子是否可见
        /// </summary>
        public bool IsSubAtomsVisible
        {
            get => _isSubAtomsVisible;
            set
            {
                if (_isSubAtomsVisible != value)
                {
                    (this.Atom as IAtomBranchStart).IsNodesVisible = value;
                    _isSubAtomsVisible = value;
                    this.RaisePropertyChanged("IsSubAtomsVisible");

                    UpdateSubAtoms();
                }
            }
        }

        #endregion

        #region 方法

        protected override void OnClean()
        {
            base.OnClean();

            if(this.Atom is IAtomBranchStart atomBranchStart)
            {
                start = atomBranchStart;
                atomBranchStart.NodesChanged -= this.OnNodesChanged;
            }
        }

        private void OnNodesChanged(object sender, CollectionChangedArgs<IAtomBranchNode> e)
        {
            foreach (var newItem in e.AddedItems)
            {
                var count = this.SubAtoms.Count;
                // If any entry's Id ends with "_-1", new nodes are inserted at count - 1, just
                // ahead of the current last entry, instead of appended. With three entries, the
                // new one lands at index 2 and the former last moves to 3.
                if(this.SubAtoms.Any(n => n.Atom.Id.EndsWith("_-1")))
                {                    
                    if (count == 0)
                    {
                        this.SubAtoms.Add(new SubAtomThumbnailViewModel(newItem));
                    }
                    else
                    {
                        this.SubAtoms.Insert(count - 1, new SubAtomThumbnailViewModel(newItem));
                    }
                }
                else
                {
                    this.SubAtoms.Add(new SubAtomThumbnailViewModel(newItem));
                }
                
            }

            foreach(var item in e.RemovedItems)
            {
                // Entries are matched to removed nodes by Id; a node with no entry is skipped.
                var itemRemove = this.SubAtoms.FirstOrDefault(it => it.Atom.Id == item.Id);
                if(itemRemove != null)
                {
                    SubAtoms.Remove(itemRemove);
                    itemRemove.Dispose();
                    // Connectors whose source or target is the removed node are removed from the
                    // first child page that has any, and the search stops there.
                    foreach (var page in _flowPageService.FlowPageSet.ChildPages)
                    {
                        var connectors = page.Connectors.Where(it => it.SourceAtom.Equals(item) || it.TargetAtom.Equals(item));
                        if (connectors != null && connectors.Any())
                        {
                            var items = new List<IDiagramDesignItem>(connectors);
                            page.RemoveDesignItems(items);
                            break;
                        }                       
                    }
                }
            }
            
            // Layout runs once, after all additions and removals in the event.
            UpdateSubAtoms();
        }

        protected override void UpdateAnchorPoints()
        {
            base.UpdateAnchorPoints();

            // The base call comes first because sub atom positions are computed from the refreshed
            // OutputAnchor.
            UpdateSubAtoms();
        }

        private void UpdateSubAtoms()
        {
            if (!this.IsSubAtomsVisible)
            {
                foreach(var subAtom in SubAtoms)
                {
                    // Hidden mode stacks every entry's output anchor on the branch's own output
                    // anchor.
                    subAtom.AtomOutputAnchor.Point = this.OutputAnchor.Point;
                }
            }
            else
            {
                var subAtomCount = this.SubAtoms.Count;
                for (int i = 0; i < subAtomCount; i++)
                {
                    var subAtomViewModel = this.SubAtoms[i];
                    // Entries are centred vertically on the output anchor. With n = 3 and h = 20,
                    // the start Y values for i = 0, 1, 2 are 30, 10 and -10, and the anchor Y
                    // offsets from OutputAnchor.Y are -20, 0 and +20. Each anchor X is the output
                    // anchor X plus connector width plus atom width.
                    subAtomViewModel.ConnectorStartPoint = new DPoint(0, subAtomCount * subAtomViewModel.AtomHeight / 2 - subAtomViewModel.AtomHeight * i);
                    subAtomViewModel.ConnectorEndPoint = new DPoint(AtomGeometryUtil.SubAtomConnectorWidth, subAtomViewModel.AtomHeight / 2);
                    subAtomViewModel.AtomOutputAnchor.Point = new DPoint()
                    {
                        X = this.OutputAnchor.Point.X + subAtomViewModel.ConnectorWidth + subAtomViewModel.AtomWidth,
                        Y = this.OutputAnchor.Point.Y - (subAtomCount * subAtomViewModel.AtomHeight / 2 - subAtomViewModel.AtomHeight * i - subAtomViewModel.AtomHeight / 2)
                    };
                    // Point is changed on the existing DiagramPoint, so the AtomOutputAnchor
                    // setter that syncs AdornerConnectorStartPoint never runs; this line does that
                    // sync.
                    subAtomViewModel.AdornerConnectorStartPoint = subAtomViewModel.AtomOutputAnchor.Point;
                }
                
                this.SubAtomsMargin = AtomGeometryUtil.GetSubAtomsMargin(subAtomCount);
            }
        }

        #endregion

    }
}

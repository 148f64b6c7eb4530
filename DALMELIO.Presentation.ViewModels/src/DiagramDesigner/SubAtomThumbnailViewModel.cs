/*
 * Represents one branch node drawn beside its branch atom: a captioned cell plus the connector
 * that links it to the branch. Size constants come from AtomGeometryUtil at construction. The
 * connector points and output anchor are set from outside by BranchAtomThumbnailViewModel's
 * layout. Content follows the node's ConditionInfo.Case through the Updated event, and Dispose
 * removes that subscription once the entry is dropped.
 */
using System;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    /// <summary>
    /// 子原子缩略图视图模型
    /// </summary>
    public class SubAtomThumbnailViewModel : SelectableViewModel, IAdornerConnector
    {
        /// <summary>
        /// Start of the adorner connector. It follows the output anchor point, either through the
        /// AtomOutputAnchor setter or by direct assignment from the branch layout.
        /// </summary>
        private DPoint _adornerConnectorStartPoint;

        /// <summary>
        /// 子原子文本
        /// </summary>
        private string _content;

        /// <summary>
        /// 连接线宽度
        /// </summary>
        private double _connectorWidth;

        /// <summary>
        /// 连接线起点坐标
        /// </summary>
        private DPoint _connectorStartPoint;

        /// <summary>
        /// 连接线终点坐标
        /// </summary>
        private DPoint _connectorEndPoint;

        /// <summary>
        /// 单元宽度
        /// </summary>
        private double _cellWidth;

        /// <summary>
        /// 单元高度
        /// </summary>
        private double _cellHeight;

        /// <summary>
        /// 原子宽度
        /// </summary>
        private double _atomWidth;

        /// <summary>
        /// 原子高度
        /// </summary>
        private double _atomHeight;

        /// <summary>
        /// 子流程状态脚的对象
        /// </summary>
        private IAtomBranchNode _atom;

        private double[] _cellCornerRadius = new double[4];

        private DiagramPoint _atomOutputAnchor = new DiagramPoint();
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="atom">子原子</param>
        public SubAtomThumbnailViewModel(IAtomBranchNode atom)
        {
            _atom = atom;
            // Sizes are copied from AtomGeometryUtil rather than computed; CellWidth and
            // CellHeight have private setters, so outside code cannot change them afterwards.
            _connectorWidth = AtomGeometryUtil.SubAtomConnectorWidth;
            _atomWidth = AtomGeometryUtil.SubAtomWidth;
            _atomHeight = AtomGeometryUtil.SubAtomHeight;
            _cellHeight = AtomGeometryUtil.SubAtomCellHeight;
            _cellWidth = AtomGeometryUtil.SubAtomCellWidth;
            _cellCornerRadius = AtomGeometryUtil.GetAtomCellCornerRadius(AtomType.SubBranch);

            _atom.ConditionInfo.Updated += this.OnUpdated;
            // Calling the handler once seeds Content with the current Case, which otherwise would
            // stay null until the first Updated event.
            this.OnUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// 释放所有内存
        /// </summary>
        public void Dispose()
        {
            // Detaches from ConditionInfo.Updated; after this, Case changes no longer reach
            // Content.
            _atom.ConditionInfo.Updated-= this.OnUpdated;
        }

        private void OnUpdated(object sender, EventArgs e)
        {
            this.Content = _atom.ConditionInfo.Case;
        }

        /// <summary>
        /// 获取对应的子原子
        /// </summary>
        public IAtom Atom => _atom;

        /// <summary>
        /// 获取或设置子原子文本
        /// </summary>
        public string Content
        {
            get => _content;
            set
            {
                if(_content != value)
                {
                    _content = value;
                    this.RaisePropertyChanged("Content");
                }
            }
        }

        /// <summary>
        /// 获取连接线宽度
        /// </summary>
        public double ConnectorWidth => _connectorWidth;

        /// <summary>
        /// 获取或设置连接线起点坐标
        /// </summary>
        public DPoint ConnectorStartPoint 
        {
            // Set by the branch layout relative to this entry: the start Y depends on the entry's
            // index and the total count, while the end point sits at half the atom height.
            get => _connectorStartPoint;
            set
            {
                if(_connectorStartPoint != value)
                {
                    _connectorStartPoint = value;
                    this.RaisePropertyChanged("ConnectorStartPoint");
                }
            }
        }

        /// <summary>
        /// 获取或设置连接线终点坐标
        /// </summary>
        public DPoint ConnectorEndPoint
        {
            get => _connectorEndPoint;
            set
            {
                if (_connectorEndPoint != value)
                {
                    _connectorEndPoint = value;
                    this.RaisePropertyChanged("ConnectorEndPoint");
                }
            }
        }

        /// <summary>
        /// 获取或设置原子宽度
        /// </summary>
        public double AtomWidth
        {
            // Changing AtomWidth or AtomHeight only updates this entry; positions already computed
            // by the branch layout stay as they are until it runs again.
            get => _atomWidth;
            set
            {
                if (_atomWidth != value)
                {
                    _atomWidth = value;
                    this.RaisePropertyChanged("AtomWidth");
                }
            }
        }

        /// <summary>
        /// 获取或设置原子高度
        /// </summary>
        public double AtomHeight
        {
            get => _atomHeight;
            set
            {
                if (_atomHeight != value)
                {
                    _atomHeight = value;
                    this.RaisePropertyChanged("AtomHeight");
                }
            }
        }

        /// <summary>
        /// 获取子流程状态单元格的宽度
        /// </summary>
        public double CellWidth
        {
            get => _cellWidth;
            private set
            {
                if (_cellWidth != value)
                {
                    _cellWidth = value;
                    this.RaisePropertyChanged("CellWidth");
                }
            }
        }

        /// <summary>
        /// 获取子流程状态单元格的高度
        /// </summary>
        public double CellHeight
        {
            get { return _cellHeight; }
            private set
            {
                if (_cellHeight != value)
                {
                    _cellHeight = value;
                    this.RaisePropertyChanged("CellHeight");
                }
            }
        }

        public double[] CellCornerRadius
        {
            get => _cellCornerRadius;
            set
            {
                // The array is compared by reference, so editing its elements in place raises no
                // change notification; assign a new array instead.
                if (_cellCornerRadius != value)
                {
                    _cellCornerRadius = value;
                    this.RaisePropertyChanged("CellCornerRadius");
                }
            }
        }

        public DiagramPoint AtomOutputAnchor
        {
            get => _atomOutputAnchor;
            set
            {
                if(_atomOutputAnchor != value)
                {
                    _atomOutputAnchor = value;
                    // Replacing the whole anchor keeps AdornerConnectorStartPoint on its point;
                    // changing the Point of the existing anchor bypasses this setter and does not.
                    this.AdornerConnectorStartPoint = value.Point;
                    this.RaisePropertyChanged("AtomOutputAnchor");
                }
            }
        }

        public DPoint AdornerConnectorStartPoint
        {
            get => _adornerConnectorStartPoint;
            set
            {
                if (_adornerConnectorStartPoint != value)
                {
                    _adornerConnectorStartPoint = value;
                    this.RaisePropertyChanged("AdornerConnectorStartPoint");
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using DALMELIO.Presentation.Shell.Common.Graphic.Helpers;

namespace DALMELIO.Presentation.Shell.Common.Graphic.CustomGeometries
{
    /// <summary>
    /// A caliper line: the segment from StartPoint to EndPoint with CaliperCount boxes spaced
    /// evenly along it (box i is centred at start + (end - start) * (2i + 1) / (2 * count)), each
    /// RectangleWidth along the line and RectangleHeight across it, and an arrow from the
    /// segment's middle across the line to the boxes' bottom side, which is the search direction.
    /// </summary>
    public class CaliperLine : RLine
    {
        public static readonly DependencyProperty CaliperCountProperty = DependencyProperty.Register(
            nameof(CaliperCount), typeof(int), typeof(CaliperLine), new FrameworkPropertyMetadata(4, GeometryChanged));

        public static readonly DependencyProperty IsArrowTowardOutsideProperty = DependencyProperty.Register(
            nameof(IsArrowTowardOutside), typeof(bool), typeof(CaliperLine), new FrameworkPropertyMetadata(true));

        private Point mArrowTip;
        private Point mArrowBase;

        public int CaliperCount
        {
            get { return (int)GetValue(CaliperCountProperty); }
            set { SetValue(CaliperCountProperty, value); }
        }

        /// <summary>Which side of the line, as shown, the arrow points to; set by the region.</summary>
        public bool IsArrowTowardOutside
        {
            get { return (bool)GetValue(IsArrowTowardOutsideProperty); }
            set { SetValue(IsArrowTowardOutsideProperty, value); }
        }

        /// <summary>The boxes in order from StartPoint, hidden ones included.</summary>
        public List<CaliperInfo> CaliperLocationInfos
        {
            get
            {
                var infos = new List<CaliperInfo>();
                var angle = GeometryHelper.GetAngleOfLine(StartPoint, EndPoint);
                for (int i = 0; i < CaliperCount; i++)
                {
                    double t = (2.0 * i + 1) / (2.0 * CaliperCount);
                    var center = new Point(StartPoint.X + (EndPoint.X - StartPoint.X) * t, StartPoint.Y + (EndPoint.Y - StartPoint.Y) * t);
                    infos.Add(new CaliperInfo(center, angle, RectangleWidth, RectangleHeight));
                }
                return infos;
            }
        }

        /// <summary>Raised with the arrow's line, tip first, whenever the arrow moves.</summary>
        public event Action<object, Line> OnArrowLineChanged;

        protected override void AddToGeometry(GeometryGroup geometry)
        {
            var infos = CaliperLocationInfos;
            for (int i = 0; i < infos.Count; i++)
            {
                if (HideRectangles != null && HideRectangles.Contains(i))
                {
                    continue;
                }
                geometry.Children.Add(CaliperShapes.CreateBox(infos[i]));
            }
            geometry.Children.Add(CaliperShapes.CreateArrow(mArrowBase, mArrowTip, RectangleHeight / 4));
        }

        protected override void OnGeometryChanged()
        {
            // The arrow runs from the middle of the line half a box height across it, to the side
            // that is "bottom" for the boxes.
            var middle = new Point((StartPoint.X + EndPoint.X) / 2, (StartPoint.Y + EndPoint.Y) / 2);
            var tip = new CaliperInfo(middle, GeometryHelper.GetAngleOfLine(StartPoint, EndPoint), 0, RectangleHeight).BottomLeft;
            if (tip != mArrowTip || middle != mArrowBase)
            {
                mArrowTip = tip;
                mArrowBase = middle;
                OnArrowLineChanged?.Invoke(this, new Line { X1 = tip.X, Y1 = tip.Y, X2 = middle.X, Y2 = middle.Y });
            }
            base.OnGeometryChanged();
        }
    }
}

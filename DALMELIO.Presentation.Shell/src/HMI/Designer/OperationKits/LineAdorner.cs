/*
 * An adorner that draws dashed guide lines over its element. For each point in the parameters'
 * orientation map it draws a horizontal line at the point's Y from 0 to Size.X, or a vertical line
 * at its X from 0 to Size.Y.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DALMELIO.Presentation.ViewModels.HMI;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer.OperationKits {
    public class LineAdorner : Adorner {
        private AdornerParameters _parameters;
        private Pen _pen;
        public LineAdorner(UIElement adornedElement, AdornerParameters parameters) : base(adornedElement) {
            this._parameters = parameters;
            this._pen = new Pen((Brush)(new BrushConverter()).ConvertFromString("#7fff7f"), 1D);
            // The dash array {2} is scaled by the pen thickness of 1, so dashes and gaps are each
            // 2 units long.
            this._pen.DashStyle = new DashStyle(new double[] {
            2.0D
        }, 2.0D);
        }

        protected override void OnRender(DrawingContext drawingContext) {
            if (this._parameters != null && this._parameters.PointsOrientationDic != null) {
                foreach (var data in this._parameters.PointsOrientationDic) {
                    if (data.Value == Models.Base.Specific.Enums.VPOrientationEnum.Horizontal) {
                        drawingContext.DrawLine(this._pen, new Point(0.0D, data.Key.Y), new Point(this._parameters.Size.X, data.Key.Y));

                    } else {
                        // Any orientation other than Horizontal falls through to a vertical line.
                        drawingContext.DrawLine(this._pen, new Point(data.Key.X, 0.0D), new Point(data.Key.X, this._parameters.Size.Y));
                    }
                }
            }
        }
    }
}

/*
 * A canvas that turns its Parameters property into guide-line adorners. Setting a non-null value
 * adds a LineAdorner built from that value to the canvas's adorner layer. Setting null removes
 * every adorner on the canvas. Nothing happens when no adorner layer is found above the canvas,
 * for example before the canvas is in a visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DALMELIO.Presentation.ViewModels.HMI;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer.OperationKits
{
    public class AdornerCanvas : Canvas
    {
        /// <summary>
        /// DependencyProperty
        /// </summary>
        public static readonly DependencyProperty ParametersProperty = DependencyProperty.Register("Parameters", typeof(AdornerParameters), typeof(AdornerCanvas), new PropertyMetadata(default(AdornerParameters), new PropertyChangedCallback(AdornerChangedCallback)));


        /// <summary>
        /// 参数
        /// </summary>
        public AdornerParameters Parameters { get { return (AdornerParameters)GetValue(ParametersProperty); } set { SetValue(ParametersProperty, value); } }

        private static void AdornerChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdornerParameters newValue = e.NewValue as AdornerParameters;
            AdornerCanvas canvas = d as AdornerCanvas;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(canvas);
            // The change is dropped here and is not retried later.
            if (layer == null) return;
            if (newValue != null)
            {
                // Each non-null value adds another adorner, and earlier ones stay until null is
                // set.
                layer.Add(new LineAdorner(canvas, newValue));
            }
            else
            {
                var adorners = layer.GetAdorners(canvas);
                if (adorners != null)
                {
                    for (int i = adorners.Length - 1; i >= 0; i--)
                    {
                        layer.Remove(adorners[i]);
                    }
                }
            }
        }
    }
}

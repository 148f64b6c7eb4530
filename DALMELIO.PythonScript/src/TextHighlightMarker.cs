/*
 * Background renderer that paints a translucent yellow band over a fixed document range given as
 * offset and length. The range is stored as plain integers at construction, so it does not move
 * when text before it is edited. Draw builds the band with BackgroundGeometryBuilder across every
 * visual line the range touches, using a new brush with alpha 80 on each call. Any exception is
 * swallowed, so a bad range draws nothing instead of failing the render.
 */
using DALMELIO.AvalonEdit.Document;
using DALMELIO.AvalonEdit.Rendering;
using System.Windows;
using System.Windows.Media;

namespace DALMELIO.PythonScript
{
    /// <summary>
    /// 文本高亮标记
    /// </summary>
    public class TextHighlightMarker : IBackgroundRenderer
    {
        /// <summary>
        /// 起始序号
        /// </summary>
        public int Offset { get; }

        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; }

        /// <summary>
        /// 查询的结束序号
        /// </summary>
        public int EndOffset => Offset + Length;

        public TextHighlightMarker(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public KnownLayer Layer => KnownLayer.Background;

        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            try
            {
                var geometryBuilder = new BackgroundGeometryBuilder();
                // The TextSegment only carries the range for the geometry builder.
                var segment = new TextSegment { StartOffset = Offset, Length = Length };
                geometryBuilder.AddSegment(textView, segment);
                var geometry = geometryBuilder.CreateGeometry();


                if (geometry != null)
                {
                    // 高亮颜色（黄色）
                    var highlightBrush = new SolidColorBrush(Color.FromArgb(80, 255, 255, 0));
                    drawingContext.DrawGeometry(highlightBrush, null, geometry);
                }
            }
            catch
            {
                // 忽略异常
            }
        }
    }

}

/*
 * Paints a background brush across the full text of one fixed line number;
 * IxmeLixEditor.SetLineStyle adds one instance per highlighted line to the text view's line
 * transformers. The number is matched against AvalonEdit's 1-based DocumentLine.LineNumber.
 */
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
using System.Windows.Media;


namespace EvrinexDifferTool
{
    public class LineColorizer : DocumentColorizingTransformer
    {
        private int lineNumber;
        private SolidColorBrush colorBrush;

        public LineColorizer(int lineNumber, SolidColorBrush color)
        {
            this.lineNumber = lineNumber;
            this.colorBrush = color;
        }



        protected override void ColorizeLine(DocumentLine line)
        {
            // Deleted lines are skipped; the match is by number, so after edits the colour stays
            // on that line number rather than following the text.
            if (!line.IsDeleted && line.LineNumber == lineNumber)
            {
                ChangeLinePart(
                    line.Offset,
                    line.EndOffset,
                    element => ApplyChanges(element));
            }

        }

        private void ApplyChanges(VisualLineElement element)
        {
            element.TextRunProperties.SetBackgroundBrush(colorBrush);
        }
    }
}

// Stand-in for AvalonEdit (the WPF text editor): the editor control. It holds a text area on a
// document, with the text, caret and selection members that its callers use; the text is not drawn.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#if ICSHARPCODE
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;
namespace ICSharpCode.AvalonEdit
#else
using DALMELIO.AvalonEdit.Document;
using DALMELIO.AvalonEdit.Editing;
using DALMELIO.AvalonEdit.Highlighting;
namespace DALMELIO.AvalonEdit
#endif
{
    public class TextEditorOptions
    {
        public bool EnableHyperlinks { get; set; } = true;
        public bool EnableEmailHyperlinks { get; set; } = true;
        public bool EnableVirtualSpace { get; set; }
        public bool ShowSpaces { get; set; }
        public bool ShowTabs { get; set; }
        public bool ShowEndOfLine { get; set; }
        public bool EnableRectangularSelection { get; set; } = true;
        public bool EnableTextDragDrop { get; set; } = true;
        public bool AllowScrollBelowDocument { get; set; }
        public bool ShowBoxForControlCharacters { get; set; } = true;
        public bool HighlightCurrentLine { get; set; }
    }

    /// <summary>A 1-based line and column in the text.</summary>
    public struct TextViewPosition
    {
        public TextViewPosition(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; set; }
        public int Column { get; set; }
    }

    public class TextEditor : Control
    {
        public TextEditor()
        {
            TextArea = new TextArea { Document = new TextDocument() };
            TextArea.TextView.Options = Options;
            TextArea.DocumentChanged += (s, e) => TextChanged?.Invoke(this, EventArgs.Empty);
        }

        public TextArea TextArea { get; }
        public TextEditorOptions Options { get; } = new TextEditorOptions();
        public IHighlightingDefinition SyntaxHighlighting { get; set; }
        public bool ShowLineNumbers { get; set; }
        public Brush LineNumbersForeground { get; set; }

        /// <summary>Raised after each change of the document's text.</summary>
        public event EventHandler TextChanged;

        public TextDocument Document
        {
            get => TextArea.Document;
            set => TextArea.Document = value;
        }

        public string Text
        {
            get => Document.Text;
            set => Document.Text = value;
        }

        public int CaretOffset
        {
            get => TextArea.Caret.Offset;
            set => TextArea.Caret.Offset = value;
        }

        public string SelectedText => TextArea.Selection.GetText();

        public int SelectionStart => TextArea.Selection.IsEmpty ? CaretOffset : TextArea.Selection.StartOffset;

        public int SelectionLength => TextArea.Selection.EndOffset - TextArea.Selection.StartOffset;

        public void Select(int start, int length) =>
            TextArea.Selection = Selection.Create(TextArea, start, start + length);

        /// <summary>No line is laid out, so no point lies on the text.</summary>
        public TextViewPosition? GetPositionFromPoint(Point point) => null;
    }
}

// Stand-in for AvalonEdit (the WPF text editor): the text area, its caret and selection. Typed text
// goes into the document at the caret; nothing is laid out or drawn but what TextView draws.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

#if ICSHARPCODE
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
namespace ICSharpCode.AvalonEdit.Editing
#else
using DALMELIO.AvalonEdit.Document;
using DALMELIO.AvalonEdit.Rendering;
namespace DALMELIO.AvalonEdit.Editing
#endif
{
    public class TextArea : Control
    {
        private TextDocument mDocument;
        private Selection mSelection;

        public TextArea()
        {
            TextView = new TextView();
            Caret = new Caret(this);
            mSelection = Selection.Create(this, 0, 0);
            Focusable = true;
        }

        public TextView TextView { get; }
        public Caret Caret { get; }
        public Brush SelectionBrush { get; set; }
        public Pen SelectionBorder { get; set; }

        /// <summary>Raised when the document is replaced and when its text changes.</summary>
        public event EventHandler DocumentChanged;
        public event EventHandler SelectionChanged;
        public event TextCompositionEventHandler TextEntering;
        public event TextCompositionEventHandler TextEntered;

        public TextDocument Document
        {
            get => mDocument;
            set
            {
                if (mDocument != null)
                    mDocument.TextChanged -= OnDocumentTextChanged;
                mDocument = value;
                if (mDocument != null)
                    mDocument.TextChanged += OnDocumentTextChanged;
                OnDocumentTextChanged(this, EventArgs.Empty);
            }
        }

        public Selection Selection
        {
            get => mSelection;
            set
            {
                mSelection = value ?? Selection.Create(this, Caret.Offset, Caret.Offset);
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnDocumentTextChanged(object sender, EventArgs e)
        {
            Caret.Offset = Math.Min(Caret.Offset, mDocument?.TextLength ?? 0);
            mSelection = Selection.Create(this, Caret.Offset, Caret.Offset);
            DocumentChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Typed text replaces the selection, or is inserted at the caret.</summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (e.Handled || mDocument == null || string.IsNullOrEmpty(e.Text))
                return;
            TextEntering?.Invoke(this, e);
            if (e.Handled)
                return;
            int start = mSelection.IsEmpty ? Caret.Offset : mSelection.StartOffset;
            int length = mSelection.IsEmpty ? 0 : mSelection.EndOffset - mSelection.StartOffset;
            mDocument.Replace(start, length, e.Text);
            Caret.Offset = start + e.Text.Length;
            e.Handled = true;
            TextEntered?.Invoke(this, e);
        }
    }

    public sealed class Caret
    {
        private readonly TextArea mTextArea;
        private int mOffset;

        internal Caret(TextArea textArea)
        {
            mTextArea = textArea;
        }

        public event EventHandler PositionChanged;

        public int Offset
        {
            get => mOffset;
            set
            {
                int offset = Math.Max(0, Math.Min(value, mTextArea.Document?.TextLength ?? 0));
                if (offset == mOffset)
                    return;
                mOffset = offset;
                PositionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>1-based line of the caret.</summary>
        public int Line => mTextArea.Document?.GetLineByOffset(mOffset).LineNumber ?? 1;

        /// <summary>1-based column of the caret.</summary>
        public int Column => mTextArea.Document == null ? 1 : mOffset - mTextArea.Document.GetLineByOffset(mOffset).Offset + 1;

        /// <summary>Nothing is laid out, so there is nothing to scroll.</summary>
        public void BringCaretToView()
        {
        }
    }

    /// <summary>The selected run of the text area's document.</summary>
    public sealed class Selection
    {
        private readonly TextArea mTextArea;

        private Selection(TextArea textArea, int startOffset, int endOffset)
        {
            mTextArea = textArea;
            StartOffset = Math.Min(startOffset, endOffset);
            EndOffset = Math.Max(startOffset, endOffset);
        }

        public int StartOffset { get; }
        public int EndOffset { get; }
        public bool IsEmpty => StartOffset == EndOffset;

        public static Selection Create(TextArea textArea, int startOffset, int endOffset) =>
            new Selection(textArea, startOffset, endOffset);

        public string GetText() =>
            IsEmpty || mTextArea.Document == null ? string.Empty : mTextArea.Document.Text.Substring(StartOffset, EndOffset - StartOffset);
    }
}

// Stand-in for AvalonEdit (the WPF text editor): the document model. A document holds its text and
// finds its lines; a segment is a run of text given by its offset and length.
using System;

#if ICSHARPCODE
namespace ICSharpCode.AvalonEdit.Document
#else
namespace DALMELIO.AvalonEdit.Document
#endif
{
    public interface ISegment
    {
        int Offset { get; }
        int Length { get; }
        int EndOffset { get; }
    }

    public class TextSegment : ISegment
    {
        public int StartOffset { get; set; }
        public int Length { get; set; }
        public int EndOffset => StartOffset + Length;
        int ISegment.Offset => StartOffset;
    }

    /// <summary>A line of a document, without its line break.</summary>
    public sealed class DocumentLine : ISegment
    {
        internal DocumentLine(int lineNumber, int offset, int length)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
        }

        public int LineNumber { get; }
        public int Offset { get; }
        public int Length { get; }
        public int EndOffset => Offset + Length;

        /// <summary>A line is read from the text as it is when asked for and is not followed through
        /// later changes, so none is ever marked deleted.</summary>
        public bool IsDeleted => false;
    }

    public sealed class TextDocument
    {
        private string mText = string.Empty;

        /// <summary>Raised after each change of the text.</summary>
        public event EventHandler TextChanged;

        public string Text
        {
            get => mText;
            set
            {
                mText = value ?? string.Empty;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int TextLength => mText.Length;

        /// <summary>The name of the file the text is edited as.</summary>
        public string FileName { get; set; }

        public char GetCharAt(int offset) => mText[offset];

        public string GetText(ISegment segment) => mText.Substring(segment.Offset, segment.Length);

        public void Replace(ISegment segment, string text) => Replace(segment.Offset, segment.Length, text);

        public void Replace(int offset, int length, string text)
        {
            if (offset < 0 || length < 0 || offset + length > mText.Length)
                throw new ArgumentOutOfRangeException(nameof(offset));
            Text = mText.Substring(0, offset) + (text ?? string.Empty) + mText.Substring(offset + length);
        }

        /// <summary>The line that holds the offset (an offset on a line break belongs to the line it ends).</summary>
        public DocumentLine GetLineByOffset(int offset)
        {
            if (offset < 0 || offset > mText.Length)
                throw new ArgumentOutOfRangeException(nameof(offset));
            return FindLine((number, start, end) => offset <= end);
        }

        /// <summary>The line of the 1-based number.</summary>
        public DocumentLine GetLineByNumber(int number)
        {
            if (number < 1)
                throw new ArgumentOutOfRangeException(nameof(number));
            return FindLine((n, start, end) => n == number) ?? throw new ArgumentOutOfRangeException(nameof(number));
        }

        private DocumentLine FindLine(Func<int, int, int, bool> match)
        {
            int number = 1, start = 0;
            while (true)
            {
                int end = mText.IndexOfAny(new[] { '\r', '\n' }, start);
                if (end < 0)
                    return match(number, start, mText.Length) ? new DocumentLine(number, start, mText.Length - start) : null;
                if (match(number, start, end))
                    return new DocumentLine(number, start, end - start);
                start = end + (mText[end] == '\r' && end + 1 < mText.Length && mText[end + 1] == '\n' ? 2 : 1);
                number++;
            }
        }
    }
}

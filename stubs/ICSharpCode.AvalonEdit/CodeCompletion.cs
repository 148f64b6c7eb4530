// Stand-in for AvalonEdit (the WPF text editor): the code completion window. It lists the
// completion data; picking an entry (double click or Enter) lets it complete the text typed since
// the window opened.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

#if ICSHARPCODE
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
namespace ICSharpCode.AvalonEdit.CodeCompletion
#else
using DALMELIO.AvalonEdit.Document;
using DALMELIO.AvalonEdit.Editing;
namespace DALMELIO.AvalonEdit.CodeCompletion
#endif
{
    public interface ICompletionData
    {
        ImageSource Image { get; }
        string Text { get; }
        object Content { get; }
        object Description { get; }
        double Priority { get; }
        void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs);
    }

    public class CompletionList : ContentControl
    {
        private readonly ObservableCollection<ICompletionData> mData = new ObservableCollection<ICompletionData>();

        public CompletionList()
        {
            ListBox = new ListBox { ItemsSource = mData, DisplayMemberPath = nameof(ICompletionData.Content) };
            Content = ListBox;
        }

        public ListBox ListBox { get; }
        public IList<ICompletionData> CompletionData => mData;
    }

    public class CompletionWindow : Window
    {
        private readonly TextArea mTextArea;

        public CompletionWindow(TextArea textArea)
        {
            mTextArea = textArea;
            StartOffset = textArea.Caret.Offset;
            CompletionList = new CompletionList();
            Content = CompletionList;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowActivated = false;
            CompletionList.ListBox.MouseDoubleClick += (s, e) => RequestInsertion(e);
            CompletionList.ListBox.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter) RequestInsertion(e);
                else if (e.Key == Key.Escape) Close();
            };
        }

        public CompletionList CompletionList { get; }

        /// <summary>The offset of the caret when the window opened.</summary>
        public int StartOffset { get; set; }

        private void RequestInsertion(EventArgs e)
        {
            if (CompletionList.ListBox.SelectedItem is ICompletionData data)
            {
                int end = Math.Max(StartOffset, mTextArea.Caret.Offset);
                data.Complete(mTextArea, new TextSegment { StartOffset = StartOffset, Length = end - StartOffset }, e);
            }
            Close();
        }
    }
}

// Stand-in for AvalonEdit (the WPF text editor): a search result is a segment that gives its
// replacement text.
using DALMELIO.AvalonEdit.Document;

namespace DALMELIO.AvalonEdit.Search
{
    public interface ISearchResult : ISegment
    {
        string ReplaceWith(string replacement);
    }
}

// Stand-in for AvalonEdit (the WPF text editor): a search result is a segment that gives its
// replacement text.

#if ICSHARPCODE
using ICSharpCode.AvalonEdit.Document;
namespace ICSharpCode.AvalonEdit.Search
#else
using DALMELIO.AvalonEdit.Document;
namespace DALMELIO.AvalonEdit.Search
#endif
{
    public interface ISearchResult : ISegment
    {
        string ReplaceWith(string replacement);
    }
}

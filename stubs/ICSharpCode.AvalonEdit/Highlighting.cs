// Stand-in for AvalonEdit (the WPF text editor): syntax highlighting. The editor's built-in
// language definitions are not there, so the manager finds none.
using System.Windows.Media;

#if ICSHARPCODE
namespace ICSharpCode.AvalonEdit.Highlighting
#else
namespace DALMELIO.AvalonEdit.Highlighting
#endif
{
    public interface IHighlightingDefinition
    {
        HighlightingColor GetNamedColor(string name);
    }

    public class HighlightingColor
    {
        public HighlightingBrush Foreground { get; set; }
    }

    public abstract class HighlightingBrush
    {
        public abstract Brush GetBrush();
    }

    public sealed class SimpleHighlightingBrush : HighlightingBrush
    {
        private readonly SolidColorBrush mBrush;

        public SimpleHighlightingBrush(Color color)
        {
            mBrush = new SolidColorBrush(color);
            mBrush.Freeze();
        }

        public override Brush GetBrush() => mBrush;
    }

    /// <summary>Finds the definitions that a loaded definition names.</summary>
    public interface IHighlightingDefinitionReferenceResolver
    {
        IHighlightingDefinition GetDefinition(string name);
    }

    public sealed class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        public static HighlightingManager Instance { get; } = new HighlightingManager();

        /// <summary>No language definition is there, so none is found.</summary>
        public IHighlightingDefinition GetDefinition(string name) => null;
    }
}

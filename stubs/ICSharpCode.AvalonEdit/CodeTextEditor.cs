// Stand-in for the code-completion add-on of AvalonEdit (ICSharpCode.CodeCompletion): the code
// editor, a text editor that knows the file it edits. Built only under AvalonEdit's own names (the
// ICSharpCode build of this folder); nothing is completed.
#if ICSHARPCODE
using ICSharpCode.AvalonEdit;

namespace ICSharpCode.CodeCompletion
{
    public class CodeTextEditor : TextEditor
    {
        /// <summary>The name of the file edited, whose extension tells the language.</summary>
        public string FileName { get; set; }

        /// <summary>What the editor completes typed code from.</summary>
        public object Completion { get; set; }
    }
}
#endif

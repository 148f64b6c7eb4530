/*
 * Supplies the items for the editor's code completion list, plus a converter for bindings. Each
 * CompletionData holds the text to insert, a label and a category. Its Content puts a symbol in
 * front of the label, chosen by comparing the category with translated category names. When an
 * item is chosen, Complete finds the identifier around the caret and replaces all of it with Text,
 * building a CustomSegment for that range. If no identifier touches the caret, it uses the segment
 * the completion window supplies instead. TypeConvert trims a dotted name to its last part for
 * display.
 */
using DALMELIO.AvalonEdit.CodeCompletion;
using DALMELIO.AvalonEdit.Document;
using DALMELIO.AvalonEdit.Editing;
using System.Windows.Data;
using System.Windows.Media;
using System;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.PythonScript
{
    /// <summary>
    /// 类型转换器
    /// </summary>
    public class TypeConvert : IValueConverter
    {
        /// <summary>
        /// Returns the part after the last dot of the value's string form. For example,
        /// "System.Windows.Media.Brush" gives "Brush", and a value with no dot comes back whole.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
                    System.Globalization.CultureInfo culture)
        {
            string[] parts = value.ToString().Split('.');
            return parts[parts.Length - 1];
        }
        public object ConvertBack(object value, Type targetType, object parameter,
                    System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing tells WPF to leave the source untouched, so the conversion only
            // runs from source to target.
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// 提供了基本的文本补全功能，支持显示补全项和应用补全
    /// </summary>
    public class CompletionData : ICompletionData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text">要插入的文本内容，这是实际会被添加到编辑器中的文本</param>
        /// <param name="displayText">在补全列表中显示的文本，用户在列表中看到的文本</param>
        /// <param name="description">补全项的详细描述信息，当用户选择某个补全项时显示</param>
        /// <param name="category">补全项的分类，用于在界面上进行视觉区分</param>
        public CompletionData(string text, string displayText, string description, string category = "")
        {
            // Text is what gets written into the document and DisplayText is what the list shows,
            // so the two may differ.
            Text = text;
            DisplayText = displayText;
            Description = description;
            Category = category;
        }

        /// <summary>
        /// 图像
        /// </summary>
        public ImageSource Image => null;

        /// <summary>
        /// 要插入的文本的内容
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// 该函数获取用于显示的内容
        /// </summary>
        public object Content => GetDisplayContent();

        /// <summary>
        /// 描述信息
        /// </summary>
        public object Description { get; }

        /// <summary>
        /// 优先级
        /// </summary>
        public double Priority => 0;

        /// <summary>
        /// 显示文本
        /// </summary>
        public string DisplayText { get; }

        /// <summary>
        /// 分类
        /// </summary>
        public string Category { get; }

        /// <summary>
        /// 获取显示内容
        /// </summary>
        private string GetDisplayContent()
        {
            // Content is rebuilt on every read. Category is compared with each translated category
            // name in turn, and the first equal one picks the symbol. The translation is looked up
            // again on each read, so Category must have been set from the same translated text to
            // match. A category that matches none of them gives the bare DisplayText.
            if (Category == TranslateHelper.Translate("Atom.PythonScript.KeyWords", true, false))
            {
                return "🔑 " + DisplayText;
            }
            else if (Category == TranslateHelper.Translate("Atom.PythonScript.InternalFunction", true, false))
            {
                return "⚡ " + DisplayText;
            }
            else if (Category == TranslateHelper.Translate("Atom.PythonScript.VPFramework", true, false))
            {
                return "🔧 " + DisplayText;
            }
            else if (Category == TranslateHelper.Translate("Atom.PythonScript.Variable", true, false))
            {
                return "📝 " + DisplayText;
            }
            else if (Category == TranslateHelper.Translate("Function", true, false))
            {
                return "🔨 " + DisplayText;
            }
            else if (Category == TranslateHelper.Translate("Atom.PythonScript.Class", true, false))
            {
                return "🏗\uFE0F " + DisplayText;
            }

            return DisplayText;
        }

        /// <summary>
        /// 插入文本
        /// </summary>
        /// <param name="textArea">文本编辑器控件的引用</param>
        /// <param name="completionSegment">补全所在的文本区域</param>
        /// <param name="insertionRequestEventArgs">插入请求的事件参数</param>
        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            // 获取当前光标位置和单词
            string currentWord = GetCurrentWordForReplacement(textArea);

            // 如果当前单词为空，则不进行特殊处理
            if (!string.IsNullOrEmpty(currentWord))
            {
                // 计算要替换的区域
                int startOffset = textArea.Caret.Offset;
                // Walks back from the caret over word characters to the start of the identifier. A
                // line break is not a word character, so this stops at the same place as the
                // backward scan inside GetCurrentWordForReplacement.
                while (startOffset > 0 && IsWordChar(textArea.Document.GetCharAt(startOffset - 1)))
                {
                    startOffset--;
                }
                // The length is that of the whole word, including characters after the caret, so
                // the entire identifier is replaced. With "pri|nt" and Text "print", the start is
                // at p and the length is 5, so the document ends up with "print", not "printnt".
                var replacementSegment = new CustomSegment(startOffset, currentWord.Length);

                // 进行替换
                textArea.Document.Replace(replacementSegment, Text);
            }
            else
            {
                // 否则进行普通的插入操作
                textArea.Document.Replace(completionSegment, Text);
            }
        }

        /// <summary>
        /// 从文本编辑器中获取光标所在的单词
        /// </summary>
        /// <param name="textArea">文本编辑器控件的引用</param>
        /// <returns>替换的字符</returns>
        private string GetCurrentWordForReplacement(TextArea textArea)
        {
            // Scans the caret's line in both directions from the caret's column using IsWordChar,
            // so the result spans characters on either side. For example, the line "x = pri|nt()"
            // gives "print". Any exception is caught and an empty string is returned, which makes
            // Complete fall back to the completion segment.
            try
            {
                int caretOffset = textArea.Caret.Offset;
                TextDocument document = textArea.Document;

                // 获取当前行
                var currentLine = document.GetLineByOffset(caretOffset);
                string lineText = document.GetText(currentLine);
                // This is the caret's column inside the line; the scans and Substring below index
                // lineText, not the whole document.
                int caretInLine = caretOffset - currentLine.Offset;

                // 向前查找单词开始位置
                int wordStart = caretInLine;
                while (wordStart > 0 && IsWordChar(lineText[wordStart - 1]))
                {
                    wordStart--;
                }

                // 向后查找单词结束位置
                int wordEnd = caretInLine;
                while (wordEnd < lineText.Length && IsWordChar(lineText[wordEnd]))
                {
                    wordEnd++;
                }

                // 提取单词
                return lineText.Substring(wordStart, wordEnd - wordStart);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 检查是否为单词字符（字母、数字、下划线）
        /// </summary>
        private bool IsWordChar(char c)
        {
            // char.IsLetterOrDigit accepts Unicode letters and digits, not only ASCII ones, and
            // underscore is added explicitly.
            return char.IsLetterOrDigit(c) || c == '_';
        }
    }

    /// <summary>
    /// 自定义替换区域类
    /// </summary>
    public class CustomSegment : ISegment
    {
        public int Offset { get; }
        public int Length { get; }
        public int EndOffset => Offset + Length;

        /// <summary>
        /// Offset and length are fixed at construction, and EndOffset is derived from them.
        /// </summary>
        public CustomSegment(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }
    }
}

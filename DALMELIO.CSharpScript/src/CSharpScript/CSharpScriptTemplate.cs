/*
 * Holds the script code template as a static string that is read whole from a file; if the file is
 * missing, the template is set to an empty string instead of staying null.
 */
using System.IO;

namespace DALMELIO.CSharpScript
{
    /// <summary>
    /// CSharpScriptテンプレートコード
    /// </summary>
    public static class CSharpScriptTemplate
    {
        /// <summary>
        /// コードテンプレートを取得、設定する
        /// </summary>
        public static string CodeTemplate { get; private set; }

        /// <summary>
        /// CSharpScriptテンプレートをロードする
        /// </summary>
        /// <param name="path"></param>
        public static void LoadCSScriptTemplate(string path)
        {
            // The using block is the whole body of the if, without braces, and the else pairs with
            // this if.
            if (VPFile.Exists(path))
                using (System.IO.StreamReader sr = new System.IO.StreamReader(path))
                {
                    // The file is read to the end as a single string, with StreamReader's default
                    // encoding detection.
                    CodeTemplate = sr.ReadToEnd();
                }
            else
                CodeTemplate = string.Empty;
        }
    }
}

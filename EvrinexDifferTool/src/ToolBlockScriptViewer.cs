/*
 * A window that compares two scripts in two IxmeLixEditor panes. One constructor takes diff lines
 * and highlights added lines green, removed lines red and changed lines yellow; the other shows
 * two raw scripts without any highlighting. Both constructors bind AuthorVM to the author mask
 * control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DALMELIO.CognexExt.Models.EvrinexCompare;

namespace EvrinexDifferTool
{
    /// <summary>
    /// ToolBlockScriptViewer.xaml 的互動邏輯
    /// </summary>
    public partial class ToolBlockScriptViewer : Window
    {
        public AuthorViewModel AuthorVM { get; set; }

        SolidColorBrush red = new SolidColorBrush(Color.FromRgb(80, 0, 0));
        SolidColorBrush green = new SolidColorBrush(Color.FromRgb(0, 80, 0));
        SolidColorBrush yellow = new SolidColorBrush(Color.FromRgb(80, 80, 0));



        public ToolBlockScriptViewer(List<CodeLine> lefeCodes, List<CodeLine> rightCodes, AuthorViewModel authorVM)
        {
            InitializeComponent();

            InitCodeView(lefeCodes, LeftToolBlockCodeEditor);
            InitCodeView(rightCodes, RightToolBlockCodeEditor);
            this.AuthorVM = authorVM;
            AuthorMaskControl.DataContext = this.AuthorVM;
        }

        public ToolBlockScriptViewer(string script1, string script2, AuthorViewModel authorVM)
        {
            InitializeComponent();
            LeftToolBlockCodeEditor.Text = script1;
            RightToolBlockCodeEditor.Text = script2;
            this.AuthorVM = authorVM;
            AuthorMaskControl.DataContext = this.AuthorVM;
        }

        public void InitCodeView(List<CodeLine> Codes, IxmeLixEditor editor)
        {
            Dictionary<int, SolidColorBrush> dic = new Dictionary<int, SolidColorBrush>();
            string s = "";
            for (int i = 0; i < Codes.Count; i++)
            {
                var line = Codes[i];
                switch (line.Action)
                {
                    // An Add or Remove line with Index -1 is skipped entirely, neither shown
                    // nor highlighted.
                    case ReflectionRecordDiffAction.Add:
                        if (line.Index != -1)
                        {
                            dic.Add(line.Index, green);
                            s += line.Code + Environment.NewLine;
                        }
                        break;
                    case ReflectionRecordDiffAction.Remove:
                        if (line.Index != -1)
                        {
                            dic.Add(line.Index, red);
                            s += line.Code + Environment.NewLine;
                        }
                        break;
                    // Change has no -1 check, so an Index of -1 is added as a key, and a second
                    // -1 would throw.
                    case ReflectionRecordDiffAction.Change:
                        dic.Add(line.Index, yellow);
                        s += line.Code + Environment.NewLine;
                        break;
                    default:
                        s += line.Code + Environment.NewLine;
                        break;

                }
            }
            // The text is set before the colourizers are added; each SetLineStyle call adds
            // another transformer and none are removed here.
            editor.Text = s;

            foreach (var pair in dic)
            {
                editor.SetLineStyle(pair.Key, pair.Value);
            }


        }
    }
}

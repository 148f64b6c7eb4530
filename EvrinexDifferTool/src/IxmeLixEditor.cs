using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.CodeCompletion;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace EvrinexDifferTool
{
    public class IxmeLixEditor : CodeTextEditor
    {
        private List<Assembly> AssemblyList { get; set; }

        public IxmeLixEditor() : base()
        {
            // This loads the syntax definition from a pack resource of the DALMELIO.CSharpScript
            // assembly, and the constructor throws if that assembly or resource is missing.
            var resourceInfo = Application.GetResourceStream(new Uri("pack://application:,,,/DALMELIO.CSharpScript;component/Resources/CSharp-Mode.xshd"));
            using (System.IO.Stream s = resourceInfo.Stream)
            {
                using (XmlTextReader reader = new XmlTextReader(s))
                {
                    this.SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
                    s.Close();
                    reader.Close();
                }
            }
            // The wildcard file name makes the completion base treat the text as C#.
            this.Document.FileName = $"*.cs";
            this.FileName = $"*.cs";

            this.Loaded += IxmeLixEditor_Loaded;
            this.Unloaded += IxmeLixEditor_Unloaded;

            this.FontFamily = new System.Windows.Media.FontFamily("Consolas");
        }

        /// <summary>
        /// Each call adds a new transformer that is never removed, so calling it again for the same
        /// line stacks another colorizer.
        /// </summary>
        public void SetLineStyle(int lineNumber, SolidColorBrush background)
        {
            this.TextArea.TextView.LineTransformers.Add(new LineColorizer(lineNumber, background));
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Unloaded detaches the handlers and attaches Loaded again, so they are restored on the next load.
        /// </summary>
        private void IxmeLixEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            this.TextChanged -= OnTextChanged;
            this.KeyUp -= OnKeyUp;
            AssemblyList?.Clear();
            AssemblyList = null;
            this.Loaded += IxmeLixEditor_Loaded;
            this.Completion = null;
            this.PreviewMouseDown -= IxmeLixEditor_PreviewMouseDown;
        }

        private void IxmeLixEditor_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateCompletion();
            // Loaded removes itself and Unloaded attaches it again, so these handlers are attached once per load.
            this.Loaded -= IxmeLixEditor_Loaded;
            this.TextChanged += OnTextChanged;
            this.KeyUp += OnKeyUp;
            this.PreviewMouseDown += IxmeLixEditor_PreviewMouseDown;
        }

        private void IxmeLixEditor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Focus();
        }

        public void UpdateCompletion()
        {
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }
    }

}

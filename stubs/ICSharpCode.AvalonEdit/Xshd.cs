// Stand-in for AvalonEdit (the WPF text editor): loading a highlighting definition from its XSHD
// file. The named colours are read; the rules are not, as no text is laid out to apply them to.
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml;

#if ICSHARPCODE
namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
#else
namespace DALMELIO.AvalonEdit.Highlighting.Xshd
#endif
{
    public static class HighlightingLoader
    {
        /// <summary>The definition of an XSHD file, with the foreground of each of its named colours.</summary>
        public static IHighlightingDefinition Load(XmlReader reader, IHighlightingDefinitionReferenceResolver resolver)
        {
            var colors = new Dictionary<string, HighlightingColor>();
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "Color" || reader.GetAttribute("name") == null)
                    continue;
                var color = new HighlightingColor();
                string foreground = reader.GetAttribute("foreground");
                if (foreground != null)
                    color.Foreground = new SimpleHighlightingBrush((Color)ColorConverter.ConvertFromString(foreground));
                colors[reader.GetAttribute("name")] = color;
            }
            return new XshdHighlightingDefinition(colors);
        }

        private sealed class XshdHighlightingDefinition : IHighlightingDefinition
        {
            private readonly Dictionary<string, HighlightingColor> mColors;

            public XshdHighlightingDefinition(Dictionary<string, HighlightingColor> colors)
            {
                mColors = colors;
            }

            public HighlightingColor GetNamedColor(string name) =>
                mColors.TryGetValue(name, out var color) ? color : null;
        }
    }
}

/*
 * Exposes a VisionPro SearchMax editor, declared in XAML, as a WPF control with a shared static
 * instance and white background and black text.
 */
using Cognex.VisionPro.SearchMax;
using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls;

/// <summary>
/// SearchMaxEditor.xaml 的互動邏輯
/// </summary>
public partial class SearchMaxEditor : UserControl
{
    public static SearchMaxEditor InstanceUsedByAtomSetPin { get; } = new();

    public SearchMaxEditor()
    {
        InitializeComponent();

        _editor.BackColor = System.Drawing.Color.White;
        _editor.ForeColor = System.Drawing.Color.Black;
    }

    public CogSearchMaxEditV2 EditorControl => _editor;
}

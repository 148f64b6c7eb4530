/*
 * Exposes a VisionPro PMAlign editor, declared in XAML, as a WPF control with a shared static
 * instance and white background and black text.
 */
using Cognex.VisionPro.PMAlign;
using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls;

/// <summary>
/// PMAlignEditor.xaml 的互動邏輯
/// </summary>
public partial class PMAlignEditor : UserControl
{
    public static PMAlignEditor InstanceUsedByAtomSetPin { get; } = new();

    public PMAlignEditor()
    {
        InitializeComponent();

        _editor.BackColor = System.Drawing.Color.White;
        _editor.ForeColor = System.Drawing.Color.Black;
    }

    public CogPMAlignEditV2 EditorControl => _editor;
}

/*
 * Wraps a VisionPro checkerboard calibration editor in a WPF control by making it the host's
 * WinForms child, with white background and black text.
 */
using Cognex.VisionPro.CalibFix;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls;

/// <summary>
/// CheckerboardEditor.xaml 的互動邏輯
/// </summary>
public partial class CheckerboardEditor : UserControl
{
    public static CheckerboardEditor InstanceUsedByAtom { get; } = new();

    private CogCalibCheckerboardEditV2 _editorControl = new CogCalibCheckerboardEditV2();

    public CheckerboardEditor()
    {
        InitializeComponent();
        host.Child = _editorControl;

   
        _editorControl.BackColor = System.Drawing.Color.White;
        _editorControl.ForeColor = System.Drawing.Color.Black;
    }

    public CogCalibCheckerboardEditV2 EditorControl => _editorControl;

}

/*
 * Loads the control, then gives each instance two new GUID strings as group names, so two
 * instances never share a group name.
 */
using System;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Guide.GuideCalculation;
public partial class Mode : UserControl
{
    public Mode()
    {
        InitializeComponent();
        GuideModeGroupName = Guid.NewGuid().ToString();
        GuideShaftGroupName = Guid.NewGuid().ToString();
    }

    public string GuideModeGroupName { get; set; }
    public string GuideShaftGroupName { get; set; }
}

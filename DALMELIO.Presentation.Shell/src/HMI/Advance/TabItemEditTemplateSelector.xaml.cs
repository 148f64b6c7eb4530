/*
 * ContentControl subtype that TabControl finds by type and name to host RuntimeViews.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Advance
{
    public class ELLEVELContentControl : ContentControl
    {

    }
}

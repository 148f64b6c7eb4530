using System.Windows.Controls;

namespace DALMELIO.Presentation.Controls
{
    /// <summary>
    /// Hosts the editor of one property of an object; the property views take it as their data
    /// context by finding it among their ancestors.
    /// </summary>
    public class ObjectPropertyEditor : ContentControl
    {
    }
}

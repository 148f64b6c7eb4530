using System;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    /// <summary>
    /// Edges a pin resize drag moves; a corner thumb combines two flags, e.g. Left | Top.
    /// </summary>
    [Flags]
    public enum ResizeDirection
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
    }
}

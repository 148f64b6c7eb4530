using System;
using System.Collections.Generic;

namespace DALMELIO.Core
{
    /// <summary>
    /// A record of the Halcon tools: a background image and the shapes and texts drawn over it.
    /// The image and shapes are Halcon objects, passed around as IDisposable.
    /// </summary>
    public interface IHalconRecord : IRecord
    {
        IDisposable Image { get; }

        IList<IHalconDisplayObject> DisplayObjects { get; }

        IList<IHalconDisplayText> DisplayTexts { get; }
    }

    /// <summary>
    /// A shape drawn over a Halcon record, in a Halcon colour name.
    /// </summary>
    public interface IHalconDisplayObject
    {
        IDisposable DispHObject { get; }

        string Color { get; }
    }

    /// <summary>
    /// A text drawn over a Halcon record at a row and column of the window or image.
    /// </summary>
    public interface IHalconDisplayText
    {
        string Text { get; }
        double Row { get; }
        double Column { get; }
        string CoordSystem { get; }
        string Color { get; }
        int FontSize { get; }
        string FontFamily { get; }
        string FontStyle { get; }
        bool DispBox { get; }
        string BoxColor { get; }
    }
}

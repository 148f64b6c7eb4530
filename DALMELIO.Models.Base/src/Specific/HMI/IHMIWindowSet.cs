using System.Xml.Linq;

using DALMELIO.Core.Collections;

namespace DALMELIO.Models.Base.Specific.HMI
{
    /// <summary>
    /// The main operator window and its child windows, saved, loaded and exported together, with
    /// the undo history and the move and resize controllers they share.
    /// </summary>
    public interface IHMIWindowSet
    {
        IHMIWindow MainWindow { get; }

        IReadableList<IHMIWindow> ChildWindows { get; }

        event CollectionChangedEventHandler<IHMIWindow> IHMIWindowsChanged;

        IHMIUndoRedoManager UndoRedoManager { get; }

        IDisplayElementPositionController HMIMoveController { get; }

        IDisplayElementResizeController HMIResizeController { get; }

        /// <summary>
        /// Writes each window to its own file under folder and returns the index element.
        /// </summary>
        XElement Save(string folder);

        void Load(string folder, XElement ele);

        /// <summary>
        /// Packs all windows with their images into the file folder\name; false on failure.
        /// </summary>
        bool ExportToTemplate(string folder, string name);

        bool ImportTemplate(string folder, string name);

        void Add(IHMIWindow window);

        void Remove(IHMIWindow window);
    }
}

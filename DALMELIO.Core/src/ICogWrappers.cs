namespace DALMELIO.Core
{
    // Wrappers of the outside vision library's objects, which the library's plugin supplies;
    // Control is the wrapped object.

    public interface ICogBlob
    {
        object Control { get; }
    }

    public interface ICogPMAlignRunParams
    {
        object Control { get; }
    }

    public interface ICogSearchMaxRunParams
    {
        object Control { get; }
    }

    public interface ICogToolBase
    {
        object Control { get; }
    }

    /// <summary>
    /// Writes images to an image database file.
    /// </summary>
    public interface ICogImageFileToolContainer : System.IDisposable
    {
        object Tool { get; }

        void Save(IICogImage image, string path, int compressionRatio);
    }

    /// <summary>
    /// An image database file read image by image.
    /// </summary>
    public interface ICDB
    {
        bool IsClosed { get; }

        int Count { get; }

        string FileName { get; }

        void OpenForRead(string path);

        string ReadComment(int index);

        IICogImage ReadImage(int index);

        void Close();
    }
}

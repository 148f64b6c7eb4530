using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.IO
{
    /// <summary>
    /// One file waiting to be written by the image storage: where it goes, which atom produced it
    /// and how many bytes it takes.
    /// </summary>
    public interface IStorageContext
    {
        string FilePath { get; set; }

        IAtom Atom { get; set; }

        long Size { get; set; }
    }

    /// <summary>
    /// A storage context that can be written on a background thread.
    /// </summary>
    public interface IStorageContextEx
    {
        bool IsAsync { get; set; }
    }
}

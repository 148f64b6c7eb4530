/*
 * Blob kinds Hole (0) and Blob (1); the BlobType filter measure records this enum as its value
 * type.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    [TranslaterDescription("Atom.Algorithm2D.Blob.BlobType")]
    public enum BlobType
    {
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobType.Hole")]
        Hole,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobType.Blob")]
        Blob
    }
}

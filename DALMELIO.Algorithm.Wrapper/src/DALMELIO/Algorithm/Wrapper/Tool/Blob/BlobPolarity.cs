/*
 * Two blob polarities, WhiteObject (0) and BlackObject (1), each tagged with a
 * TranslaterDescription key string, as is the enum itself.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.Blob
{
    [TranslaterDescription("Atom.Algorithm2D.Blob.BlobPolarity")]
    public enum BlobPolarity
    {
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobPolarity.WhiteObject")]
        WhiteObject,
        [TranslaterDescription("Atom.Algorithm2D.Blob.BlobPolarity.BlackObject")]
        BlackObject
    }
}

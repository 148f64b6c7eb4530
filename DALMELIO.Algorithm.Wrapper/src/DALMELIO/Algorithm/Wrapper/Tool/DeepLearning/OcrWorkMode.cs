/*
 * OCR work modes, LocateAndRecognize (0) and RecognizeOnly (1), each tagged with a
 * TranslaterDescription key string.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.DeepLearning
{
    public enum OcrWorkMode
    {
        [TranslaterDescription("Atom.Algorithm2D.OCRWorkMode.LocateAnd\u200CRecognize")]
        LocateAndRecognize,
        [TranslaterDescription("Atom.Algorithm2D.OCRWorkMode.RecognizeOnly")]
        RecognizeOnly
    }
}

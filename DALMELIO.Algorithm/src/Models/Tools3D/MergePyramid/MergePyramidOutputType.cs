namespace DALMELIO.Algorithm.Models.Tools3D.MergePyramid
{
    /// <summary>
    /// The image type the merge-pyramid atom outputs.
    /// </summary>
    public enum MergePyramidOutputType
    {
        VPImage16Range,
        CogImage16Range,
    }
}

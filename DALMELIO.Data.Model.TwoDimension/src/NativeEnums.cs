namespace DALMELIO.Data.Model.TwoDimension
{
    // Enums of AlgorithmWrapper.dll's interface, passed by value across P/Invoke. Only the members
    // that this assembly names are declared; the rest of the native sets are not known here.

    public enum ImageFormat
    {
        Grey8BP,
    }

    public enum SingleEdgeTransition
    {
        SingleLightToDark,
        SingleAllTransition,
    }

    public enum SwitchPoint
    {
        bestPoint,
    }

    public enum CircleEdgeDirection
    {
        InsideOut,
    }

    public enum BlobType
    {
        ObjectAndBackground,
    }

    public enum ImageBinaryMethod
    {
        HardFixed,
    }

    public enum ClearOperation
    {
        Pruning,
    }

    public enum RegionType { }

    public enum BoardType { }

    public enum FilterType { }

    public enum OverflowMode { }

    public enum MorphologyOperatorType { }

    public enum CreateLineMethod { }

    public enum ColorMatch_ColorSpace { }
}

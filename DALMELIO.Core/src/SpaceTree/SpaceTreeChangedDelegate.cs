namespace DALMELIO.Core.SpaceTree
{
    /// <summary>
    /// Raised after spaces are added to or changed in a 2D space tree.
    /// </summary>
    public delegate void SpaceTreeChangedDelegate(VPSpaceTree spaceTree);

    /// <summary>
    /// Raised after spaces are added to or changed in a 3D space tree.
    /// </summary>
    public delegate void SpaceTree3DChangedDelegate(VPSpaceTree3D spaceTree);
}

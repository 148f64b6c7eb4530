namespace ELLEVEL
{
    /// <summary>A point with double coordinates, as FindMinMaxPoints copies line points to sort them.</summary>
    public struct PointD
    {
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }
}

using System;

namespace DALMELIO.Core.DataTypes
{
    /// <summary>
    /// A width and height; Empty has both at negative infinity, so it is smaller than any size.
    /// </summary>
    [Serializable]
    public struct DSize
    {
        public static readonly DSize Empty = new DSize { Width = double.NegativeInfinity, Height = double.NegativeInfinity };

        public DSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }

        public override string ToString()
        {
            return string.Format("{0},{1}", Width, Height);
        }
    }
}

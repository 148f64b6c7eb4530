using System;

namespace DALMELIO.Core.DataTypes
{
    /// <summary>
    /// A rectangle in whole pixels: top-left corner and size.
    /// </summary>
    [Serializable]
    public struct IntRect
    {
        public IntRect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3}", X, Y, Width, Height);
        }
    }
}
